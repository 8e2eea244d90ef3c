/*
 * Shows a star rating by turning on the first level star objects and hiding the rest.
 */
using UnityEngine;

namespace BadgeSystem
{
    public class UIBadge : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] stars;
        
        void Awake()
        {
           
        }

        void OnDestroy()
        {
          
        }

        /// <summary>
        /// With four stars and level 2, stars 0 and 1 show; level 0 hides all of them.
        /// </summary>
        private void Refresh(int level)
        {
            for (var i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(i < level);
            }
        }
    }
}
