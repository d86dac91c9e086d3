// Stand-in for the maker's shared framework application object, scene manager and asset manager (framework not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale
{
	// Made on first use, on an object that survives scene switches.
	public class GameApplication : MonoBehaviour
	{
		static GameApplication _instance;
		readonly AppSceneManager _sceneManager = new AppSceneManager();
		readonly AssetManager _assetManager = new AssetManager();

		public static GameApplication Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject("GameApplication");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<GameApplication>();
				}
				return _instance;
			}
		}

		public AppSceneManager SceneManager { get { return _sceneManager; } }
		public AssetManager AssetManager { get { return _assetManager; } }

		void OnDestroy()
		{
			if (_instance == this) _instance = null;
		}
	}

	// SwitchScene runs the exit sequences of every ISceneExit that is live, then every ISceneLoadAction, then loads the
	// scene through the engine on the next frame, as the engine defers a scene load; SceneLoaded is raised with the
	// scene's name once every ISceneEntry then live is done. The hooks are components on scene objects, found as the
	// engine finds objects of a type. A load the engine refuses leaves its scene, and SceneLoaded still comes.
	public class AppSceneManager
	{
		public event Action<string> SceneLoaded;

		public void SwitchScene(string sceneName)
		{
			GameApplication.Instance.StartCoroutine(Switch(sceneName));
		}

		IEnumerator Switch(string sceneName)
		{
			yield return RunAll(Live<TabTale.SceneManager.ISceneExit>().Select(e => e.ExitSequence));
			yield return RunAll(Live<TabTale.SceneManager.ISceneLoadAction>().Select(a => a.Action));
			yield return null;
			EngineHost.LoadScene(sceneName);
			List<TabTale.SceneManager.ISceneEntry> entries = Live<TabTale.SceneManager.ISceneEntry>();
			while (!entries.TrueForAll(e => e.Done)) yield return null;
			if (SceneLoaded != null) SceneLoaded(sceneName);
		}

		// Starts the coroutines together and waits until all have ended.
		static IEnumerator RunAll(IEnumerable<Func<IEnumerator>> bodies)
		{
			List<Coroutine> running = bodies.Select(b => GameApplication.Instance.StartCoroutine(b())).ToList();
			foreach (Coroutine c in running) yield return c;
		}

		static List<T> Live<T>()
		{
			List<T> found = new List<T>();
			foreach (GameObject root in EngineHost.Roots()) found.AddRange(root.GetComponentsInChildren<T>());
			return found;
		}
	}

	// Loads resources through the engine's Resources and keeps them cached by name.
	public class AssetManager
	{
		readonly Dictionary<string, UnityEngine.Object> _cache = new Dictionary<string, UnityEngine.Object>();

		UnityEngine.Object Load(string name)
		{
			UnityEngine.Object o;
			if (!_cache.TryGetValue(name, out o)) _cache[name] = o = Resources.Load(name, typeof(UnityEngine.Object));
			return o;
		}

		public void LoadResources(IEnumerable<string> names, Action<DefaultingDictionary<string, UnityEngine.Object>> done)
		{
			DefaultingDictionary<string, UnityEngine.Object> loaded = new DefaultingDictionary<string, UnityEngine.Object>(null);
			foreach (string n in names) loaded[n] = Load(n);
			done(loaded);
		}

		// A coroutine body that caches the resources, one per frame.
		public Func<IEnumerator> GetResourceCacher(IEnumerable<string> names)
		{
			List<string> list = names.ToList();
			return () => CacheResources(list);
		}

		IEnumerator CacheResources(List<string> names)
		{
			foreach (string n in names)
			{
				Load(n);
				yield return null;
			}
		}

		// Asset bundles are not on this machine (the engine stand-in gives placeholders for their content),
		// so caching a bundle is only its frame.
		public Func<IEnumerator> GetBundleCacher(IEnumerable<string> names)
		{
			List<string> list = names.ToList();
			return () => list.Select(n => (object)null).GetEnumerator();
		}
	}
}

namespace TabTale.SceneManager
{
	public interface ISceneEntry
	{
		bool Done { get; }
	}

	public interface ISceneExit
	{
		Func<IEnumerator> ExitSequence { get; }
	}

	public interface ISceneLoadAction
	{
		Func<IEnumerator> Action { get; }
		float Progress { get; }
		string Name { get; }
	}

	public interface IResourceLibrary
	{
		TResource GetResource<TResource>(string name) where TResource : UnityEngine.Object;
		TResource GetResource<TResource>(string name, bool isCascading) where TResource : UnityEngine.Object;
	}
}
