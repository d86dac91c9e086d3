// Stand-in for the maker's shared framework signals and the commands that answer them (framework not on this machine).
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using TabTale.Publishing;

namespace TabTale
{
	public class PurchasedItemSignal : Signal<ItemConfigData> { }
	public class RequestRestoreSignal : Signal { }
	public class PurchasesRestoredSignal : Signal<bool> { }
	public class RequestInterstitialSignal : Signal { }
	public class LocationClosedSignal : Signal<LocationResult> { }
	public class RewardedAdReadySignal : Signal<bool> { }
	public class RequestRewardedAdsSignal : Signal<GameElementData> { }
	public class RewardedAdResultSignal : Signal<bool, GameElementData> { }
	public class StorePopupCloseSignal : Signal { }
	public class RateUsCloseSignal : Signal { }

	// Bound to RequestRestoreSignal: the store answers on a later frame, as after its round trip; what counts as bought is what IBillingService says.
	public class RestorePurchasesCommand : Command
	{
		[Inject]
		public PurchasesRestoredSignal purchasesRestoredSignal { get; set; }

		public override void Execute()
		{
			Retain();
			GameApplication.Instance.StartCoroutine(Answer());
		}

		System.Collections.IEnumerator Answer()
		{
			yield return null;
			purchasesRestoredSignal.Dispatch(true);
			Release();
		}
	}

	// Bound to RequestRewardedAdsSignal: plays the rewarded video if one is ready and reports whether it was watched.
	public class ShowRewardedAdCommand : Command
	{
		[Inject]
		public GameElementData element { get; set; }

		[Inject]
		public IRewardedAds rewardedAds { get; set; }

		[Inject]
		public RewardedAdResultSignal rewardedAdResultSignal { get; set; }

		public override void Execute()
		{
			rewardedAdResultSignal.Dispatch(rewardedAds.ShowAd(), element);
		}
	}
}
