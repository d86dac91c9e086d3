// Stand-in for Unity's UI components: Button (with its onClick event), CanvasScaler, GridLayoutGroup, ScrollRect (engine not on this machine).
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
	// A click fires onClick, which the prefab's inspector wires to its handlers.
	public class Button : MonoBehaviour, IPointerClickHandler
	{
		public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
		public void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
	}

	public class CanvasScaler : MonoBehaviour
	{
	}

	public class GridLayoutGroup : MonoBehaviour
	{
		public Vector2 cellSize = new Vector2(100f, 100f);
		public Vector2 spacing;
		public int constraintCount = 2;
	}

	// Drags that reach it move the content along its enabled axes.
	public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public RectTransform content;
		public bool horizontal = true, vertical = true;
		public void OnBeginDrag(PointerEventData eventData) { }
		public void OnDrag(PointerEventData eventData)
		{
			if (content == null) return;
			Vector3 p = content.localPosition;
			if (horizontal) p.x += eventData.delta.x;
			if (vertical) p.y += eventData.delta.y;
			content.localPosition = p;
		}
		public void OnEndDrag(PointerEventData eventData) { }
	}
}
