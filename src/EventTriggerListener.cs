using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer callbacks for a GameObject that hand over the object itself rather than the event data.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerDownHandler
{
	public delegate void VoidDelegate(GameObject go);

	/// <summary> Called when the pointer is pressed on this object. Assigning with = replaces any earlier callback.</summary>
	public VoidDelegate onDown;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (onDown != null) onDown(gameObject);
	}

	/// <summary>
	/// Gets the listener on the GameObject, adding one the first time.
	/// </summary>
	public static EventTriggerListener Get(GameObject go)
	{
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		if (listener == null) listener = go.AddComponent<EventTriggerListener>();
		return listener;
	}
}
