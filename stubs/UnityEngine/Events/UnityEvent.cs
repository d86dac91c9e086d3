// Stand-in for Unity's UnityEvent (engine not on this machine).
using System.Collections.Generic;
namespace UnityEngine.Events
{
	public class UnityEvent
	{
		// A handler wired in the inspector: kept with the event, so a copy made by Instantiate calls its own copy of the target.
		class PersistentCall { public Object target; public string method; }

		List<PersistentCall> persistent = new List<PersistentCall>();
		// The inspector's part: wires target's method by name.
		public void AddPersistentListener(Object target, string method) { persistent.Add(new PersistentCall { target = target, method = method }); }
		public void Invoke()
		{
			foreach (PersistentCall p in persistent.ToArray()) EngineHost.Send(p.target, p.method);
		}
	}
}
