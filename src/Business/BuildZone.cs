/*
 * A placement slot on the city map with an id, a build type and an empty flag. Start caches its
 * sprite and position and applies the default colour. The colour methods tint it green, red or
 * fully transparent white, and do nothing when there is no SpriteRenderer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Business
{
    public class BuildZone : MonoBehaviour
    {
        public int id;
        public BusinessItem.BuildType type;
        public bool empty;
        private SpriteRenderer sprite;

        public static List<BuildZone> buildZones;

        public Vector3 pos;
        // Use this for initialization
        void Start()
        {
            sprite = GetComponent<SpriteRenderer>();
            pos = transform.position;
            SetDefault();
        }

        public void SetGreen()
        {
            if (sprite)
                sprite.color = Color.green;
        }

        public void SetRed()
        {
            if (sprite)
                sprite.color = Color.red;
        }

        public void SetDefault()
        {
            if (sprite)
                sprite.color = new Color(1F, 1F, 1F, 0F);
        }
    }


}
