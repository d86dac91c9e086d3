/*
 * Parameterless signal that TShowScoreBarView dispatches when its bar fills.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class ScoreBarFullSignal : Signal
{
}
