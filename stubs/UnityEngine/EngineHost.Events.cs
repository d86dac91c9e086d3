// Stand-in for Unity's input module: the host's taps, drags and pinches delivered to the UI event handlers and to Input's fingers (engine not on this machine).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
namespace UnityEngine
{
	public static partial class EngineHost
	{
		// Press and release on go at its screen position (a scene object's at its collider's middle), as a touch that does not move.
		public static void Tap(GameObject go)
		{
			if (!Hit(go)) return;
			Collider[] col = go.GetComponents<Collider>();
			Vector3 p = col.Length > 0 ? col[0].Centre : go.transform.position;
			Camera cam = Camera.main;
			if (cam != null) p = cam.WorldToScreenPoint(p);
			Release(Press(go, new Vector2(p.x, p.y)), go);
		}

		// A touch at a screen point with no object under it.
		public static void Tap(Vector2 point) { Release(Press(null, point), null); }

		// Press on go (or, with none, on the screen) at from, move to to in steps (one frame each), release over go.
		public static void Drag(GameObject go, Vector2 from, Vector2 to, int steps)
		{
			if (go != null && !Hit(go)) return;
			PointerEventData e = Press(go, from);
			if (steps < 1) steps = 1;
			Frame();
			for (int i = 1; i <= steps; i++)
			{
				Vector2 p = from + (to - from) * ((float)i / steps);
				e.delta = p - e.position;
				e.position = p;
				Input.SetPointer(p, true);
				if (e.pointerDrag != null)
				{
					float thr = EventSystem.current.pixelDragThreshold;
					if (!e.dragging && (p - e.pressPosition).sqrMagnitude >= thr * thr)
					{
						Run<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
						e.dragging = true;
					}
					if (e.dragging)
					{
						// A drag cancels the press of another object.
						if (e.pointerPress != e.pointerDrag)
						{
							Run<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
							e.eligibleForClick = false;
							e.pointerPress = null;
						}
						Run<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
					}
				}
				Frame();
			}
			e.delta = Vector2.zero;
			Release(e, go);
		}

		// The object under the host's finger at its last press.
		internal static GameObject sPointed;

		static PointerEventData Press(GameObject go, Vector2 pos)
		{
			PointerEventData e = new PointerEventData(EventSystem.current);
			e.position = e.pressPosition = pos;
			e.eligibleForClick = true;
			e.pointerEnter = go;
			Input.SetPointer(pos, true);
			sPointed = go;
			EventSystem.hover = go == null ? Cover(null) : go.GetComponents<Renderer>().Length == 0 && go.GetComponents<Collider>().Length == 0 ? go : null;
			foreach (GameObject g in Chain(go)) Run<IPointerEnterHandler>(g, h => h.OnPointerEnter(e));
			GameObject pressed = Hierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(e));
			e.pointerPress = pressed != null ? pressed : Handler<IPointerClickHandler>(go);
			e.pointerDrag = Handler<IDragHandler>(go);
			return e;
		}

		// Up to the pressed object; click if the release is over its click handler, else drop after a drag.
		static void Release(PointerEventData e, GameObject go)
		{
			GameObject over = Hit(go) ? go : null;
			Input.SetPointer(e.position, false);
			Run<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
			GameObject click = Handler<IPointerClickHandler>(over);
			if (e.pointerPress != null && e.pointerPress == click && e.eligibleForClick) Run<IPointerClickHandler>(click, h => h.OnPointerClick(e));
			else if (e.pointerDrag != null && e.dragging) Hierarchy<IDropHandler>(over, h => h.OnDrop(e));
			e.eligibleForClick = false;
			e.pointerPress = null;
			if (e.pointerDrag != null && e.dragging) Run<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
			e.dragging = false;
			e.pointerDrag = null;
			foreach (GameObject g in Chain(e.pointerEnter)) Run<IPointerExitHandler>(g, h => h.OnPointerExit(e));
			e.pointerEnter = null;
		}

		// Two fingers on the screen: their middle moves from one point to another and their gap from one width to another, in
		// steps (one frame each), then both lift.
		public static void Pinch(Vector2 from, Vector2 to, float fromGap, float toGap, int steps)
		{
			EventSystem.hover = Cover(null);
			for (int i = 0; i <= steps; i++)
			{
				float f = (float)i / Math.Max(steps, 1);
				Vector2 c = from + (to - from) * f, h = new Vector2((fromGap + (toGap - fromGap) * f) / 2f, 0f);
				Input.SetFinger(0, c - h, true);
				Input.SetFinger(1, c + h, true);
				Frame();
			}
			Input.SetFinger(0, Input.sFinger[0], false);
			Input.SetFinger(1, Input.sFinger[1], false);
		}

		// go and its parents up to the root.
		static List<GameObject> Chain(GameObject go)
		{
			List<GameObject> l = new List<GameObject>();
			if (go != null)
				for (Transform t = go.transform; t != null; t = t.parent) l.Add(t.gameObject);
			return l;
		}

		// Active object of some size whose canvas groups let pointer events through, and that no full-screen image above covers.
		static bool Hit(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return false;
			foreach (GameObject g in Chain(go))
			{
				if (g.transform.localScale.x == 0f || g.transform.localScale.y == 0f) return false;
				foreach (Component c in g.GetComponents<Component>())
				{
					CanvasGroup cg = c as CanvasGroup;
					if (cg != null && cg.enabled && !cg.blocksRaycasts) return false;
				}
			}
			return Cover(go) == null;
		}

		// The engine gives the pointer to the graphic on top: an enabled image drawn after go (later in the hierarchy, roots in
		// load order; with no go, anywhere), not under it, and stretched over its whole root (a root stands for a screen-sized
		// canvas) takes it. The image's object, or null.
		static GameObject Cover(GameObject go)
		{
			List<Component> live = Live();
			for (int i = go == null ? 0 : live.IndexOf(go.transform) + 1; i < live.Count; i++)
			{
				UI.Image image = live[i] as UI.Image;
				if (image != null && image.isActiveAndEnabled && !Chain(image.gameObject).Contains(go) && Stretched(image.transform)) return image.gameObject;
			}
			return null;
		}

		// Under a root, and stretched over its parent (anchors at its corners) at each level up to it.
		static bool Stretched(Transform t)
		{
			if (t.parent == null) return false;
			for (; t.parent != null; t = t.parent)
			{
				RectTransform r = t as RectTransform;
				if (r == null || r.anchorMin != Vector2.zero || r.anchorMax != new Vector2(1f, 1f)) return false;
			}
			return true;
		}

		// The handlers of type T on go that may receive events: active object, enabled components.
		static List<T> Handlers<T>(GameObject go) where T : class
		{
			List<T> l = new List<T>();
			if (go == null || !go.activeInHierarchy) return l;
			foreach (Component c in go.GetComponents<Component>())
			{
				T h = c as T;
				Behaviour b = c as Behaviour;
				if (h != null && (b == null || b.isActiveAndEnabled)) l.Add(h);
			}
			return l;
		}

		static bool Run<T>(GameObject go, Action<T> f) where T : class
		{
			List<T> l = Handlers<T>(go);
			foreach (T h in l) f(h);
			return l.Count > 0;
		}

		// The nearest object from go up its parents that handles T.
		static GameObject Handler<T>(GameObject go) where T : class
		{
			foreach (GameObject g in Chain(go))
				if (Handlers<T>(g).Count > 0) return g;
			return null;
		}

		static GameObject Hierarchy<T>(GameObject go, Action<T> f) where T : class
		{
			GameObject g = Handler<T>(go);
			if (g != null) Run<T>(g, f);
			return g;
		}
	}
}
