/*
 * Every handler method is empty, so taps, swipes, double taps and lock taps have no effect while
 * this visitor is active. It keeps no state, and GetInstance lazily creates and then returns its
 * one shared instance.
 */
using Match3Engine;

namespace Core.InputModule.Handlers
{
    public class LockInputHandlerVisitor : IHandlerVisitor
    {
        private static LockInputHandlerVisitor _instance;

        private LockInputHandlerVisitor()
        {
        }

        public static LockInputHandlerVisitor GetInstance()
        {
            if (_instance == null)
            {
                _instance = new LockInputHandlerVisitor();
            }
            return _instance;
        }

        public void OnActivate()
        {
        }

        public void OnBombClick(Bomb chip)
        {
        }

        public void OnBombDoubleClick(Bomb bomb)
        {
        }

        public void OnChipClick(Chip chip)
        {
        }

        public void OnChipSwap(Chip chip, Side swapSide)
        {
        }

        public void OnDeactivate()
        {
        }

        public void OnSlotClick(Slot slot)
        {
        }

        public void OnSlotDoubleClick(Slot slot)
        {
        }

        public void OnSwapRocketClick(SwapRocket rocket)
        {
        }

        public void OnSwapRocketSwap(SwapRocket swapRocket, Side swapSide)
        {
        }

        public void OnClick(Lock locker)
        {
        }
    }
}
