/*
 * An object on the board that takes pointer input (a slot, a rainbow). The input adapter finds it
 * under the pointer and passes each pointer event on with the active visitor.
 */
using Match3Engine;
using UnityEngine;

namespace Core.InputModule.Handlers
{
	public interface IInputHandler
	{
		void OnPointerDown(IHandlerVisitor visitor);
		void OnPointerUp(IHandlerVisitor visitor);
		void OnPointerClick(IHandlerVisitor visitor);
		void OnPointerDoubleClick(IHandlerVisitor visitor);
		void OnPointerSwap(IHandlerVisitor visitor, Side swapSide);
		void OnPointerMove(IHandlerVisitor visitor, Vector3 position);
	}
}
