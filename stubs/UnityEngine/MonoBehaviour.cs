// Stand-in for Unity's Behaviour, MonoBehaviour and coroutines (engine not on this machine): coroutines run on the host's frame clock.
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	/// <summary>
	/// Behaviours tell the host when they are enabled or disabled on an active object. Coroutines
	/// take their first step at once, then wait in one shared list. Each records the frame, time,
	/// end of frame, awaited routine or download it yielded, and Ready checks these before it
	/// resumes.
	/// </summary>
	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (mGo == null || !mGo.activeInHierarchy) return;
				if (value) EngineHost.Wake(this);
				else EngineHost.Sleep(this);
			}
		}
		public bool isActiveAndEnabled { get { return mEnabled && mGo != null && mGo.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			object r = EngineHost.Send(this, methodName);
			return r is IEnumerator ? Coroutine.Start(this, (IEnumerator)r, methodName) : null;
		}
		public void StopCoroutine(string methodName) { Coroutine.StopWhere(c => c.mOwner == this && c.mMethod == methodName); }
		public void StopAllCoroutines() { Coroutine.StopWhere(c => c.mOwner == this); }

		public void Invoke(string methodName, float time) { EngineHost.sInvokes.Add(new EngineHost.Call { owner = this, method = methodName, due = EngineHost.sTime + time }); }
		public void CancelInvoke() { EngineHost.sInvokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { EngineHost.sInvokes.RemoveAll(i => i.owner == this && i.method == methodName); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal static List<Coroutine> sAll = new List<Coroutine>();
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal string mMethod;
		internal bool mDone, mEof;
		internal int mFrame;
		internal double mTime;
		internal Coroutine mWait, mChild;
		internal WWW mWww;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (owner.mGo == null || !owner.mGo.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { mOwner = owner, mRoutine = routine, mMethod = method };
			sAll.Add(c);
			c.Step();
			return c;
		}

		internal static void StopWhere(Predicate<Coroutine> p) { foreach (Coroutine c in sAll.FindAll(p)) c.Stop(); }

		internal void Stop()
		{
			if (mDone) return;
			mDone = true;
			sAll.Remove(this);
			if (mChild != null) mChild.Stop();
		}

		internal bool Ready(bool endOfFrame)
		{
			if (mDone || mEof != endOfFrame || EngineHost.sFrame < mFrame) return false;
			if (mWait != null && !mWait.mDone) return false;
			if (mWww != null && !mWww.WaitAFrame()) return false;
			return EngineHost.sTime + 1e-6 >= mTime;
		}

		// Runs the routine to its next yield and works out when it resumes.
		internal void Step()
		{
			mWait = mChild = null; mWww = null; mEof = false; mTime = 0;
			bool more;
			try { more = mRoutine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || mDone)
			{
				Stop();
				// Like the engine, a routine waiting on this one goes on at once.
				if (!more) foreach (Coroutine p in sAll.FindAll(c => c.mWait == this && !c.mEof)) if (p.mWait == this) p.Step();
				return;
			}
			object y = mRoutine.Current;
			int next = EngineHost.sFrame + (EngineHost.sInFrame ? 1 : 0);
			mFrame = next;
			if (y is WaitForEndOfFrame)
			{
				mEof = true;
				if (EngineHost.sInFrame && !EngineHost.sInEof) mFrame = EngineHost.sFrame;
			}
			else if (y is WaitForSeconds) mTime = EngineHost.sTime + ((WaitForSeconds)y).mSeconds;
			else if (y is Coroutine) mWait = (Coroutine)y;
			else if (y is IEnumerator) mWait = mChild = Start(mOwner, (IEnumerator)y, null);
			else if (y is WWW) mWww = (WWW)y;
		}
	}
}
