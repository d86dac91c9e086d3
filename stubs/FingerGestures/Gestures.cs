// Stand-in for the FingerGestures plug-in's gesture types (not on this machine): the values that its recognisers (GestureRecognizers.cs) report.
using UnityEngine;

public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended,
}

public static class FingerGestures
{
	public enum SwipeDirection
	{
		None = 0,
		Right = 1,
		Left = 2,
		Up = 4,
		Down = 8,
	}
}

public class TapGesture
{
	public Vector2 Position { get; set; }
}

public class DragGesture
{
	public ContinuousGesturePhase Phase { get; set; }
	public Vector2 Position { get; set; }
	public Vector2 DeltaMove { get; set; }	// move since the last update
	public Vector2 TotalMove { get; set; }	// move since the drag started
}

public class PinchGesture
{
	public ContinuousGesturePhase Phase { get; set; }
	public float Delta { get; set; }	// change of the finger gap since the last update, in pixels
}

public class SwipeGesture
{
	public FingerGestures.SwipeDirection Direction { get; set; }
}
