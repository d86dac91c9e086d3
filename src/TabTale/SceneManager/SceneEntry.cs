/*
 * Base for scene entry components: subclasses set _done, and Done exposes it.
 */
using UnityEngine;
using TabTale;

namespace TabTale.SceneManager
{
    public class SceneEntry : MonoBehaviour, ISceneEntry
    {
        protected bool _done = false;
        protected bool _active;

        public bool Done 
        { 
            get 
            { 
                return _done; 
            } 
        }
    }
}
