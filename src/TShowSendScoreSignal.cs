using strange.extensions.signal.impl;

/// <summary>
/// Carries the points of one dance button tap.
/// </summary>
public class TShowSendScoreSignal : Signal<int>
{
}
