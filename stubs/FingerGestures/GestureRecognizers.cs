// Stand-in for the FingerGestures plug-in's recognisers (not on this machine): each follows the fingers on the screen (the engine stand-in's Input, moved by the host's taps, drags and pinches) frame by frame and raises OnGesture with what it recognises; distances are in centimetres of this screen, as the plug-in's.
using System;
using UnityEngine;

public abstract class GestureRecognizerTS<T> : MonoBehaviour
{
	public int RequiredFingerCount = 1;
	public event Action<T> OnGesture;

	readonly int[] mSeen = new int[2];
	readonly bool[] mOn = new bool[2];
	bool mTracking;
	// The followed fingers: how many there are this frame, their middle and the gap between the first two where they came down,
	// at the last frame and now, and when they came down.
	protected int mFingers;
	protected Vector2 mStart, mLast, mPos;
	protected float mStartGap, mLastGap, mGap, mStartTime;

	void OnEnable()
	{
		Array.Copy(Input.sPresses, mSeen, mSeen.Length);
		Array.Clear(mOn, 0, mOn.Length);
		mTracking = false;
	}

	void Update()
	{
		// A finger counts from the frame after it came down (even if it has lifted since) to the frame after it lifted.
		mFingers = 0;
		bool tLifted = false;
		Vector2 tSum = Vector2.zero;
		for (int i = 0; i < mOn.Length; i++)
		{
			if (Input.sPresses[i] != mSeen[i]) mOn[i] = true;
			mSeen[i] = Input.sPresses[i];
			if (!mOn[i]) continue;
			mFingers++;
			tSum += (Vector2)Input.sFinger[i];
			tLifted |= !Input.sDown[i];
			mOn[i] = Input.sDown[i];
		}
		if (!mTracking && mFingers != RequiredFingerCount) return;
		mPos = mFingers > 0 ? tSum / mFingers : mLast;
		mGap = mFingers > 1 ? Vector3.Distance(Input.sFinger[0], Input.sFinger[1]) : mLastGap;
		if (!mTracking)
		{
			mTracking = true;
			mStart = mLast = mPos;
			mStartGap = mLastGap = mGap;
			mStartTime = Time.time;
		}
		bool tEnds = tLifted || mFingers != RequiredFingerCount;
		Recognize(tEnds);
		mLast = mPos;
		mLastGap = mGap;
		mTracking = !tEnds;
	}

	protected abstract void Recognize(bool pEnds);

	protected void Raise(T pGesture)
	{
		if (OnGesture != null) OnGesture(pGesture);
	}

	protected static float Pixels(float pCentimetres)
	{
		return pCentimetres * Screen.dpi / 2.54f;
	}
}

// One finger down and up again without moving.
public class TapRecognizer : GestureRecognizerTS<TapGesture>
{
	public float MoveTolerance = 0.5f;

	protected override void Recognize(bool pEnds)
	{
		if (pEnds && mFingers == RequiredFingerCount && Vector2.Distance(mPos, mStart) <= Pixels(MoveTolerance)) Raise(new TapGesture { Position = mPos });
	}
}

// The fingers move together: Started once they have moved past the tolerance, Updated on each move, Ended when one lifts.
public class DragRecognizer : GestureRecognizerTS<DragGesture>
{
	public float MoveTolerance = 0.25f;
	bool mDragging;

	protected override void Recognize(bool pEnds)
	{
		if (!mDragging && (pEnds || Vector2.Distance(mPos, mStart) < Pixels(MoveTolerance))) return;
		if (!pEnds && mDragging && mPos == mLast) return;
		ContinuousGesturePhase tPhase = pEnds ? ContinuousGesturePhase.Ended : mDragging ? ContinuousGesturePhase.Updated : ContinuousGesturePhase.Started;
		mDragging = !pEnds;
		Raise(new DragGesture { Phase = tPhase, Position = mPos, DeltaMove = mPos - (tPhase == ContinuousGesturePhase.Started ? mStart : mLast), TotalMove = mPos - mStart });
	}
}

// Two fingers move apart or together: Delta is the change of their gap in pixels since the last report.
public class PinchRecognizer : GestureRecognizerTS<PinchGesture>
{
	public float MinDOF = 0.25f;
	bool mPinching;

	public PinchRecognizer()
	{
		RequiredFingerCount = 2;
	}

	protected override void Recognize(bool pEnds)
	{
		if (!mPinching && (pEnds || Mathf.Abs(mGap - mStartGap) < Pixels(MinDOF))) return;
		if (!pEnds && mPinching && mGap == mLastGap) return;
		ContinuousGesturePhase tPhase = pEnds ? ContinuousGesturePhase.Ended : mPinching ? ContinuousGesturePhase.Updated : ContinuousGesturePhase.Started;
		mPinching = !pEnds;
		Raise(new PinchGesture { Phase = tPhase, Delta = pEnds ? 0f : mGap - (tPhase == ContinuousGesturePhase.Started ? mStartGap : mLastGap) });
	}
}

// One finger lifts after a quick move far enough, mostly along one axis of the screen.
public class SwipeRecognizer : GestureRecognizerTS<SwipeGesture>
{
	public float MinDistance = 1f;
	public float MinVelocity = 2f;

	protected override void Recognize(bool pEnds)
	{
		Vector2 tMove = mPos - mStart;
		if (!pEnds || mFingers != RequiredFingerCount || tMove.magnitude < Pixels(MinDistance) || tMove.magnitude < Pixels(MinVelocity) * (Time.time - mStartTime)) return;
		FingerGestures.SwipeDirection tDirection;
		if (Mathf.Abs(tMove.x) >= Mathf.Abs(tMove.y)) tDirection = tMove.x > 0 ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left;
		else tDirection = tMove.y > 0 ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down;
		Raise(new SwipeGesture { Direction = tDirection });
	}
}
