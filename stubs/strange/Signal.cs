// Stand-in for StrangeIoC's signals (the library is not on this machine).
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.api
{
	public interface IBaseSignal
	{
		Type[] GetTypes();
	}
}

namespace strange.extensions.signal.impl
{
	using strange.extensions.signal.api;

	public class BaseSignal : IBaseSignal
	{
		protected class Entry { public Delegate d; public bool dead; }
		readonly List<Entry> entries = new List<Entry>();
		Type[] types;
		// Set by the command binder: called after the listeners with the dispatch's arguments.
		internal Action<IBaseSignal, object[]> baseListener;

		public Type[] GetTypes()
		{
			if (types != null) return types;
			for (Type t = GetType(); t != null; t = t.BaseType)
				if (t.IsGenericType && t.Namespace == typeof(BaseSignal).Namespace && t.Name.StartsWith("Signal`"))
					return types = t.GetGenericArguments();
			return types = Type.EmptyTypes;
		}

		protected void Add(Delegate d)
		{
			if (d == null) return;
			foreach (Entry e in entries)
				if (!e.dead && e.d.Equals(d)) return;
			entries.Add(new Entry { d = d });
		}

		protected void Remove(Delegate d)
		{
			for (int i = entries.Count - 1; i >= 0; i--)
				if (entries[i].d.Equals(d)) { entries[i].dead = true; entries.RemoveAt(i); }
		}

		// Listeners of this dispatch: those added during it wait for the next one, those removed during it are skipped.
		protected Entry[] Snapshot() { return entries.ToArray(); }

		protected void Finish(object[] args)
		{
			if (baseListener != null) baseListener(this, args);
		}
	}

	public class Signal : BaseSignal
	{
		public void AddListener(Action l) { Add(l); }
		public void RemoveListener(Action l) { Remove(l); }
		public void Dispatch()
		{
			foreach (Entry e in Snapshot()) if (!e.dead) ((Action)e.d)();
			Finish(new object[0]);
		}
	}

	public class Signal<T> : BaseSignal
	{
		public void AddListener(Action<T> l) { Add(l); }
		public void RemoveListener(Action<T> l) { Remove(l); }
		public void Dispatch(T a)
		{
			foreach (Entry e in Snapshot()) if (!e.dead) ((Action<T>)e.d)(a);
			Finish(new object[] { a });
		}
	}

	public class Signal<T, U> : BaseSignal
	{
		public void AddListener(Action<T, U> l) { Add(l); }
		public void RemoveListener(Action<T, U> l) { Remove(l); }
		public void Dispatch(T a, U b)
		{
			foreach (Entry e in Snapshot()) if (!e.dead) ((Action<T, U>)e.d)(a, b);
			Finish(new object[] { a, b });
		}
	}

	/// <summary>
	/// Unlike StrangeIoC's signals, this class and the four-argument one offer no AddListener or
	/// RemoveListener, and no signal class here offers AddOnce.
	/// </summary>
	public class Signal<T, U, V> : BaseSignal
	{
		public void Dispatch(T a, U b, V c)
		{
			foreach (Entry e in Snapshot()) if (!e.dead) ((Action<T, U, V>)e.d)(a, b, c);
			Finish(new object[] { a, b, c });
		}
	}

	public class Signal<T, U, V, W> : BaseSignal
	{
		public void Dispatch(T a, U b, V c, W d)
		{
			foreach (Entry e in Snapshot()) if (!e.dead) ((Action<T, U, V, W>)e.d)(a, b, c, d);
			Finish(new object[] { a, b, c, d });
		}
	}
}
