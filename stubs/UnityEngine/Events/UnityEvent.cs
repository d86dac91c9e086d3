// Stand-in for Unity's UnityEvent and UnityAction (engine not on this machine).
using System.Collections.Generic;
namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke()
		{
			foreach (UnityAction a in calls.ToArray()) a();
		}
	}
}
