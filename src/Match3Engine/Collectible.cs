/*
 * Base for collectible chip behaviours. It holds an id and an optional Animation, which
 * SafePlayAnimation plays only when one is assigned.
 */
using UnityEngine;

namespace Match3Engine
{
    public abstract class Collectible : ChipBehaviour
    {
	    public int cId;

        [SerializeField] protected Animation anim;

        protected void SafePlayAnimation(string clipName, PlayMode playMode) {
            if(anim) { 
                anim.Play(clipName, playMode); 
            } 
        }
    }
}
