// Stand-in for the maker's shared framework pop-up (modal) manager (framework not on this machine).
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
	public enum IModalMaskType { Masked, NonMasked }

	// Which pop-up to open: a prefab path under Resources.
	public class AppModalHandle
	{
		public string path;

		public AppModalHandle(string path, IModalMaskType maskType = IModalMaskType.Masked)
		{
			this.path = path;
		}
	}

	public interface IModalityManager
	{
		void Add(AppModalHandle handle, bool overlay);
	}

	// The component on an open pop-up; Close removes the pop-up (at the end of the frame, as Destroy does).
	public class AppModalView : MonoBehaviour
	{
		internal ModalityManager manager;

		public void Close()
		{
			Destroy(gameObject);
		}

		void OnDestroy()
		{
			if (manager != null) manager.Closed(this);
		}
	}

	// Opens pop-ups from their prefabs. With overlay a pop-up opens on top of any open one; otherwise it waits
	// until the open ones have closed.
	public class ModalityManager : IModalityManager
	{
		readonly List<AppModalView> _open = new List<AppModalView>();
		readonly Queue<AppModalHandle> _waiting = new Queue<AppModalHandle>();

		public void Add(AppModalHandle handle, bool overlay)
		{
			if (overlay || _open.Count == 0) Open(handle);
			else _waiting.Enqueue(handle);
		}

		// The top open pop-up, or null.
		public AppModalView Current
		{
			get { return _open.Count == 0 ? null : _open[_open.Count - 1]; }
		}

		void Open(AppModalHandle handle)
		{
			GameObject prefab = Resources.Load(handle.path, typeof(GameObject)) as GameObject;
			GameObject go = Object.Instantiate(prefab);
			AppModalView view = go.GetComponent<AppModalView>();
			if (view == null) view = go.AddComponent<AppModalView>();
			view.manager = this;
			_open.Add(view);
		}

		internal void Closed(AppModalView view)
		{
			_open.Remove(view);
			if (_open.Count == 0 && _waiting.Count > 0) Open(_waiting.Dequeue());
		}
	}
}
