/*
 * Shows the rate-us prefab as a modal unless the service reports NeverShow. In that case it
 * dispatches RateUsCloseSignal at once, so listeners waiting for the close still get it.
 */
using UnityEngine;

namespace TabTale.Zenmenia 
{
	public class GameShowRateUsCommand: strange.extensions.command.impl.Command 
	{
		private string mTargetPrefabName = "UIPrefabs/RateUsPrefab";

		[Inject]
		public IModalityManager modalityManager { get; set; }

		[Inject]
		public IRateUsService rateUsService { get; set; }

		[Inject]
		public RateUsCloseSignal rateUsClosesignal { get; set; }
		
		
		public override void Execute ()
		{
			// The cast requires the bound IRateUsService to be a RateUsService; otherwise it
			// throws InvalidCastException.
			if(!((RateUsService)rateUsService).NeverShow)
				modalityManager.Add(new AppModalHandle(mTargetPrefabName), true);
			else
				rateUsClosesignal.Dispatch();
		}
	}
}
