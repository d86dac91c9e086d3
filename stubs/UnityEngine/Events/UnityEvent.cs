// Stand-in for Unity's UnityEvent and UnityAction (engine not on this machine).
using System.Collections.Generic;
namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		// A handler wired in the inspector: kept with the event, so a copy made by Instantiate calls its own copy of the target.
		class PersistentCall { public Object target; public string method; }

		List<UnityAction> calls = new List<UnityAction>();
		List<PersistentCall> persistent = new List<PersistentCall>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		// The inspector's part: wires target's method by name.
		public void AddPersistentListener(Object target, string method) { persistent.Add(new PersistentCall { target = target, method = method }); }
		public void Invoke()
		{
			foreach (PersistentCall p in persistent.ToArray()) EngineHost.Send(p.target, p.method);
			foreach (UnityAction a in calls.ToArray()) a();
		}
	}
}
