// Stand-in for Unity's EventSystem and event data classes (engine not on this machine).
using System.Collections.Generic;
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static List<EventSystem> all = new List<EventSystem>();
		// The UI object under the host's pointer: the last one pressed, as a mouse stays over it after release; after a press of a
		// screen point, the full-screen image over it; else null (the scene, or an object with a renderer or collider, which the UI
		// raycasters do not see).
		internal static GameObject hover;
		public int pixelDragThreshold = 10;
		static EventSystem() { EngineHost.Resetting += () => hover = null; }

		// The last enabled one; a scene without one gets one, as every UI scene holds it.
		public static EventSystem current
		{
			get
			{
				all.RemoveAll(e => e == null);
				if (all.Count == 0)
				{
					EventSystem es = new GameObject("EventSystem").AddComponent<EventSystem>();
					if (!all.Contains(es)) all.Add(es);
				}
				return all[all.Count - 1];
			}
		}

		void OnEnable() { all.Remove(this); all.Add(this); }
		void OnDisable() { all.Remove(this); }

		public bool IsPointerOverGameObject() { return hover != null; }
		public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position, delta, pressPosition;
		public GameObject pointerEnter, pointerPress, pointerDrag;
		public bool dragging, eligibleForClick;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}
}
