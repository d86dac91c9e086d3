/*
 * A scene-load action whose coroutine caches every string listed in bundleLists and resourceLists
 * through the application's asset manager. Both cachers run as one concatenated invocation, and
 * Progress reports only the start and end of that run.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace TabTale.SceneManager
{
    public class ResourcesLoader : MonoBehaviour, ISceneLoadAction
    {
        public StringListAsset[] resourceLists;
		public StringListAsset[] bundleLists;
        /// <summary>
        /// Only ever 0 or 1, since Load sets nothing in between.
        /// </summary>
        float _progress;

		public Func<IEnumerator> Action
        {
            get
            {
                return Load;
            }
        }

        public float Progress
        {
            get { return _progress; }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        IEnumerator Load()
        {
            _progress = 0;

			// SelectMany flattens all lists into one sequence, e.g. lists [a, b] and [c] give a,
			// b, c.
			var resourceLoader = GameApplication.Instance.AssetManager.GetResourceCacher(resourceLists.SelectMany ( r=> r.strings));
			var bundleLoader = GameApplication.Instance.AssetManager.GetBundleCacher(bundleLists.SelectMany ( r=> r.strings));

			// Bundles are cached before resources; progress is complete once both are cached.
			yield return bundleLoader.Concat (resourceLoader).Invoke();
            // Reached only after the combined cacher invocation has finished.
            _progress = 1;
        }
    }
}
