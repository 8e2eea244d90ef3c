/*
 * Scales a background uniformly with the orthographic size of targetCamera, never below minSize.
 */
using UnityEngine;

namespace Match3Engine
{
    public class BackgroundScaler : MonoBehaviour
    {
        public Camera targetCamera;
        public float minSize = 5f;
        public float multiplier = 0.2f;

        private void LateUpdate()
        {
            // Example: size 8 gives 8 × 0.2 = 1.6; size 3 is raised to 5, giving 1.
            transform.localScale = Vector3.one * Mathf.Max(minSize, targetCamera.orthographicSize) * multiplier;
        }
    }
}
