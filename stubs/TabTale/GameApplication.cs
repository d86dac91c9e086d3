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

		void Update()
		{
			_sceneManager.Tick();
		}

		void OnDestroy()
		{
			if (_instance == this) _instance = null;
		}
	}

	// SwitchScene loads the scene through the engine on the next frame, as the engine defers a scene load;
	// SceneLoaded is raised with the scene's name once the engine reports it loaded.
	public class AppSceneManager
	{
		string _pending;

		public event Action<string> SceneLoaded;

		public void SwitchScene(string sceneName)
		{
			_pending = sceneName;
		}

		internal void Tick()
		{
			if (_pending == null) return;
			string name = _pending;
			_pending = null;
			EngineHost.SceneLoaded -= OnEngineSceneLoaded;
			EngineHost.SceneLoaded += OnEngineSceneLoaded;
			EngineHost.LoadScene(name);
		}

		void OnEngineSceneLoaded(string sceneName)
		{
			EngineHost.SceneLoaded -= OnEngineSceneLoaded;
			if (SceneLoaded != null) SceneLoaded(sceneName);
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
