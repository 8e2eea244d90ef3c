/*
 * How a flowerbed reacts to hits: with its ropes active or not.
 */
namespace Match3Engine.FlowerbedImpl
{
	public interface IFlowerbedImpl
	{
		void Initialize(Flowerbed context);
		void TryCrush(Flowerbed context);
	}
}
