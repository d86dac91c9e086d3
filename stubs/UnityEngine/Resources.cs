// Stand-in for Unity's Resources, AssetBundle, WWW and ScriptableObject (engine not on this machine): assets that are not here come back blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.mName = "";
			EngineHost.Send(o, "Awake");
			EngineHost.Send(o, "OnEnable");
			return o;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();
		internal static void Clear() { sCache.Clear(); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			string key = path + "|" + systemTypeInstance.FullName;
			Object o;
			if (!sCache.TryGetValue(key, out o) || Object.IsNull(o))
			{
				sCache[key] = o = Blank(systemTypeInstance, Path.GetFileName(path));
				EngineHost.Loading(path, o is Component ? ((Component)o).gameObject : o as GameObject);
			}
			return o;
		}

		// A blank asset of the asked type, as the project would have held it: prefabs are placeholder objects outside the scene.
		internal static Object Blank(Type t, string name)
		{
			Object o;
			if (t == typeof(Object) || t == typeof(GameObject)) o = GameObject.Placeholder(name, null, false);
			else if (typeof(Component).IsAssignableFrom(t))
			{
				return GameObject.Placeholder(name, null, false).GetComponent(t);
			}
			else if (t == typeof(Texture) || t == typeof(Texture2D)) o = new Texture2D(256, 256);
			else if (t == typeof(Sprite)) o = Sprite.Create(new Texture2D(256, 256), new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f));
			else if (t == typeof(Material)) o = new Material(Shader.Find("Standard")) { mainTexture = new Texture2D(256, 256) };
			else if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract) o = ScriptableObject.CreateInstance(t);
			else if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract) o = (Object)Activator.CreateInstance(t, true);
			else return null;
			o.name = name;
			return o;
		}

		public static void UnloadAsset(Object assetToUnload) { }
		public static void UnloadUnusedAssets() { }
	}

	public class AssetBundle : Object
	{
		Object mMain;
		readonly Dictionary<string, Object> mAssets = new Dictionary<string, Object>();

		// The bundle file's name hints what its main asset is: an image (an icon, or a tool's picture), a material, or else a prefab.
		internal AssetBundle(string file)
		{
			mName = Path.GetFileNameWithoutExtension(file);
			string n = Path.GetFileName(file).ToLowerInvariant();
			Type t = n.Contains("icon") || n.EndsWith("_tool.bdl") || n.EndsWith(".png") || n.EndsWith(".jpg") ? typeof(Texture2D) : n.Contains("mat") ? typeof(Material) : typeof(GameObject);
			mMain = Resources.Blank(t, mName);
			EngineHost.Loading(Path.GetFileName(file), mMain as GameObject);
		}

		public Object mainAsset { get { return mDestroyed ? null : mMain; } }

		public T[] LoadAllAssets<T>() where T : Object
		{
			Object o = mainAsset is T ? mainAsset : LoadAsset(mName, typeof(T));
			return o == null ? new T[0] : new T[] { (T)o };
		}
		internal Object LoadAsset(string name, Type type)
		{
			if (mDestroyed) return null;
			string key = name + "|" + type.FullName;
			Object o;
			if (!mAssets.TryGetValue(key, out o)) mAssets[key] = o = Resources.Blank(type, name);
			return o;
		}
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) { if (mMain != null) Destroy(mMain); foreach (Object o in mAssets.Values) Destroy(o); }
			mDestroyed = true;
		}
	}

	// Reads local files (file:// or a plain path) at once; http and https are fetched with System.Net.Http (the machine's
	// proxy settings apply) while frames run. A coroutine that yields the request waits until it is done.
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient sHttp = new HttpClient();
		Task mFetch;
		string mError;
		byte[] mBytes;

		public string error { get { return isDone ? mError : null; } private set { mError = value; } }
		public byte[] bytes { get { return isDone ? mBytes : null; } private set { mBytes = value; } }
		public AssetBundle assetBundle { get; private set; }
		public bool isDone { get { return mFetch == null || mFetch.IsCompleted; } }

		public WWW(string url)
		{
			if (url.StartsWith("http://") || url.StartsWith("https://")) { mFetch = Fetch(url); return; }
			string path = LocalPath(url);
			if (path == null) error = "Cannot connect to destination host: " + url;
			else if (!File.Exists(path)) error = "Couldn't open file " + path;
			else bytes = File.ReadAllBytes(path);
		}

		async Task Fetch(string url)
		{
			try
			{
				using (HttpResponseMessage r = await sHttp.GetAsync(url).ConfigureAwait(false))
				{
					if (r.IsSuccessStatusCode) mBytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					else mError = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception)
			{
				mError = "Cannot connect to destination host: " + url;
			}
		}

		// A frame of the engine lasts a while; a frame of the host waits for the request at most that long.
		internal bool WaitAFrame()
		{
			return isDone || mFetch.Wait(TimeSpan.FromSeconds(EngineHost.FrameStep));
		}

		WWW() { }

		static string LocalPath(string url)
		{
			if (url.StartsWith("file://")) return Uri.UnescapeDataString(url.Substring(7));
			return url.Contains("://") ? null : url;
		}

		// A bundle that is not here comes back blank; only remote URLs fail.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			WWW w = new WWW();
			string path = LocalPath(url);
			if (path == null) w.error = "Cannot connect to destination host (no network): " + url;
			else w.assetBundle = new AssetBundle(path);
			return w;
		}

		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(8, 8);
				if (bytes != null) t.LoadImage(bytes);
				return t;
			}
		}
		public void Dispose() { }
	}
}
