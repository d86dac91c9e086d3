/*
 * Parameterless signal that makes TShowScoreBarView empty its bar.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class ScoreValueResetSignal : Signal {

}
