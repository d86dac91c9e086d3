using UnityEngine;
using TabTale;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Base button: grows to m_PressScale while pressed and routes press and click to the virtual
	/// OnButtonPress and OnButtonClick for subclasses.
	/// </summary>
	public class CCButton : GameView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		public bool m_UseScale = true;
		public Vector3 m_PressScale = Vector3.one * 1.1f;

		private Vector3 mRecordScale = Vector3.one;

		protected override void OnRegister()
		{
			base.OnRegister();
			mRecordScale = transform.localScale;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			OnButtonPress(true);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			OnButtonPress(false);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			OnButtonClick();
		}

		protected virtual void OnButtonPress(bool press)
		{
			if (!m_UseScale)
				return;
			transform.localScale = press ? m_PressScale : mRecordScale;
		}

		protected virtual void OnButtonClick()
		{
		}
	}
}
