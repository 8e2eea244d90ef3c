/*
 * Drives the liquid sprite's shader through three material floats: fill level, direction and flip.
 */
using UnityEngine;

namespace Match3Engine.LawnmowerBuilder
{
    public class Liquid : SpriteComponent
    {
        private readonly string _filledParamName = "_Filled";
        private readonly string _directionParamName = "_Direction";
        private readonly string _flipParamName = "_Flip";
        
        public void SetFilled(float value)
        {
            // Passed through unchecked; Lawnmower sends a fill ratio, or the raw count at
            // initialize.
            spriteRenderer.material.SetFloat(_filledParamName, value);
        }

        public void SetDirection(float value)
        {
            // Values outside 0 to 1 are ignored, which keeps the previous direction.
            if (0 <= value && value <= 1)
            {
                spriteRenderer.material.SetFloat(_directionParamName, value);
            }
        }

        public void SetFlip(bool value)
        {
            if (value)
            {
                spriteRenderer.material.SetFloat(_flipParamName, 1);
            }
            else
            {
                spriteRenderer.material.SetFloat(_flipParamName, 0);
            }
        }
    }
}
