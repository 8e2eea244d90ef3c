/*
 * Marks the lawnmower's rivet layer as a SpriteComponent with no added behaviour.
 */
namespace Match3Engine.LawnmowerBuilder
{
    public class Rivet : SpriteComponent
    {
    }
}
