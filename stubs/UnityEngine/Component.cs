// Stand-in for Unity's Component (engine not on this machine).
using System;
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGo;
		internal bool mAwoken, mStarted, mEnabledCalled;
		public GameObject gameObject { get { return mGo; } }
		public Transform transform { get { return mGo == null ? null : mGo.transform; } }
		public string tag { get { return mGo.tag; } set { mGo.tag = value; } }
		public Component GetComponent(Type type) { return mGo.GetComponent(type); }
		public T GetComponent<T>() { return mGo.GetComponent<T>(); }
		public T[] GetComponents<T>() { return mGo.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGo.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return mGo.GetComponentsInChildren<T>(false); }
		public T GetComponentInParent<T>() { return mGo.GetComponentInParent<T>(); }
	}
}
