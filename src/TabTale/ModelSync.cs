/*
 * Declares Strange IoC signal types for model sync, carrying string collections, a disconnect
 * reason or no payload, plus a plain holder for local updates.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.injector.api;

namespace TabTale
{
	#region Signals

	public class RelationshipsScoresUpdateSignal : strange.extensions.signal.impl.Signal<HashSet<string>> {}

	/// <summary>
	/// The payload type is nested in ModelSyncService.
	/// </summary>
	public class ConnectionDisconnectedSignal : strange.extensions.signal.impl.Signal<ModelSyncService.FlowDisconnectReason> {}
	/// <summary>
	/// Payload is an ICollection&lt;string&gt;, so a listener can receive any collection type.
	/// </summary>
	public class SyncStatesSignal : strange.extensions.signal.impl.Signal<ICollection<string>> { }
	public class SyncConfigsSignal : strange.extensions.signal.impl.Signal<ICollection<string>> { }
	public class SyncSharedStateSignal : strange.extensions.signal.impl.Signal<ICollection<string>> { }
	
	public class ModelSyncStartSignal : strange.extensions.signal.impl.Signal {}
	public class ModelSyncCompletedSignal : strange.extensions.signal.impl.Signal {}
	
	
	/// <summary>
	/// Represent local updates
	/// </summary>
	public class SyncUpdates
	{
		public Dictionary<string, string> playerData;
		/// <summary>
		/// Each key maps to a list of strings.
		/// </summary>
		public Dictionary<string, List<string>> listStateData;
	}
}
#endregion
