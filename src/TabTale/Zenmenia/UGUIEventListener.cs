using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// <para>An implementation of <see cref="UnityEngine.EventSystems.EventTrigger"/>.</para>
	/// <para>It will respond to all event triggers while the "active" callback corresponding to the less overhead for GC optimization.</para>
	/// </summary>
	public class UGUIEventListener : MonoBehaviour
		, IPointerDownHandler
		, IPointerUpHandler
		, IPointerClickHandler
		, IBeginDragHandler
		, IDragHandler
		, IEndDragHandler
		, IPointerEnterHandler
		, IPointerExitHandler
		, ISelectHandler
		, IUpdateSelectedHandler
		, IDeselectHandler
		, IDropHandler
		, IScrollHandler
		, IMoveHandler
	{
		/// <summary> Called on every Update while this EventSystem is the current one.</summary>
		public VoidBaseEventDelegate onUpdateSelect;

		/// <summary> Called when the object is selected.</summary>
		public VoidBaseEventDelegate onSelect;

		/// <summary> Called when the selection state of the object changes.</summary>
		public VoidBaseEventDelegate onDeSelect;

		/// <summary> Called on object was scroll.</summary>
		public VoidDelegate onScroll;

		/// <summary> Called when the Drag event starts.</summary>
		public VoidDelegate onDragStart;

		/// <summary> Called during the drag event (If the mouse moves with dragging anything).</summary>
		public VoidDelegate onDrag;

		/// <summary> Called when the Drag ends.</summary>
		public VoidDelegate onDragEnd;

		/// <summary> Called on the drag object when dragging over a droppable object.</summary>
		public VoidDelegate onDrop;

		/// <summary> Called when mouse hovers over this object.</summary>
		public VoidDelegate onEnter;

		/// <summary> Called when mouse stops hovering over this object.</summary>
		public VoidDelegate onExit;

		/// <summary> Called when a move (axis) event occurs on this object.</summary>
		public VoidAxisEventDelegate onMove;

		/// <summary> Called when the mouse was pressed or the touch was activated (on this object's rect).</summary>
		public BoolDelegate onPress;
		
		/// <summary> Called when there was a mouse or touch click on this object's rect.</summary>
		public VoidDelegate onClick;

		/// <summary> Events passed through.</summary>
		public object parameter;

		public delegate void VoidDelegate(PointerEventData eventData);
		public delegate void VoidBaseEventDelegate(BaseEventData eventData);
		public delegate void VoidAxisEventDelegate(AxisEventData eventData);
		/// <summary>
		/// onPress gets both edges of a touch: true from OnPointerDown and false from OnPointerUp.
		/// </summary>
		public delegate void BoolDelegate(PointerEventData eventData, bool press);

		/// <summary>
		/// Every handler checks for null, so an unset callback is skipped. The callbacks are public
		/// fields: assigning with = replaces any earlier subscriber, while += adds one.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) 	{ if (onClick != null) onClick(eventData); }
		public void OnPointerDown(PointerEventData eventData) 	{ if (onPress != null) onPress(eventData, true); }
		public void OnPointerUp(PointerEventData eventData) 	{ if (onPress != null) onPress(eventData, false); }
		
		public void OnPointerEnter(PointerEventData eventData) 	{ if (onEnter != null) onEnter(eventData); }
		public void OnPointerExit(PointerEventData eventData)	{ if (onExit != null) onExit(eventData); }
		
		public void OnSelect(BaseEventData eventData) 			{ if (onSelect != null) onSelect(eventData); }
		public void OnUpdateSelected( BaseEventData eventData ) { if (onUpdateSelect != null) onUpdateSelect(eventData); }
		public void OnDeselect(BaseEventData eventData)			{ if (onDeSelect != null) onDeSelect(eventData); }
		
		/// <summary>
		/// Implementing the drag handlers makes this object take drags that start on it, even with
		/// no callback set, so a parent such as a ScrollRect will not receive them.
		/// </summary>
		public void OnBeginDrag(PointerEventData eventData) 	{ if (onDragStart != null) onDragStart(eventData); }
		public void OnDrag(PointerEventData eventData) 			{ if (onDrag != null) onDrag(eventData); }
		public void OnEndDrag(PointerEventData eventData) 		{ if (onDragEnd != null) onDragEnd(eventData); }

		/// <summary>
		/// Unity sends the drop to the object under the pointer when a drag is released.
		/// </summary>
		public void OnDrop(PointerEventData eventData) 			{ if (onDrop != null) onDrop(eventData); }
		public void OnScroll(PointerEventData eventData) 		{ if (onScroll != null) onScroll(eventData); }
		public void OnMove(AxisEventData eventData)				{ if (onMove != null) onMove(eventData); }

		/// <summary>
		/// <para>Gets or Adds a UGUIEventListener to the GameObject.</para>
		/// </summary>
		/// <returns>The listener attached to the GameObject.</returns>
		/// <param name="go">The GameObject will be received.</param>
		public static UGUIEventListener Get(GameObject go)
		{
			// An existing listener is reused, so repeated calls never stack components and
			// callbacks set by earlier callers stay until overwritten.
			UGUIEventListener listener = go.GetComponent<UGUIEventListener>();
			if (listener == null) listener = go.AddComponent<UGUIEventListener>();
			return listener;
		}
	}
}
