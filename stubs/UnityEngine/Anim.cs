// Stand-in for Unity's Animator, RuntimeAnimatorController and Animation (engine not on this machine): states and clips run on the frame clock, nothing moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length = Animation.DefaultLength;
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip;
	}

	public struct AnimatorStateInfo
	{
		internal string mName, mTag;
		internal float mTime, mLength;
		public bool IsName(string name) { return mName != null && (name == mName || name == "Base Layer." + mName); }
		public bool IsTag(string tag) { return mTag != null && tag == mTag; }
		public float normalizedTime { get { return mTime; } }
		public float length { get { return mLength; } }
		public int fullPathHash { get { return mName == null ? 0 : Animator.StringToHash("Base Layer." + mName); } }
	}

	// What a controller asset holds: states (length, loop, tag, the state it leaves to when done).
	// A blank controller has none: any state played runs for the default length and then holds its last frame.
	public class RuntimeAnimatorController : Object
	{
		internal class State { public string name, tag, exitTo; public float length; public bool loop; }
		internal Dictionary<string, State> mStates = new Dictionary<string, State>();
		public string defaultState;

		public void AddState(string name, float length, bool loop, string tag, string exitTo)
		{
			mStates[name] = new State { name = name, length = length, loop = loop, tag = tag, exitTo = exitTo };
			if (defaultState == null) defaultState = name;
		}
		internal State Get(string name)
		{
			State s;
			// A controller with no content here enters one blank default state.
			if (name == null) name = "";
			return mStates.TryGetValue(name, out s) ? s : new State { name = name, length = Animation.DefaultLength };
		}
	}

	public class Animator : Behaviour
	{
		RuntimeAnimatorController mCtrl;
		RuntimeAnimatorController.State mState;
		float mTime, mLast;
		public float speed = 1f;

		internal static int StringToHash(string s)
		{
			uint h = 2166136261;
			foreach (char c in s) h = (h ^ c) * 16777619;
			return (int)h;
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return mCtrl; }
			set
			{
				if (value == mCtrl) return;
				mCtrl = value;
				Enter(value == null ? null : value.Get(value.defaultState), 0f);
			}
		}

		void Enter(RuntimeAnimatorController.State s, float t) { mState = s; mTime = t; mLast = Time.time; }

		// Brings the state up to the current time: time runs while enabled, finished states leave.
		void Step()
		{
			float dt = (Time.time - mLast) * speed;
			mLast = Time.time;
			if (mState == null) return;
			if (enabled && gameObject != null && gameObject.activeInHierarchy && dt > 0 && mState.length > 0) mTime += dt / mState.length;
			for (int guard = 0; guard < 16 && !mState.loop && mTime >= 1f && mState.exitTo != null; guard++)
			{
				float over = (mTime - 1f) * mState.length;
				RuntimeAnimatorController.State n = mCtrl.Get(mState.exitTo);
				Enter(n, n.length > 0 ? over / n.length : 0f);
			}
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (mCtrl == null) return;
			Step();
			Enter(mCtrl.Get(stateName), Math.Max(normalizedTime, 0f));
		}

		public void SetFloat(string name, float value) { Step(); }
		public void SetInteger(string name, int value) { SetFloat(name, value); }
		public void SetBool(string name, bool value) { SetFloat(name, value ? 1f : 0f); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			Step();
			if (mState == null) return new AnimatorStateInfo();
			return new AnimatorStateInfo { mName = mState.name, mTag = mState.tag, mLength = mState.length, mTime = mTime };
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer)
		{
			Step();
			if (mState == null) return new AnimatorClipInfo[0];
			return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = mState.name, length = mState.length } } };
		}
	}

	// Legacy animation: a clip plays for its length on the frame clock.
	public class Animation : Behaviour
	{
		public const float DefaultLength = 1f;
		AnimationClip mClip;
		string mPlaying;
		float mEnd;

		// A blank component holds one clip of the default length, as the prefab's would be.
		public AnimationClip clip
		{
			get { if (mClip == null) mClip = new AnimationClip { name = gameObject != null ? gameObject.name : "clip" }; return mClip; }
		}
		public bool Play() { return Play(clip.name); }
		public bool Play(string name)
		{
			mPlaying = name;
			mEnd = Time.time + (name == clip.name ? clip.length : DefaultLength);
			return true;
		}
		public bool isPlaying { get { return mPlaying != null && Time.time < mEnd; } }
	}
}
