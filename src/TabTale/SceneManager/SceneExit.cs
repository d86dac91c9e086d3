/*
 * The exit sequence coroutine marks the exit active, runs the OnActivate hook, then yields each
 * frame until _done is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.SceneManager
{
    public class SceneExit : MonoBehaviour, ISceneExit
    {
        protected bool _active;
        protected bool _done;

        public Func<IEnumerator> ExitSequence
        {
            get
            {
                return _ExitSequence;
            }
        }

        protected virtual IEnumerator _ExitSequence()
        {
            _active = true;
            OnActivate();
            // Nothing here sets _done, so a subclass must, or the sequence never finishes.
            while (!_done)
            {
                yield return null;
            }
        }

        protected virtual void OnActivate() { }
    }
}
