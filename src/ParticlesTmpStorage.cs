/*
 * Holds the dust prefab and offers editor context-menu commands that wire dust effects into the
 * scene. One command rebuilds the particle spawner on each building area's Dust child and hands
 * the prefab to every spawner found. The other turns tree-named particle systems under the
 * location assets into objects that spawn the prefab when enabled.
 */
using System.Linq;
using UnityEngine;

public class ParticlesTmpStorage : MonoSingleton<ParticlesTmpStorage>
{
    public GameObject dust;

    [ContextMenu("FillDustArea")]
    public void Fill()
    {
        var all = FindObjectsOfType<BuildingArea>();

        foreach (var a in all)
        {
            var ch = a.transform.Find("Dust");
            if (ch != null)
            {
                var j = ch.gameObject.GetComponents<InstantiateParticles>();
                foreach (var p in j)
                {
                    DestroyImmediate(p);
                }

                // Old spawners are destroyed immediately first, so the Dust child ends with
                // exactly one, and GetComponent returns that new one for dinamicParticles.
                ch.gameObject.AddComponent<InstantiateParticles>();
                a.dinamicParticles = ch.gameObject.GetComponent<InstantiateParticles>();
            }
        }

        var p2 = FindObjectsOfType<InstantiateParticles>();
        foreach (var z in p2)
        {
            z.FillObjects(dust);
        }
    }


    [ContextMenu("FillTreeDust")]
    public void FillTreeDust()
    {
        var all = FindObjectOfType<LocationAssetManager>();
        var parts = all.GetComponentsInChildren<ParticleSystem>(true).ToList();
        foreach (var particleSystem in parts)
        {
            if (particleSystem.gameObject.name.StartsWith("tree"))
            {
                // The renamed object keeps no ParticleSystem; ParticleTmpDust instantiates the
                // prefab as its child when the object is enabled.
                particleSystem.gameObject.name = "dust_unattached";
                particleSystem.gameObject.AddComponent<ParticleTmpDust>();
                DestroyImmediate(particleSystem);
            }
        }
    }
}
