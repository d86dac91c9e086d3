// Stand-in for the Unity player loop and scene loading (engine not on this machine): the host runs frames on a fixed clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
namespace UnityEngine
{
	public static partial class EngineHost
	{
		public static float FrameStep = 1f / 30f;
		public static string DataFolder = Environment.GetEnvironmentVariable("ZENMENIA_DATA") ?? Path.Combine(Path.GetTempPath(), "zenmenia-data");
		public static RuntimePlatform Platform = ThisPlatform();
		public static SystemLanguage Language = ThisLanguage();
		public static bool QuitRequested;
		public static event Action<string> SceneLoaded;
		// What scene and prefab content that is not here holds, as the engine would deserialize it: called with a scene's name and
		// root as the scene loads, before its objects wake, and with a prefab's Resources path or bundle file when the game first loads it.
		public static Action<string, GameObject> ContentLoading;
		public static string CurrentScene { get; private set; }

		internal static double sTime;
		internal static int sFrame;
		internal static bool sInFrame, sInEof;
		internal static event Action Resetting;
		static readonly List<GameObject> sRoots = new List<GameObject>();
		static readonly Dictionary<string, Type[]> sScenes = new Dictionary<string, Type[]>();
		static readonly List<KeyValuePair<Object, double>> sDoomed = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> sMethods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal class Call { internal MonoBehaviour owner; internal string method; internal double due; }
		internal static readonly List<Call> sInvokes = new List<Call>();

		static RuntimePlatform ThisPlatform()
		{
			// The platform is always a player build for the host's OS, never an editor or a mobile
			// platform, unlike Unity in the editor, which reports an editor platform.
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
			return RuntimePlatform.LinuxPlayer;
		}

		static SystemLanguage ThisLanguage()
		{
			switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
			{
				case "zh": return SystemLanguage.Chinese;
				case "ja": return SystemLanguage.Japanese;
				case "ko": return SystemLanguage.Korean;
				case "ru": return SystemLanguage.Russian;
				// The invariant culture's two-letter name is "iv", so a machine with no set UI
				// culture counts as English here, unlike Unity, which reads the device's language
				// setting.
				case "en": case "iv": return SystemLanguage.English;
			}
			return SystemLanguage.Unknown;
		}

		internal static void AddRoot(GameObject g) { g.mInScene = true; if (!sRoots.Contains(g)) sRoots.Add(g); }
		internal static void RemoveRoot(GameObject g) { sRoots.Remove(g); }
		// Live root objects of the loaded scenes, in creation order.
		public static GameObject[] Roots() { return sRoots.FindAll(g => !g.mDestroyed).ToArray(); }

		public static void RegisterScene(string sceneName, params Type[] rootComponents) { sScenes[sceneName] = rootComponents ?? new Type[0]; }

		// An empty name is refused as the engine refuses it: an error is logged and the current scene stays.
		public static void LoadScene(string sceneName)
		{
			if (string.IsNullOrEmpty(sceneName)) { Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index -1"); return; }
			foreach (GameObject g in Roots()) if (!g.mKeep) DestroyNow(g);
			GameObject root = GameObject.Placeholder(sceneName, null, false);
			root.mActive = false;
			EngineHost.AddRoot(root);
			Type[] types;
			if (sScenes.TryGetValue(sceneName, out types)) foreach (Type t in types) root.AddComponent(t);
			Loading(sceneName, root);
			CurrentScene = sceneName;
			// The engine wakes a scene's objects in no set order: here the scene's objects wake before its root, the scene manager,
			// so that what the manager sends as it registers reaches the views of its scene.
			root.mActive = true;
			foreach (Transform ch in root.transform.mChildren.ToArray()) if (ch.mGo.mActive) GameObject.Activate(ch.mGo, true);
			foreach (Component c in root.mComps.ToArray()) if (!c.mDestroyed) Wake(c);
			if (SceneLoaded != null) SceneLoaded(sceneName);
		}

		internal static void Loading(string key, GameObject content) { if (ContentLoading != null && !Object.IsNull(content)) ContentLoading(key, content); }

		// Adds a component as the engine deserializes one: its fields are set before it wakes.
		public static Component AddComponent(GameObject go, Type type, Action<Component> setFields) { return go.AddComponent(type, setFields); }

		public static GameObject FindByPath(string path)
		{
			string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
			GameObject r = Array.Find(Roots(), g => g.mName == parts[0]);
			if (r == null || parts.Length == 1) return r;
			Transform t = r.transform.Find(parts[1]);
			return t == null ? null : t.gameObject;
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void RunSeconds(float s) { RunFrames(Math.Max(1, (int)Math.Ceiling(s / FrameStep - 1e-4))); }

		public static void Frame()
		{
			sInFrame = true;
			try
			{
				List<Component> live = Live();
				foreach (Component c in live)
					if (Runs(c) && !c.mStarted)
					{
						c.mStarted = true;
						object r = Send(c, "Start");
						if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
					}
				foreach (Component c in live) if (Runs(c) && c.mStarted) Send(c, "Update");
				RunCoroutines(false);
				foreach (Call i in sInvokes.ToArray())
					if (sInvokes.Contains(i) && sTime + 1e-6 >= i.due) { sInvokes.Remove(i); Send(i.owner, i.method); }
				foreach (Component c in live) if (Runs(c) && c.mStarted) Send(c, "LateUpdate");
				sInEof = true;
				RunCoroutines(true);
				foreach (var d in sDoomed.ToArray()) if (d.Value <= sTime + 1e-6) { sDoomed.Remove(d); DestroyNow(d.Key); }
			}
			finally { sInEof = false; sInFrame = false; }
			// The clock moves by the fixed FrameStep once per frame, whatever wall time has
			// passed, unlike Unity, where Time.time follows real elapsed time and deltaTime varies
			// from frame to frame.
			sTime += FrameStep;
			sFrame++;
		}

		static bool Runs(Component c)
		{
			return !c.mDestroyed && c.mGo.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).mEnabled);
		}

		static List<Component> Live()
		{
			List<Component> l = new List<Component>();
			foreach (GameObject g in Roots()) Gather(g, l);
			return l;
		}
		static void Gather(GameObject g, List<Component> l)
		{
			if (!g.mActive || g.mDestroyed) return;
			l.AddRange(g.mComps);
			foreach (Transform t in g.transform.mChildren) Gather(t.mGo, l);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in Coroutine.sAll.ToArray()) if (c.Ready(endOfFrame)) c.Step();
		}

		// Calls a message by name on a component, private ones too; an exception is logged and does not stop the loop.
		internal static object Send(Object c, string message, params object[] args)
		{
			if (Object.IsNull(c)) return null;
			MethodInfo m = Method(c.GetType(), message, args.Length);
			if (m == null) return null;
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return null;
		}

		static MethodInfo Method(Type type, string name, int argc)
		{
			Dictionary<string, MethodInfo> d;
			if (!sMethods.TryGetValue(type, out d)) sMethods[type] = d = new Dictionary<string, MethodInfo>();
			string key = name + "/" + argc;
			MethodInfo m;
			if (d.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == argc && !mi.ContainsGenericParameters) { m = mi; break; }
			return d[key] = m;
		}

		internal static void Wake(Component c)
		{
			if (!c.mAwoken) { c.mAwoken = true; Send(c, "Awake"); }
			if (!c.mEnabledCalled && !c.mDestroyed && c.mGo.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).mEnabled))
			{
				c.mEnabledCalled = true;
				Send(c, "OnEnable");
			}
		}

		internal static void Sleep(Component c)
		{
			if (c.mEnabledCalled) { c.mEnabledCalled = false; Send(c, "OnDisable"); }
			if (c is MonoBehaviour && !c.mGo.activeInHierarchy) ((MonoBehaviour)c).StopAllCoroutines();
		}

		internal static void QueueDestroy(Object o, double due) { sDoomed.Add(new KeyValuePair<Object, double>(o, due)); }

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (c is Transform) { Debug.LogError("Destroying the Transform component of '" + c.name + "' is not allowed; destroy the GameObject."); return; }
			if (g != null)
			{
				if (g.activeInHierarchy) GameObject.Activate(g, false);
				Kill(g);
				Transform p = g.transform.mParent;
				if (p != null) p.mChildren.Remove(g.transform);
				sRoots.Remove(g);
			}
			else if (c != null)
			{
				Sleep(c);
				if (c.mAwoken) Send(c, "OnDestroy");
				Forget(c);
				c.mGo.mComps.Remove(c);
			}
			else o.mDestroyed = true;
		}

		static void Kill(GameObject g)
		{
			foreach (Component c in g.mComps.ToArray()) if (c.mAwoken && !c.mDestroyed) Send(c, "OnDestroy");
			foreach (Transform t in g.transform.mChildren.ToArray()) Kill(t.mGo);
			foreach (Component c in g.mComps) Forget(c);
			g.mDestroyed = true;
		}

		static void Forget(Component c)
		{
			c.mDestroyed = true;
			MonoBehaviour m = c as MonoBehaviour;
			if ((object)m != null) { m.StopAllCoroutines(); m.CancelInvoke(); }
		}

		public static void SendApplicationQuit() { foreach (Component c in Live()) if (Runs(c)) Send(c, "OnApplicationQuit"); }

		public static void Reset()
		{
			foreach (GameObject g in Roots()) DestroyNow(g);
			sRoots.Clear(); sScenes.Clear(); sDoomed.Clear(); sInvokes.Clear(); Coroutine.sAll.Clear();
			SceneLoaded = null; ContentLoading = null; CurrentScene = null;
			sTime = 0; sFrame = 0; QuitRequested = false;
			Platform = ThisPlatform(); Language = ThisLanguage();
			Resources.Clear(); Input.Clear();
			if (Resetting != null) Resetting();
		}
	}
}
