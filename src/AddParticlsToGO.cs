/*
 * Editor tool run from the asset's context menu. It finds the scene's LocationAssetManager and
 * checks every sprite under it, inactive ones included. When a sprite's name starts with a listed
 * name and the sprite already has a particle system below it, all of that sprite's child objects
 * are destroyed at once.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AddParticlsToGOByName", menuName = "Settings/AddParticlsToGOByName")]
public class AddParticlsToGOByName : ScriptableObject
{

    [SerializeField]
    private List<NamePrefab> namePrefabs;

    [ContextMenu("Finde and Add")]
    public void FindeAdd()
    {
        LocationAssetManager scriptLoad = FindObjectOfType<LocationAssetManager>();
        SpriteRenderer[] spriteRenderer = scriptLoad.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (NamePrefab np in namePrefabs)
        {
            foreach (SpriteRenderer obj in spriteRenderer)
            {
                if (obj.name.StartsWith(np.nameGO) && obj.GetComponentInChildren<ParticleSystem>(true) != null)
                {
                    // Counting down keeps the remaining child indices valid while children are
                    // removed.
                    for (int i = obj.transform.childCount - 1; i >= 0; i--)
                    {
                        DestroyImmediate(obj.transform.GetChild(i).gameObject);
                    }
                }
            }
        }
    }
}

[System.Serializable]
public class NamePrefab
{
    public string nameGO;
    public GameObject particls;
}
