// Stand-in for Unity's Transform and RectTransform (engine not on this machine): local values kept, world values derived through the parents.
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		internal Vector3 mLocalPos, mLocalScale = Vector3.one;
		internal Quaternion mLocalRot = Quaternion.identity;

		internal void TakeOver(Transform o)
		{
			mParent = o.mParent; mLocalPos = o.mLocalPos; mLocalRot = o.mLocalRot; mLocalScale = o.mLocalScale;
			mChildren.AddRange(o.mChildren);
			foreach (Transform c in mChildren) c.mParent = this;
			if (mParent != null) mParent.mChildren[mParent.mChildren.IndexOf(o)] = this;
		}

		public Vector3 localPosition { get { return mLocalPos; } set { mLocalPos = value; } }
		public Quaternion localRotation { get { return mLocalRot; } set { mLocalRot = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Vector3 localEulerAngles { get { return mLocalRot.eulerAngles; } set { mLocalRot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPos : mParent.TransformPoint(mLocalPos); }
			set { mLocalPos = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRot : mParent.rotation * mLocalRot; }
			set { mLocalRot = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		/// <summary>
		/// This stub offers only a getter for eulerAngles, while Unity's Transform.eulerAngles can
		/// also be set to change the world rotation.
		/// </summary>
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		/// <summary>
		/// lossyScale is internal in this stub, while Unity exposes it as a public read-only
		/// property.
		/// </summary>
		internal Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = mLocalPos + mLocalRot * Vector3.Scale(mLocalScale, p);
			return mParent == null ? v : mParent.TransformPoint(v);
		}
		/// <summary>
		/// InverseTransformPoint is internal in this stub, unlike Unity, where it is public.
		/// </summary>
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(mLocalRot) * ((mParent == null ? p : mParent.InverseTransformPoint(p)) - mLocalPos);
			return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public void Rotate(Vector3 eulers) { mLocalRot = mLocalRot * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }

		public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
		public int childCount { get { return mChildren.Count; } }
		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == mParent || mGo == null) return;
			for (Transform a = p; a != null; a = a.mParent) if (a == this) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = mGo.activeInHierarchy, inScene = root.mGo.mInScene;
			if (mParent != null) mParent.mChildren.Remove(this);
			else EngineHost.RemoveRoot(mGo);
			mParent = p;
			if (p != null) p.mChildren.Add(this);
			else if (inScene) EngineHost.AddRoot(mGo);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				mLocalScale = new Vector3(ps.x == 0 ? ws.x : ws.x / ps.x, ps.y == 0 ? ws.y : ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
			}
			if (was != mGo.activeInHierarchy) GameObject.Activate(mGo, !was);
		}

		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place here, while Unity's SetSiblingIndex also reorders
			// root objects in the scene hierarchy.
			if (mParent == null) return;
			List<Transform> l = mParent.mChildren;
			l.Remove(this);
			l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
		}

		public Transform GetChild(int index)
		{
			while (mGo.mPlaceholder && index >= mChildren.Count) GameObject.Placeholder("Child" + mChildren.Count, this, false);
			return mChildren[index];
		}

		// Finds a direct child by name, or a descendant by path "a/b"; a placeholder makes the missing steps.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform f = null;
				foreach (Transform c in t.mChildren) if (c.mGo.mName == part && !c.mGo.mDestroyed) { f = c; break; }
				if (f == null && t.mGo.mPlaceholder) f = GameObject.Placeholder(part, t, false).transform;
				if (f == null) return null;
				t = f;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
	}

	public sealed class RectTransform : Transform
	{
		/// <summary>
		/// There is no public pivot property in this stub, unlike Unity's RectTransform.pivot, so
		/// the pivot stays at the centre.
		/// </summary>
		Vector2 mAnchorMin = new Vector2(0.5f, 0.5f), mAnchorMax = new Vector2(0.5f, 0.5f), mPivot = new Vector2(0.5f, 0.5f), mSize = new Vector2(100, 100);

		internal void CopyRect(RectTransform o) { mAnchorMin = o.mAnchorMin; mAnchorMax = o.mAnchorMax; mPivot = o.mPivot; mSize = o.mSize; }

		public Vector2 anchorMin { get { return mAnchorMin; } set { Vector2 a = anchoredPosition; mAnchorMin = value; anchoredPosition = a; } }
		public Vector2 anchorMax { get { return mAnchorMax; } set { Vector2 a = anchoredPosition; mAnchorMax = value; anchoredPosition = a; } }
		public Vector2 sizeDelta { get { return mSize; } set { mSize = value; } }

		Rect ParentRect
		{
			get
			{
				RectTransform p = mParent as RectTransform;
				return p != null ? p.rect : new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
			}
		}

		// Local position of the anchor reference point (anchors lerped by the pivot) inside the parent's rect.
		Vector2 AnchorRef
		{
			get
			{
				Rect r = ParentRect;
				float ax = mAnchorMin.x + (mAnchorMax.x - mAnchorMin.x) * mPivot.x, ay = mAnchorMin.y + (mAnchorMax.y - mAnchorMin.y) * mPivot.y;
				return new Vector2(r.x + ax * r.width, r.y + ay * r.height);
			}
		}

		public Vector2 anchoredPosition
		{
			get { Vector2 a = AnchorRef; return new Vector2(mLocalPos.x - a.x, mLocalPos.y - a.y); }
			set { Vector2 a = AnchorRef; mLocalPos = new Vector3(value.x + a.x, value.y + a.y, mLocalPos.z); }
		}

		public Rect rect
		{
			get
			{
				Rect p = ParentRect;
				float w = mSize.x + (mAnchorMax.x - mAnchorMin.x) * p.width, h = mSize.y + (mAnchorMax.y - mAnchorMin.y) * p.height;
				return new Rect(-mPivot.x * w, -mPivot.y * h, w, h);
			}
		}

		public Vector2 offsetMin
		{
			get { Vector2 a = anchoredPosition; return new Vector2(a.x - mSize.x * mPivot.x, a.y - mSize.y * mPivot.y); }
			set
			{
				Vector2 d = value - offsetMin, a = anchoredPosition;
				mSize = mSize - d;
				anchoredPosition = new Vector2(a.x + d.x * (1 - mPivot.x), a.y + d.y * (1 - mPivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get { Vector2 a = anchoredPosition; return new Vector2(a.x + mSize.x * (1 - mPivot.x), a.y + mSize.y * (1 - mPivot.y)); }
			set
			{
				Vector2 d = value - offsetMax, a = anchoredPosition;
				mSize = mSize + d;
				anchoredPosition = new Vector2(a.x + d.x * mPivot.x, a.y + d.y * mPivot.y);
			}
		}
	}
}
