/*
 * Swap variant of AdditionalItem; inherits clone creation and destruction unchanged.
 */
namespace Match3Engine.NewFUE {
    public class AdditionalSwapItem : AdditionalItem {
    }
}
