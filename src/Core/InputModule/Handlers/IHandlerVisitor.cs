/*
 * What the input does with the pieces it touches. The board's handlers (slots, chips, bombs,
 * rockets, locks) call the visitor that ControlAssistant holds; each input mode (plain swapping,
 * the hammer booster, a selected rocket, locked input) is a visitor of its own.
 */
using Match3Engine;

namespace Core.InputModule.Handlers
{
	public interface IHandlerVisitor
	{
		void OnActivate();
		void OnDeactivate();
		void OnSlotClick(Slot slot);
		void OnSlotDoubleClick(Slot slot);
		void OnChipClick(Chip chip);
		void OnChipSwap(Chip chip, Side swapSide);
		void OnBombClick(Bomb bomb);
		void OnBombDoubleClick(Bomb bomb);
		void OnSwapRocketClick(SwapRocket rocket);
		void OnSwapRocketSwap(SwapRocket swapRocket, Side swapSide);
		void OnClick(Lock locker);
	}
}
