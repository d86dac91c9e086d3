/*
 * Wraps a value with a reference counter that starts at zero; Unreference stops at zero, so the
 * count never goes negative, and hasReferences is true while the count is above zero.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
	public class TallenorRCObject<T>
	{
		public TallenorRCObject(T pObj)
		{
			mObjEnerty = pObj;
			mRefCount = 0;
		}

		public T					ObjectEnerty		{ get { return mObjEnerty; } }

		public bool					hasReferences		{ get { return mRefCount > 0; } }
		public int					ReferenceCount		{ get { return mRefCount; } }

		public void					Reference()
		{
			mRefCount ++;
		}

		public void					Unreference()
		{
			if (mRefCount > 0) mRefCount --;
		}

		private T					mObjEnerty;
		private int					mRefCount;
	}
}
