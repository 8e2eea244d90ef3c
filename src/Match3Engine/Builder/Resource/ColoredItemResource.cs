/*
 * Serialized sprite tables looked up by integer index. A bottle resource holds four color-indexed
 * arrays, a generic list is indexed by id, and per-direction holders carry a single sprite or a
 * color-indexed sheet. Every getter indexes directly, so an index outside the array or list throws
 * instead of returning null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.Builder.Resource
{
    /// <summary>
    /// The four arrays are read independently, so each needs an entry for every color index used.
    /// </summary>
    public class ColorBottleResource : ScriptableObject
    {
        [SerializeField] private Sprite[] liquid;
        [SerializeField] private Sprite[] liquidTop;
        [SerializeField] private Sprite[] bottleTop;
        [SerializeField] private Sprite[] bottleLabel;

        public Sprite GetLiquid(int color)
        {
            return liquid[color];
        }

        public Sprite GetLiquidTop(int color)
        {
            return liquidTop[color];
        }

        public Sprite GetBottleTop(int color)
        {
            return bottleTop[color];
        }

        public Sprite GetLabel(int color)
        {
            return bottleLabel[color];
        }
    }

    /// <summary>
    /// CreateAssetMenu lets this asset be created from the Unity editor's Create menu under the
    /// given path.
    /// </summary>
    [CreateAssetMenu(menuName = "Match3/Builder/ColoredItemResource")]
    public class ColoredItemResource : ScriptableObject
    {
        [SerializeField] protected List<Sprite> m_Sprites;

        public Sprite GetSpriteByID(int id)
        {
            return m_Sprites[id];
        }
    }

    [System.Serializable]
    public class SpriteResource
    {
        [SerializeField] private SpriteDirection direction;
        [SerializeField] private Sprite sprite;

        public SpriteDirection GetDirection()
        {
            return direction;
        }

        public Sprite GetSprite()
        {
            return sprite;
        }
    }

    [System.Serializable]
    public class SpriteResourceSheet
    {
        [SerializeField] private SpriteDirection direction;
        [SerializeField] private Sprite[] sprites;

        public SpriteDirection GetDirection()
        {
            return direction;
        }

        public Sprite GetSprite(int color)
        {
            return sprites[color];
        }
    }
}
