/*
 * Groups several SmoothLightning bolts into one effect that shares endpoints and is removed as a
 * whole.
 */
using UnityEngine;

namespace Match3Engine
{
    public class SmoothLightningManager : MonoBehaviour
    {
        [SerializeField] 
        private SmoothLightning[] smoothLightnings;

        public static SmoothLightningManager Create(Transform start, Transform end )
        {
            // The group comes from ContentAssistant under the key "SmoothLightning"; each child
            // bolt gets the same endpoints and starts at the start position.
            SmoothLightningManager smoothLightningManager = ContentAssistant.main.GetItem<SmoothLightningManager>("SmoothLightning");
            foreach (var smoothLightning in smoothLightningManager.smoothLightnings)
            {
                smoothLightning.start = start;
                smoothLightning.end = end;
                smoothLightning.transform.position = start.position;
            }

            return smoothLightningManager;
        }
		
        public void Fade()
        {
            foreach (var smoothLightning in smoothLightnings)
            {
                smoothLightning.Fade();
            }

            // Each bolt destroys itself before the group object is destroyed.
            Destroy(gameObject);
        }
    }
}
