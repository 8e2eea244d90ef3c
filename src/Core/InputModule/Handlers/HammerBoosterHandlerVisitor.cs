/*
 * While this mode is active, every slot tap applies the hammer booster to that slot through the
 * session logic, and all other input is ignored. GetInstance creates the single instance on its
 * first call and returns it afterwards.
 */
using Match3Engine;

namespace Core.InputModule.Handlers
{
    public class HammerBoosterHandlerVisitor : IHandlerVisitor
    {
        private static HammerBoosterHandlerVisitor _instance;

        private HammerBoosterHandlerVisitor()
        {
        }

        public static HammerBoosterHandlerVisitor GetInstance()
        {
            if (_instance == null)
            {
                _instance = new HammerBoosterHandlerVisitor();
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
            Match3Engine.SessionAssistant.logic.ApplyBoost(BoosterType.Hammer, slot);
        }

        /// <summary>
        /// A double tap applies the booster the same way a single tap does.
        /// </summary>
        public void OnSlotDoubleClick(Slot slot)
        {
            OnSlotClick(slot);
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
