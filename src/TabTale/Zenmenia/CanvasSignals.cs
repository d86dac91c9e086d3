/*
 * Declares signal types with no members of their own: CameraResetSignal carries an int,
 * ForbidButtonUITouchSignal a ButtonLayerType, and GameForParentSignal carries nothing.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using TabTale.Zenmenia;

namespace TabTale.Zenmenia
{
	public class CameraResetSignal : Signal<int>
	{}

	public class GameForParentSignal: Signal
	{}	

	public class ForbidButtonUITouchSignal : Signal<ButtonLayerType>
	{}
}
