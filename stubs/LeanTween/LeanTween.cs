// Stand-in for the LeanTween plug-in (LeanTween, LTDescr, LeanTweenType; not on this machine): tweens run over the engine stand-in's frames and land on their end values.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only five easings are offered here, and a tween can run on only the object kinds listed in
/// LTDescr.Kind; LeanTween's own LeanTweenType has many more easings, such as easeInQuad and
/// easeInOutSine.
/// </summary>
public enum LeanTweenType
{
	linear,
	easeOutQuad,
	easeInBack,
	easeOutBack,
	easeOutElastic,
}

public class LTDescr
{
	internal enum Kind { Move, MoveX, MoveY, MoveZ, MoveLocal, MoveLocalX, MoveLocalY, Scale, RotateLocal, Color }

	internal GameObject mTarget;
	internal Kind mKind;
	internal Vector3 mFrom, mTo;
	internal Color mFromColor, mToColor;
	internal float mTime, mPassed;
	internal LeanTweenType mEase = LeanTweenType.linear;
	internal bool mPingPong;
	internal Action mOnComplete;

	public LTDescr setEase(LeanTweenType ease) { mEase = ease; return this; }
	public LTDescr setOnComplete(Action onComplete) { mOnComplete = onComplete; return this; }
	// Runs back and forth without end.
	public LTDescr setLoopPingPong() { mPingPong = true; return this; }
	// The engine stand-in has no time scale: every tween already runs on unscaled frame time.
	public LTDescr setIgnoreTimeScale(bool ignore) { return this; }

	// Advances by dt; true when the tween has landed and is done.
	internal bool Step(float dt)
	{
		mPassed += dt;
		float t = mTime <= 0f ? 1f : Math.Min(mPassed / mTime, 1f);
		Apply(t >= 1f ? 1f : Ease(t));
		if (t < 1f) return false;
		if (!mPingPong) return true;
		Vector3 v = mFrom; mFrom = mTo; mTo = v;
		Color c = mFromColor; mFromColor = mToColor; mToColor = c;
		mPassed = 0f;
		return false;
	}

	float Ease(float t)
	{
		const float s = 1.70158f;
		switch (mEase)
		{
			case LeanTweenType.easeOutQuad: return t * (2f - t);
			case LeanTweenType.easeInBack: return t * t * ((s + 1f) * t - s);
			case LeanTweenType.easeOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			case LeanTweenType.easeOutElastic:
				if (t <= 0f) return 0f;
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3)) + 1f;
			default: return t;
		}
	}

	void Apply(float e)
	{
		Transform tr = mTarget.transform;
		Vector3 v = mFrom + (mTo - mFrom) * e;
		Vector3 p;
		switch (mKind)
		{
			case Kind.Move: tr.position = v; break;
			case Kind.MoveX: p = tr.position; p.x = v.x; tr.position = p; break;
			case Kind.MoveY: p = tr.position; p.y = v.y; tr.position = p; break;
			case Kind.MoveZ: p = tr.position; p.z = v.z; tr.position = p; break;
			case Kind.MoveLocal: tr.localPosition = v; break;
			case Kind.MoveLocalX: p = tr.localPosition; p.x = v.x; tr.localPosition = p; break;
			case Kind.MoveLocalY: p = tr.localPosition; p.y = v.y; tr.localPosition = p; break;
			case Kind.Scale: tr.localScale = v; break;
			case Kind.RotateLocal: tr.localEulerAngles = v; break;
			case Kind.Color:
				Color c = Color.Lerp(mFromColor, mToColor, e);
				UnityEngine.UI.Graphic g = mTarget.GetComponent<UnityEngine.UI.Graphic>();
				if (g != null) g.color = c;
				else
				{
					Renderer r = mTarget.GetComponent<Renderer>();
					if (r != null) r.material.color = c;
				}
				break;
		}
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> sTweens = new List<LTDescr>();
	static LeanTweenRunner sRunner;

	public static LTDescr move(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.Kind.Move, go.transform.position, to, time); }
	public static LTDescr moveX(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.MoveX, go.transform.position, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveY(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.MoveY, go.transform.position, new Vector3(0f, to, 0f), time); }
	public static LTDescr moveZ(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.MoveZ, go.transform.position, new Vector3(0f, 0f, to), time); }
	public static LTDescr moveLocal(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.Kind.MoveLocal, go.transform.localPosition, to, time); }
	public static LTDescr moveLocalX(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.MoveLocalX, go.transform.localPosition, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveLocalY(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.MoveLocalY, go.transform.localPosition, new Vector3(0f, to, 0f), time); }
	public static LTDescr scale(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.Kind.Scale, go.transform.localScale, to, time); }

	// Each angle turns the short way round to its target.
	public static LTDescr rotateLocal(GameObject go, Vector3 to, float time)
	{
		Vector3 from = go.transform.localEulerAngles;
		to = new Vector3(from.x + Turn(from.x, to.x), from.y + Turn(from.y, to.y), from.z + Turn(from.z, to.z));
		return Add(go, LTDescr.Kind.RotateLocal, from, to, time);
	}

	static float Turn(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f) d -= 360f;
		else if (d < -180f) d += 360f;
		return d;
	}

	// Tweens the colour of the object's UI graphic, else of its renderer's material.
	public static LTDescr color(GameObject go, Color to, float time)
	{
		LTDescr d = Add(go, LTDescr.Kind.Color, Vector3.zero, Vector3.zero, time);
		UnityEngine.UI.Graphic g = go.GetComponent<UnityEngine.UI.Graphic>();
		Renderer r = go.GetComponent<Renderer>();
		d.mFromColor = g != null ? g.color : r != null ? r.material.color : to;
		d.mToColor = to;
		return d;
	}

	// Stops the object's tweens where they are, without their completion callbacks.
	public static void cancel(GameObject go)
	{
		sTweens.RemoveAll(d => d.mTarget == go);
	}

	static LTDescr Add(GameObject go, LTDescr.Kind kind, Vector3 from, Vector3 to, float time)
	{
		if (sRunner == null)
		{
			sTweens.Clear();
			GameObject host = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(host);
			sRunner = host.AddComponent<LeanTweenRunner>();
		}
		if (kind == LTDescr.Kind.MoveX || kind == LTDescr.Kind.MoveLocalX) to = new Vector3(to.x, from.y, from.z);
		else if (kind == LTDescr.Kind.MoveY || kind == LTDescr.Kind.MoveLocalY) to = new Vector3(from.x, to.y, from.z);
		else if (kind == LTDescr.Kind.MoveZ) to = new Vector3(from.x, from.y, to.z);
		LTDescr d = new LTDescr();
		d.mTarget = go; d.mKind = kind; d.mFrom = from; d.mTo = to; d.mTime = time;
		sTweens.Add(d);
		return d;
	}

	// One frame: advance every tween; a tween whose object is gone is dropped.
	internal static void Step(float dt)
	{
		foreach (LTDescr d in sTweens.ToArray())
		{
			if (!sTweens.Contains(d)) continue;
			if (d.mTarget == null) { sTweens.Remove(d); continue; }
			if (!d.Step(dt)) continue;
			sTweens.Remove(d);
			if (d.mOnComplete != null) d.mOnComplete();
		}
	}

	internal static void Dropped(LeanTweenRunner runner)
	{
		if (sRunner == runner) { sRunner = null; sTweens.Clear(); }
	}
}

// The hidden object whose Update the engine calls each frame.
internal sealed class LeanTweenRunner : MonoBehaviour
{
	void Update() { LeanTween.Step(Time.deltaTime); }
	void OnDestroy() { LeanTween.Dropped(this); }
}
