/*
 * Base button view that routes EventSystem pointer and drag callbacks into three virtual hooks,
 * ProcessButtonClick, ProcessButtonPress and ProcessButtonDrag, for subclasses to override. Only
 * the press hook does anything by default: when useScaleChange is set, it scales the transform up
 * on pointer down and sets the release scale on pointer up.
 */
using UnityEngine;
using TabTale;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	public class GameUIButtonView : GameView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public bool useScaleChange = true;
		/// <summary>
		/// With the defaults, a press grows the button by 10% and release sets Vector3.one rather
		/// than whatever scale the button had before.
		/// </summary>
		public Vector3 onPressScale = Vector3.one * 1.1f;
		public Vector3 onReleaseScale = Vector3.one;
		/// <summary>
		/// Passed to ProcessButtonDrag to say which of the three drag callbacks fired.
		/// </summary>
		protected enum ButtonDragState { DragStart, Drag, DragEnd };

		#region implemented abstract members of GameView

		public GameUIButtonView ()
		{
		}


		protected override void OnRegister ()
		{
			base.OnRegister ();
		}
		#endregion


		#region IPointerClickHandler implementation

		public void OnPointerClick (PointerEventData eventData)
		{
			ProcessButtonClick ( eventData );
		}

		#endregion


		#region IPointerDownHandler implementation

		public void OnPointerDown (PointerEventData eventData)
		{
			ProcessButtonPress ( eventData, true );
		}

		#endregion


		#region IPointerUpHandler implementation

		public void OnPointerUp (PointerEventData eventData)
		{
			ProcessButtonPress ( eventData, false );
		}

		#endregion


		#region IDragHandler Members

		public void OnBeginDrag(PointerEventData eventData)
		{
			ProcessButtonDrag( eventData, ButtonDragState.DragStart );
		}

		public void OnDrag(PointerEventData eventData)
		{
			ProcessButtonDrag( eventData, ButtonDragState.Drag );
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			ProcessButtonDrag( eventData, ButtonDragState.DragEnd );
		}
		#endregion


		protected virtual void ProcessButtonClick( PointerEventData eventData )
		{
		}


		/// <summary>
		/// pressDown is true from OnPointerDown and false from OnPointerUp. An override that skips
		/// this base call loses the scale effect.
		/// </summary>
		protected virtual void ProcessButtonPress( PointerEventData eventData, bool pressDown )
		{
			if( !useScaleChange ) return;
			transform.localScale = pressDown ? onPressScale : onReleaseScale;
		}


		protected virtual void ProcessButtonDrag( PointerEventData eventData, ButtonDragState pDragState )
		{
			
		}
		
	}
}
