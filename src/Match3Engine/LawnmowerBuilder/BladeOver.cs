/*
 * Marker SpriteComponent type for the sprite drawn over the blade.
 */
using UnityEngine;

namespace Match3Engine.LawnmowerBuilder
{
    public class BladeOver : SpriteComponent
    {
    }
}
