// Stand-in for the maker's shared framework services: back button, network, rate-us, analytics, billing, ads, tasks (framework not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TabTale
{
	public interface IBackButtonListener
	{
		bool HandleBackButtonPress();
	}

	public interface IBackButtonService
	{
		void AddListener(IBackButtonListener listener);
		void RemoveListener(IBackButtonListener listener);
	}

	// The latest listener gets the back press first; the press goes down the list until one handles it.
	public class BackButtonService : IBackButtonService
	{
		readonly List<IBackButtonListener> _listeners = new List<IBackButtonListener>();

		public void AddListener(IBackButtonListener listener)
		{
			_listeners.Remove(listener);
			_listeners.Add(listener);
		}

		public void RemoveListener(IBackButtonListener listener)
		{
			_listeners.Remove(listener);
		}

		// The device's back key (the host or a test presses it).
		public bool HandleBackButton()
		{
			foreach (IBackButtonListener l in Enumerable.Reverse(_listeners.ToList()))
				if (l.HandleBackButtonPress()) return true;
			return false;
		}
	}

	public class NetworkCheck
	{
		public bool HasInternetConnection()
		{
			return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
		}
	}

	public interface IRateUsService
	{
	}

	public class RateUsService : IRateUsService
	{
		// Set once the player has chosen never to be asked again.
		public bool NeverShow { get; set; }
	}

	public interface IBillingService
	{
		bool IsPurchased(string productId);
	}

	// Nothing is bought here: every product answers unpaid until a test's own call marks it bought.
	public class BillingServiceStandIn : IBillingService
	{
		readonly HashSet<string> _bought = new HashSet<string>();

		public bool IsPurchased(string productId)
		{
			return _bought.Contains(productId);
		}

		// Test only.
		public void MarkPurchased(string productId)
		{
			_bought.Add(productId);
		}
	}

	public enum ApplicationLocation { Interstitial, SceneTransitions }

	public class LocationResult
	{
		public ApplicationLocation location;

		public LocationResult(ApplicationLocation location)
		{
			this.location = location;
		}
	}

	public interface ILocationManager
	{
		bool IsReady(ApplicationLocation location);
		void Show(ApplicationLocation location);
	}

	// Interstitial locations: none is ready until a test's own call makes one ready. Showing one uses it up and,
	// as nothing is drawn, closes it at once (LocationClosedSignal).
	public class LocationManagerStandIn : ILocationManager
	{
		readonly HashSet<ApplicationLocation> _ready = new HashSet<ApplicationLocation>();

		[Inject]
		public LocationClosedSignal locationClosedSignal { get; set; }

		public bool IsReady(ApplicationLocation location)
		{
			return _ready.Contains(location);
		}

		public void Show(ApplicationLocation location)
		{
			_ready.Remove(location);
			if (locationClosedSignal != null) locationClosedSignal.Dispatch(new LocationResult(location));
		}

		// Test only.
		public void MakeReady(ApplicationLocation location)
		{
			_ready.Add(location);
		}
	}

	public interface ITask
	{
	}

	public class TaskFactory
	{
		class EnumerableTask : ITask
		{
		}

		public ITask FromEnumerableAction(Func<IEnumerator> action)
		{
			return new EnumerableTask();
		}
	}

	public interface IServiceResolver
	{
		TaskFactory TaskFactory { get; }
	}

	public interface IService
	{
		ITask GetInitializer(IServiceResolver resolver);
	}

	public interface ILocalGameNotifiation
	{
		string Title { get; }
		string Body { get; }
		string Image { get; }
		DateTime Time { get; }
	}

	public interface ILocalNotificationServices
	{
		ILocalGameNotifiation Schedule(string title, string body, string image, DateTime time);
		IEnumerable<ILocalGameNotifiation> Pending { get; }
	}

	public enum SocialNetwork { }

	public class ModelSyncService
	{
		public enum FlowDisconnectReason { }
	}
}

namespace TabTale.Analytics
{
	public interface IAnalyticsService
	{
		void LogEvent(string name, Dictionary<string, object> parameters, bool timed);
		void EndLogEvent(string name, Dictionary<string, object> parameters);
	}

	public class AnalyticsEvent
	{
		public string name;
		public Dictionary<string, object> parameters;
		public bool isEnd;
	}

	// Keeps every event it is given, in order.
	public class AnalyticsServiceStandIn : IAnalyticsService
	{
		public readonly List<AnalyticsEvent> Events = new List<AnalyticsEvent>();

		public void LogEvent(string name, Dictionary<string, object> parameters, bool timed)
		{
			Events.Add(new AnalyticsEvent { name = name, parameters = parameters });
		}

		public void EndLogEvent(string name, Dictionary<string, object> parameters)
		{
			Events.Add(new AnalyticsEvent { name = name, parameters = parameters, isEnd = true });
		}
	}
}

namespace TabTale.Publishing
{
	public interface IRewardedAds
	{
		bool IsAdReady();
		bool ShowAd();
	}

	// No rewarded video is ready until a test's own call makes one ready; showing it uses it up.
	public class RewardedAdsStandIn : IRewardedAds
	{
		bool _ready;

		[Inject]
		public RewardedAdReadySignal rewardedAdReadySignal { get; set; }

		public bool IsAdReady()
		{
			return _ready;
		}

		// Returns whether a video was watched to the end.
		public bool ShowAd()
		{
			bool watched = _ready;
			_ready = false;
			return watched;
		}

		// Test only.
		public void MakeAdReady()
		{
			_ready = true;
			if (rewardedAdReadySignal != null) rewardedAdReadySignal.Dispatch(true);
		}
	}
}
