/*
 * Gnome is a collectible that covers a rectangle of field cells from (startX, startY) to (endX,
 * endY), both ends included. It registers with FieldAssistant on Awake and unregisters when
 * destroyed. It clears field.gnomes over that whole rectangle both when crushed and when its
 * object is destroyed. Crush also explodes every slot the rectangle covers.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Gnome : Collectible
    {
        public int startX, startY, endX, endY, id, size, type;
        public Sprite[] sprites;

        SpriteRenderer sr;

        void Awake()
        {
            sr = GetComponent<SpriteRenderer>();
            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
            Field field = FieldAssistant.main.field;
            for (int x = startX; x <= endX; x++)
            {
                for (int y = startY; y <= endY; y++)
                {
                    field.gnomes[x, y] = 0;
                }
            }
        }

        public void Initialize()
        {
            // size indexes sprites directly, so it must be below sprites.Length. sr is set only in
            // Awake, so this must run after Awake.
            sr.sprite = sprites[size];
        }

        public override Chip GetChip()
        {
            return null;
        }

        public void Crush(bool destroy)
        {
            Field field = FieldAssistant.main.field;
            for (int x = startX; x <= endX; x++)
            {
                for (int y = startY; y <= endY; y++)
                {
                    field.gnomes[x, y] = 0;
                    FieldAssistant.main.GetSlot(x, y).ProcessExplode();
                }
            }

            if (destroy)
            {
                Destroy(this.gameObject);
            }
        }

        public bool CellInObject(int x, int y)
        {
            return x >= startX && x <= endX && y >= startY && y <= endY;
        }
    }
}
