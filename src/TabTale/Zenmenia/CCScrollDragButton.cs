using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Button in a scrolling list that can also be dragged out of it. The first move of a drag past
	/// m_MoveThreshold decides its type: along m_DefaultDragType the button itself follows the
	/// finger (OnStartDarg starts it, IMoveBack returns it to its place at the end); the other way
	/// the drag goes to the parent ScrollRect, so the list scrolls.
	/// </summary>
	public class CCScrollDragButton : CCButton, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MoveType { None, Horizontal, Vertical }

		public MoveType m_DefaultDragType = MoveType.Horizontal;
		public float m_MoveThreshold = 10f;
		public float m_MoveBackTime = 0.2f;

		public MoveType CurMoveType { get; private set; }

		private Vector2 mDragStartPos;
		private Vector3 mRecordPos;
		private ScrollRect mScrollRect;

		public void OnBeginDrag(PointerEventData eventData)
		{
			CurMoveType = MoveType.None;
			mDragStartPos = eventData.position;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (CurMoveType == MoveType.None)
			{
				Vector2 tMove = eventData.position - mDragStartPos;
				if (tMove.magnitude < m_MoveThreshold)
					return;
				CurMoveType = Mathf.Abs(tMove.x) >= Mathf.Abs(tMove.y) ? MoveType.Horizontal : MoveType.Vertical;
				if (CurMoveType == m_DefaultDragType)
				{
					OnStartDarg(eventData);
				}
				else
				{
					mScrollRect = GetComponentInParent<ScrollRect>();
					if (mScrollRect != null)
						mScrollRect.OnBeginDrag(eventData);
				}
			}

			if (CurMoveType == m_DefaultDragType)
			{
				Vector3 tPos = GameMainController.UICamera.ScreenToWorldPoint(eventData.position);
				tPos.z = transform.position.z;
				transform.position = tPos;
			}
			else if (mScrollRect != null)
			{
				mScrollRect.OnDrag(eventData);
			}
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (CurMoveType == MoveType.None)
				return;
			// An end called before the finger lifts ends this drag: no more drag events reach the button until the next press.
			eventData.pointerDrag = null;
			if (CurMoveType == m_DefaultDragType)
			{
				StartCoroutine(IMoveBack());
			}
			else if (mScrollRect != null)
			{
				mScrollRect.OnEndDrag(eventData);
			}
			mScrollRect = null;
			CurMoveType = MoveType.None;
		}

		/// <summary>
		/// Runs when a drag turns out to be along m_DefaultDragType, before the button first moves.
		/// </summary>
		public virtual void OnStartDarg(PointerEventData eventData)
		{
			mRecordPos = transform.localPosition;
		}

		protected IEnumerator IMoveBack()
		{
			Vector3 tFrom = transform.localPosition;
			float tTime = 0f;
			while (tTime < m_MoveBackTime)
			{
				tTime += Time.deltaTime;
				transform.localPosition = Vector3.Lerp(tFrom, mRecordPos, tTime / m_MoveBackTime);
				yield return null;
			}
			transform.localPosition = mRecordPos;
		}
	}
}
