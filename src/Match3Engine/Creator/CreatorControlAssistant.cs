/*
 * Singleton that forwards slot actions to the current creator action and moves the hover state
 * from the old action to the new one when the action is switched.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class CreatorControlAssistant : MonoSingleton<CreatorControlAssistant>
    {
        public BaseCreatorAction currentDelegate;

        public void DoAction(CreatorSlot slot)
        {
            if(currentDelegate)
                currentDelegate.DoAction(slot);    
        }

        public void SetDelegate(BaseCreatorAction actionDelegagte)
        {
            if (currentDelegate)
                currentDelegate.DisActiveHover();

            currentDelegate = actionDelegagte;
            currentDelegate.ActiveHover();
        }
    }
}
