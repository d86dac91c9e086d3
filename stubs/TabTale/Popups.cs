// Stand-in for the maker's shared framework pop-up (modal) manager and its store and rate-us pop-ups (framework not on this machine).
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale
{
	public enum IModalMaskType { Masked, NonMasked }

	// Which pop-up to open: a prefab path under Resources.
	public class AppModalHandle
	{
		public string path;
		public IModalMaskType maskType;

		public AppModalHandle(string path, IModalMaskType maskType = IModalMaskType.Masked)
		{
			this.path = path;
			this.maskType = maskType;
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

	// The framework's store and rate-us pop-ups: their Close button closes the pop-up and tells the game.
	public class ClosingPopupView<T> : GameView where T : Signal
	{
		[Inject]
		public T closeSignal { get; set; }

		public void Close()
		{
			GetComponent<AppModalView>().Close();
			closeSignal.Dispatch();
		}
	}

	public class StorePopupView : ClosingPopupView<StorePopupCloseSignal> { }

	public class RateUsPopupView : ClosingPopupView<RateUsCloseSignal> { }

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
			// A masked pop-up lies on a full-screen image, its first child, that catches the taps outside it.
			if (handle.maskType == IModalMaskType.Masked)
			{
				RectTransform mask = new GameObject("Mask").AddComponent<RectTransform>();
				mask.anchorMin = Vector2.zero;
				mask.anchorMax = new Vector2(1f, 1f);
				mask.SetParent(go.transform, false);
				mask.SetSiblingIndex(0);
				mask.gameObject.AddComponent<Image>();
			}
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
