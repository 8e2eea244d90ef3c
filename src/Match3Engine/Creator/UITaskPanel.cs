/*
 * Base for the goal panels that UICreatorWindow finds among its children; both hooks do nothing
 * unless overridden.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class UITaskPanel : MonoBehaviour
    {
        public virtual void SetFromField(Match3Level.FieldData data)
        {
        }
        public virtual void SetToField(Match3Level.FieldData data)
        {

        }
    }

}
