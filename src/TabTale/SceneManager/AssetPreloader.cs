/*
 * Preloads a fixed list of named assets when the scene starts and serves them by name afterwards.
 * Start launches Load, which asks the application's asset manager for resourceNames and polls each
 * frame until the callback supplies a dictionary. Load then sets the inherited _done flag and
 * swaps that dictionary in, and GetResource reads from it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TabTale.SceneManager
{
    public class AssetPreloader : SceneEntry, IResourceLibrary
    {
        public string[] resourceNames;

        /// <summary>
        /// Placeholder dictionary for lookups made before loading finishes.
        /// </summary>
        DefaultingDictionary<string, UnityEngine.Object> _resources = new DefaultingDictionary<string, UnityEngine.Object>(null);

        public TResource GetResource<TResource>(string name) where TResource : UnityEngine.Object
        {
            return GetResource<TResource>(name, false);
        }

        public TResource GetResource<TResource>(string name, bool isCascading) where TResource : UnityEngine.Object
        {
            // isCascading is ignored; the as cast gives null when the stored object is not a
            // TResource.
            return _resources[name] as TResource;
        }

        IEnumerator Load()
        {
            DefaultingDictionary<string, UnityEngine.Object> resources = null;
            GameApplication.Instance.AssetManager.LoadResources(resourceNames, r => resources = r);
            // Polls once per frame; if the callback never assigns a non-null dictionary, Done
            // stays false.
            while (resources == null) { yield return null; }
            _done = true;
            _resources = resources;
        }

        void Start()
        {
            StartCoroutine(Load());
        }
    }
}
