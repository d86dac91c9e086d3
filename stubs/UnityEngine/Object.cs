// Stand-in for Unity's Object: names, null-after-destroy, Destroy, Instantiate (engine not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
namespace UnityEngine
{
	/// <summary>
	/// Objects count as null once flagged destroyed, through ==, Equals and the bool conversion,
	/// and Destroy hands them to the host's queue. Instantiate builds a fresh tree with CreateTree,
	/// which records each original in a map. CopyFields then fills in the fields, and Copy
	/// redirects any reference found in the map to its copy.
	/// </summary>
	public class Object
	{
		static int sNextId;
		internal string mName = "";
		internal bool mDestroyed, mDestroyQueued;
		int mId;

		public string name
		{
			get { Component c = this as Component; return c != null && c.mGo != null ? c.mGo.mName : mName; }
			set { Component c = this as Component; if (c != null && c.mGo != null) c.mGo.mName = value; else mName = value; }
		}
		public int GetInstanceID() { if (mId == 0) mId = ++sNextId; return mId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && mDestroyed); }
		public override int GetHashCode() { return GetInstanceID(); }

		internal static bool IsNull(Object o) { return (object)o == null || o.mDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null || (object)b == null || a.mDestroyed || b.mDestroyed) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj) || obj.mDestroyQueued) return;
			if (t <= 0f) obj.mDestroyQueued = true;
			EngineHost.QueueDestroy(obj, Time.time + Math.Max(t, 0f));
		}
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj as GameObject;
			if ((object)g == null && obj is Component) g = ((Component)obj).mGo;
			if (!IsNull(g)) g.transform.root.gameObject.mKeep = true;
		}

		public static Object Instantiate(Object original) { return Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

		// Copies like the engine: a GameObject with its whole hierarchy; references into the copied hierarchy point at the copies.
		static Object Clone(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if ((object)srcGo == null && original is Component) srcGo = ((Component)original).mGo;
			if ((object)srcGo == null)
			{
				Object o = (Object)NewLike(original);
				// Copies every instance field of an object outside a hierarchy, private and
				// unserialized ones included, where Unity copies only what it serializes.
				Cloner.CopyFields(original, o, new Dictionary<object, object>(), true);
				o.mName = original.mName + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>();
			GameObject copy = Cloner.CreateTree(srcGo, map);
			foreach (object k in new List<object>(map.Keys))
				if (k is Component && !(k is Transform)) Cloner.CopyFields(k, map[k], map, false);
			copy.mName = srcGo.mName + "(Clone)";
			// The copy is a root of the scene at the original's world position and rotation.
			Transform t = copy.transform, st = srcGo.transform;
			t.localScale = st.localScale; t.localPosition = st.position; t.localRotation = st.rotation;
			EngineHost.AddRoot(copy);
			if (copy.activeInHierarchy) GameObject.Activate(copy, true);
			return (Object)map[original];
		}

		internal static object NewLike(object o)
		{
			Type t = o.GetType();
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}
	}

	static class Cloner
	{
		/// <summary>
		/// Engine types are told apart by namespace alone, so any type under a namespace starting
		/// with UnityEngine has all its fields copied and is skipped by InitSerialized.
		/// </summary>
		internal static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

		internal static GameObject CreateTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.mName, false);
			map[src] = g;
			g.tag = src.tag; g.layer = src.layer; g.mActive = src.mActive; g.mPlaceholder = src.mPlaceholder;
			if (src.transform is RectTransform) g.MakeRect();
			map[src.transform] = g.transform;
			foreach (Component c in src.mComps)
			{
				if (c is Transform || c.mDestroyed) continue;
				Component n = (Component)Object.NewLike(c);
				n.mGo = g;
				g.mComps.Add(n);
				Behaviour b = n as Behaviour;
				if (b != null) b.mEnabled = ((Behaviour)c).mEnabled;
				map[c] = n;
			}
			Transform st = src.transform;
			if (st is RectTransform) ((RectTransform)g.transform).CopyRect((RectTransform)st);
			foreach (Transform ch in st.mChildren.ToArray())
			{
				if (ch.mGo.mDestroyed) continue;
				GameObject cg = CreateTree(ch.mGo, map);
				cg.transform.mParent = g.transform;
				g.transform.mChildren.Add(cg.transform);
				cg.transform.mLocalPos = ch.mLocalPos; cg.transform.mLocalRot = ch.mLocalRot; cg.transform.mLocalScale = ch.mLocalScale;
			}
			return g;
		}

		static bool Stop(Type t) { return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object); }

		// Engine types copy all their state; script types copy what the engine serializes (public or [SerializeField]).
		internal static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all)
		{
			for (Type t = src.GetType(); t != null && !Stop(t); t = t.BaseType)
			{
				bool engine = all || IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || (!engine && !Serializable(f.FieldType))) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map, engine));
				}
			}
		}

		// As the engine deserializes a script before Awake: null strings, arrays, lists and serializable classes become empty ones;
		// on scene content that is not here (a placeholder) the object references the scene would have set become blank ones, and
		// arrays stay empty unless the host's table gives them.
		internal static void InitSerialized(Component c, bool placeholder)
		{
			for (Type t = c.GetType(); t != null && !Stop(t) && !IsEngineType(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !Serializable(ft) || f.GetValue(c) != null) continue;
					object v = null;
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft == typeof(GameObject)) v = placeholder ? c.transform.Find(f.Name).gameObject : null;
					else if (typeof(Component).IsAssignableFrom(ft)) v = placeholder ? c.transform.Find(f.Name).gameObject.GetComponent(ft) : null;
					else if (typeof(Object).IsAssignableFrom(ft)) v = placeholder ? Resources.Load(f.Name, ft) : null;
					else if (!ft.IsValueType && !ft.IsAbstract) v = Activator.CreateInstance(ft, true);
					if (v != null) f.SetValue(c, v);
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return !t.IsInterface && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !(typeof(IEnumerable).IsAssignableFrom(t));
		}

		static object Copy(object v, Dictionary<object, object> map, bool engine)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			if (v is Delegate) return null;
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) if (!(a.GetValue(i) is Delegate)) b.SetValue(Copy(a.GetValue(i), map, engine), i);
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) if (!(e is Delegate)) l.Add(Copy(e, map, engine));
				return l;
			}
			if (v is IDictionary)
			{
				IDictionary d = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v) d[e.Key] = Copy(e.Value, map, engine);
				return d;
			}
			if (t.IsValueType) return v;
			if (!engine && !IsEngineType(t) && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
			if (map.TryGetValue(v, out m)) return m;
			object n = Object.NewLike(v);
			map[v] = n;
			CopyFields(v, n, map, engine);
			return n;
		}
	}
}
