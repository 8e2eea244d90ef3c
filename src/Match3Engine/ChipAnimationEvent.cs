/*
 * Cross-fades this object's Animation component into the named clip over 0.2 seconds.
 */
using UnityEngine;

namespace Match3Engine
{
    public class ChipAnimationEvent : MonoBehaviour
    {
        private void PlayAnimation(string name)
        {
            GetComponent<Animation>().CrossFade(name, 0.2f);
        }
    }
}
