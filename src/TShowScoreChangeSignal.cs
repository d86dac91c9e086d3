/*
 * Signal carrying the score value that TShowScoreView displays.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class TShowScoreChangeSignal : Signal<int>
{
}
