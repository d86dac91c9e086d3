// Stand-in for Unity's GameObject: hierarchy node with tag, layer, active flag and components (engine not on this machine).
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	/// <summary>
	/// Holds an object's components, with its Transform always first. Component, name and tag
	/// lookups walk the transform tree depth first. SetActive runs Activate over the subtree only
	/// when activeInHierarchy flips.
	/// </summary>
	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool mActive = true, mPlaceholder, mInScene, mKeep;
		internal readonly List<Component> mComps = new List<Component>();
		Transform mTransform;

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			mName = name;
			mTransform = new Transform();
			mTransform.mGo = this;
			mComps.Add(mTransform);
			if (inScene) EngineHost.AddRoot(this);
		}

		// A blank object standing for scene or prefab content that is not here: it hands out blank components and children.
		internal static GameObject Placeholder(string name, Transform parent, bool inScene)
		{
			GameObject g = new GameObject(name, false);
			g.mPlaceholder = true;
			g.MakeRect();
			if (parent != null) g.mTransform.SetParent(parent, false);
			else if (inScene) EngineHost.AddRoot(g);
			return g;
		}

		internal void MakeRect()
		{
			if (mTransform is RectTransform) return;
			Transform old = mTransform;
			RectTransform r = new RectTransform();
			r.mGo = this;
			r.TakeOver(old);
			mComps[mComps.IndexOf(old)] = r;
			mTransform = r;
			old.mDestroyed = true;
		}

		public Transform transform { get { return mTransform; } }
		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!mActive || mDestroyed) return false;
				Transform p = mTransform.mParent;
				return p == null ? mInScene : p.mGo.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (mActive == value) return;
			bool was = activeInHierarchy;
			mActive = value;
			if (was != activeInHierarchy) Activate(this, !was);
		}

		// Delivers Awake/OnEnable or OnDisable over a subtree whose activeInHierarchy just changed.
		internal static void Activate(GameObject g, bool on)
		{
			foreach (Component c in g.mComps.ToArray())
			{
				if (c.mDestroyed || (on && !g.activeInHierarchy)) continue;
				if (on) EngineHost.Wake(c);
				else EngineHost.Sleep(c);
			}
			foreach (Transform ch in g.mTransform.mChildren.ToArray())
				if (ch.mGo.mActive && !ch.mGo.mDestroyed) Activate(ch.mGo, on);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) { return AddComponent(t, null); }
		internal Component AddComponent(Type t, Action<Component> setFields)
		{
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) return null;
			if (typeof(Transform).IsAssignableFrom(t))
			{
				if (t == typeof(RectTransform)) MakeRect();
				return mTransform;
			}
			Component c = (Component)Activator.CreateInstance(t, true);
			c.mGo = this;
			mComps.Add(c);
			if (setFields != null) setFields(c);
			Cloner.InitSerialized(c, mPlaceholder);
			if (activeInHierarchy) EngineHost.Wake(c);
			return c;
		}

		static bool Blankable(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && t != typeof(Component);
		}

		internal Component Own(Type t)
		{
			foreach (Component c in mComps)
				if (!c.mDestroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}

		internal Component OwnOrBlank(Type t)
		{
			Component c = Own(t);
			if (c == null && mPlaceholder && Blankable(t)) c = AddComponent(t);
			return c;
		}

		/// <summary>
		/// On a placeholder, a missing concrete component is added blank and returned, where
		/// Unity's GetComponent gives null.
		/// </summary>
		public Component GetComponent(Type type) { return OwnOrBlank(type); }
		public T GetComponent<T>() { return (T)(object)OwnOrBlank(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in mComps) if (!c.mDestroyed && c is T) l.Add((T)(object)c);
			return l.ToArray();
		}

		public T GetComponentInChildren<T>() { return (T)(object)InChildren(typeof(T)); }
		internal Component InChildren(Type t)
		{
			Component c = FindIn(this, t);
			if (c == null && mPlaceholder && Blankable(t)) c = AddComponent(t);
			return c;
		}

		static Component FindIn(GameObject g, Type t)
		{
			if (!g.mActive) return null;
			Component c = g.Own(t);
			if (c != null) return c;
			foreach (Transform ch in g.mTransform.mChildren)
				if ((c = FindIn(ch.mGo, t)) != null) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			Collect(this, includeInactive, l);
			return l.ToArray();
		}

		static void Collect<T>(GameObject g, bool all, List<T> l)
		{
			if (g.mDestroyed || (!all && !g.mActive)) return;
			foreach (Component c in g.mComps) if (!c.mDestroyed && c is T) l.Add((T)(object)c);
			foreach (Transform ch in g.mTransform.mChildren) Collect(ch.mGo, all, l);
		}

		public T GetComponentInParent<T>()
		{
			GameObject blank = null;
			for (Transform p = mTransform; p != null; p = p.mParent)
			{
				Component c = p.mGo.Own(typeof(T));
				if (c != null) return (T)(object)c;
				if (blank == null && p.mGo.mPlaceholder) blank = p.mGo;
			}
			return blank != null && Blankable(typeof(T)) ? (T)(object)blank.AddComponent(typeof(T)) : default(T);
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
			GameObject first = null;
			foreach (GameObject r in EngineHost.Roots())
				if ((first = Search(r, parts[0], fromRoot)) != null) break;
			// When no active object has the name, Unity returns null; this stub instead makes a
			// placeholder root with that name and looks up any rest of the path under it.
			if (first == null) first = Placeholder(parts[0], null, true);
			if (parts.Length == 1) return first;
			Transform t = first.mTransform.Find(parts[1]);
			return t == null ? null : t.mGo;
		}

		static GameObject Search(GameObject g, string name, bool rootOnly)
		{
			if (!g.mActive) return null;
			if (g.mName == name) return g;
			if (rootOnly) return null;
			foreach (Transform ch in g.mTransform.mChildren)
			{
				GameObject f = Search(ch.mGo, name, false);
				if (f != null) return f;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject r in EngineHost.Roots())
			{
				GameObject f = SearchTag(r, tag);
				if (f != null) return f;
			}
			// When no active object carries the tag, this stub makes a placeholder root named and
			// tagged with it, where Unity's FindWithTag returns null.
			GameObject p = Placeholder(tag, null, true);
			p.tag = tag;
			return p;
		}

		static GameObject SearchTag(GameObject g, string tag)
		{
			if (!g.mActive) return null;
			if (g.tag == tag) return g;
			foreach (Transform ch in g.mTransform.mChildren)
			{
				GameObject f = SearchTag(ch.mGo, tag);
				if (f != null) return f;
			}
			return null;
		}
	}
}
