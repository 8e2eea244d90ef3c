// Stand-in for spine-unity (namespace Spine.Unity, 3.6): SkeletonGraphic (a UI graphic whose AnimationState the
// player loop advances each frame; nothing is drawn), SkeletonUtility (keeps the constraints registered with it),
// SkeletonUtilityBone and the SpineAnimation inspector attribute. SkeletonUtilityConstraint and SpineAttributeBase
// are the project's own copies in src/Spine/Unity.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(CanvasRenderer), typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class SkeletonGraphic : MaskableGraphic
    {
        private Spine.AnimationState state;

        // Spine builds the state from the skeleton data; without data the stand-in's state is made on first use.
        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null)
                {
                    state = new Spine.AnimationState();
                }
                return state;
            }
        }

        public virtual void Update()
        {
            if (state != null)
            {
                state.Update(Time.deltaTime);
            }
        }
    }

    public class SkeletonUtility : MonoBehaviour
    {
        private readonly List<MonoBehaviour> constraintComponents = new List<MonoBehaviour>();

        // Takes a SkeletonUtilityConstraint (the project's class, seen here as the MonoBehaviour it is).
        public void RegisterConstraint(MonoBehaviour constraint)
        {
            constraintComponents.Add(constraint);
        }

        public void UnregisterConstraint(MonoBehaviour constraint)
        {
            constraintComponents.Remove(constraint);
        }
    }

    [ExecuteInEditMode]
    public class SkeletonUtilityBone : MonoBehaviour
    {
    }

    // Marks a string field as the name of an animation of the skeleton in the field named by dataField.
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class SpineAnimation : PropertyAttribute
    {
        public string dataField = string.Empty;
        public string startsWith = string.Empty;
        public bool includeNone = true;

        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
            this.includeNone = includeNone;
        }
    }
}
