/*
 * Supplies the sprites for each layer of a lawnmower (body, liquid, glass, blade, rivet and
 * blade-over) for a given move direction. Each getter first folds the four move directions into
 * two stored orientations with ToSpriteDirection. It then takes the first resource in that layer's
 * array whose GetDirection matches. Finally it asks that resource for its sprite, passing a color
 * index for the sheet-based layers.
 */
using System;
using System.Linq;
using Match3Engine.Builder.Resource;
using UnityEngine;

/// <summary>
/// A ScriptableObject asset whose serialized arrays hold one resource per stored orientation for
/// each layer.
/// </summary>
public class LawnmowerResources : ScriptableObject
{
    [SerializeField]
    private SpriteResourceSheet[] body;
    [SerializeField]
    private SpriteResourceSheet[] liquid;
    [SerializeField]
    private SpriteResource[] glass;
    [SerializeField]
    private SpriteResource[] blade;
    [SerializeField]
    private SpriteResourceSheet[] rivet;
    [SerializeField]
    private SpriteResource[] bladeOver;

    /// <summary>
    /// Resolves the orientation, picks the matching body sheet and returns its sprite for the given
    /// color index; the liquid and rivet getters below work the same way.
    /// </summary>
    public Sprite GetBody(Match3Engine.MoveDirection bodyDirection, int color)
    {
        var spriteDirection = ToSpriteDirection(bodyDirection);
        return
            body.FirstOrDefault(r => r.GetDirection() == spriteDirection)
                .GetSprite(color);
    }

    public Sprite GetLiquid(Match3Engine.MoveDirection bodyDirection, int color)
    {
        var spriteDirection = ToSpriteDirection(bodyDirection);
        return
            liquid.FirstOrDefault(r => r.GetDirection() == spriteDirection)
                .GetSprite(color);
    }

    /// <summary>
    /// Glass, blade and blade-over resources carry one sprite per orientation, so their getters
    /// take no color.
    /// </summary>
    public Sprite GetGlass(Match3Engine.MoveDirection bodyDirection)
    {
        var spriteDirection = ToSpriteDirection(bodyDirection);
        return
            glass.FirstOrDefault(r => r.GetDirection() == spriteDirection)
                .GetSprite();
    }

    public Sprite GetBlade(Match3Engine.MoveDirection bodyDirection)
    {
        var spriteDirection = ToSpriteDirection(bodyDirection);
        return
            blade.FirstOrDefault(r => r.GetDirection() == spriteDirection)
                .GetSprite();
    }

    public Sprite GetRivet(Match3Engine.MoveDirection bodyDirection, int color)
    {
        var spriteDirection = ToSpriteDirection(bodyDirection);
        return
            rivet.FirstOrDefault(r => r.GetDirection() == spriteDirection)
                .GetSprite(color);
    }
    public Sprite GetBladeOver(Match3Engine.MoveDirection bodyDirection)
    {
        var spriteDirection = ToSpriteDirection(bodyDirection);
        return
            bladeOver.FirstOrDefault(r => r.GetDirection() == spriteDirection)
                .GetSprite();
    }

    /// <summary>
    /// Only two orientations are stored: Up shares Down's art and Right shares Left's, so
    /// MoveDirection.Right yields SpriteDirection.Left.
    /// </summary>
    private SpriteDirection ToSpriteDirection(Match3Engine.MoveDirection direction)
    {
        switch (direction)
        {
            // Any direction other than the four handled cases throws ArgumentOutOfRangeException.
            default:
                throw new ArgumentOutOfRangeException();
            case Match3Engine.MoveDirection.Down:
            case Match3Engine.MoveDirection.Up:
                return SpriteDirection.Down;
            case Match3Engine.MoveDirection.Left:
            case Match3Engine.MoveDirection.Right:
                return SpriteDirection.Left;
        }
    }

}
