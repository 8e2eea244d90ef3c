/*
 * Base behaviour for one lawnmower sprite layer: callers assign a sprite and orient it by flipping
 * the serialized renderer.
 */
using UnityEngine;

namespace Match3Engine.LawnmowerBuilder
{
    public class SpriteComponent : MonoBehaviour
    {
        [SerializeField]
        protected SpriteRenderer spriteRenderer;

        public virtual void SetSprite(Sprite sprite)
        {
            this.spriteRenderer.sprite = sprite;
        }

        public virtual void SetDirection(MoveDirection direction)
        {
            // Right flips the sprite horizontally and Up flips it vertically, while Left and Down
            // leave it unflipped.
            spriteRenderer.flipX = direction == MoveDirection.Right;
            spriteRenderer.flipY = direction == MoveDirection.Up;
        }

    }
}
