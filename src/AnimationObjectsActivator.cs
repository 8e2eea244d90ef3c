/*
 * Keeps a list of name-to-object pairs for animations: Start hides every listed object, and
 * SetActiveGameObject sets the active state of each object whose name matches, first hiding all
 * others when OnlyOneObjActive is true. Entries with no object are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationObjectsActivator : MonoBehaviour
{
    public List<AnimationObjectData> animObjects;

    public bool OnlyOneObjActive = true;

    public void Start()
    {
        foreach (var animObj in animObjects)
        {
            if (animObj.gObject == null)
            {
                continue;
            }

            animObj.gObject.SetActive(false);
        }
    }

    public void SetActiveGameObject(string animName, bool isActive)
    {
        foreach (var animObj in animObjects)
        {
            if (animObj.gObject == null)
            {
                continue;
            }

            // Hiding happens before the name test, so with entries idle and run, a call with run
            // and true leaves only run visible; with isActive false every object ends hidden.
            if (OnlyOneObjActive)
            {
                animObj.gObject.SetActive(false);
            }

            if (animObj.animName.Equals(animName))
            {
                animObj.gObject.SetActive(isActive);
            }
        }
    }

    [System.Serializable]
    public struct AnimationObjectData
    {
        public string animName;
        public GameObject gObject;
    }
}
