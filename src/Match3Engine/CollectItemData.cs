/*
 * Plain data holder describing one collected item: its transform and spawn position, punch
 * direction and scaling, prefab name, and optional custom start and end animation triggers and
 * waits.
 */
using UnityEngine;

namespace Match3Engine
{
    public class CollectItemData
	{
		public int id;
		public Transform item;
		
		public Vector3 bornPos;
		public Vector3 punchDir;
		
		public float upScale;
		
		public string prefabName;
		
		public bool simple;
		
		public int idSign;
		
		public float waitStartAnimationDuration;
		public float waitEndAnimationDuration;
		
		public bool hasCustomAnimation;
		public string startAnimationTrigger;
		public string endAnimationTrigger;
		
		public bool isCustomEndScale;
		public float endScaleFactor;
	}
}
