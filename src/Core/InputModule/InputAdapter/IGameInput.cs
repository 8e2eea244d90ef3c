/*
 * The game side of the input: pointer events already resolved to the handler under the pointer,
 * and swipes resolved to a side.
 */
using Core.InputModule.Handlers;
using Match3Engine;
using UnityEngine;

namespace Core.InputModule.InputAdapter
{
	public interface IGameInput
	{
		void OnPointerDown(IInputHandler handler);
		void OnPointerUp(IInputHandler handler);
		void OnPointerClick(IInputHandler handler);
		void OnPointerMove(IInputHandler handler, Vector3 position);
		void OnPointerSwap(IInputHandler handler, Side swapSide);
	}
}
