/*
 * Parameterless signal that DanceSceneCameraButton dispatches on every graded tap.
 */
using strange.extensions.signal.impl;

public class TShowCameraEffectSignal : Signal
{

}
