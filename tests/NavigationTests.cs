using System;
using System.IO;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class NavigationTests
	{
		// The second start on the same data: no longer a fresh install, so interstitials are allowed from the start.
		static GameContext StartInstalled()
		{
			string folder = Path.Combine(Path.GetTempPath(), "zenmenia-tests", Path.GetRandomFileName());
			GameHost.Start(folder);
			return GameHost.Start(folder);
		}

		// GameHost.Start on another platform, with products the store already knows as bought when the game starts.
		static GameContext StartOn(RuntimePlatform platform, params GameProductId[] bought)
		{
			EngineHost.Reset();
			EngineHost.Platform = platform;
			EngineHost.DataFolder = Path.Combine(Path.GetTempPath(), "zenmenia-tests", Path.GetRandomFileName());
			Program.RegisterScenes();
			EngineHost.LoadScene("Main");
			UnityEngine.Object.DontDestroyOnLoad(EngineHost.FindByPath("Main"));
			GameContext context = (GameContext)EngineHost.FindByPath("Main").GetComponent<GameRoot>().context;
			foreach (GameProductId p in bought)
			{
				((BillingServiceStandIn)context.Get<IBillingService>()).MarkPurchased(context.Get<GameData>().GetProductBundleIdentifier(p));
			}
			EngineHost.LoadScene("CoverPage");
			EngineHost.RunSeconds(1f);
			return context;
		}

		static string Owned(GameContext context)
		{
			GameData data = context.Get<GameData>();
			InventoryStateModel inventory = context.Get<InventoryStateModel>();
			return string.Join(",", Enum.GetValues(typeof(GameProductId)).Cast<GameProductId>().Where(p => inventory.HasItem(data.GetProductBundleIdentifier(p))));
		}

		// The name of the pop-up on top, or null.
		static string TopPopup(GameContext context)
		{
			AppModalView top = ((ModalityManager)context.Get<IModalityManager>()).Current;
			return top == null ? null : top.name;
		}

		[Fact]
		public void StoreTargetOpensTheStorePopupWithoutSwitching()
		{
			GameContext context = GameHost.Start();
			context.Go(GameSceneID.Store);
			Assert.Equal("NormalStorePrefab(Clone)", TopPopup(context));
			Assert.Equal("Map", EngineHost.CurrentScene);
			Assert.NotEqual(GameSceneID.Store, context.Get<GameData>().currentSceneId);
			EngineHost.Tap(EngineHost.FindByPath("NormalStorePrefab(Clone)/Close"));
			context.Go(GameSceneID.Map);
			Assert.Equal("Map", EngineHost.CurrentScene);
		}

		[Fact]
		public void RequestDuringATransitionIsDropped()
		{
			GameContext context = GameHost.Start();
			EngineHost.Tap(EngineHost.FindByPath("CoverPage/Canvas/Play"));
			for (int i = 0; i < 100 && EngineHost.CurrentScene != "Map"; i++) EngineHost.RunFrames(1);
			Assert.False(context.Get<GameMainController>().SceneTranstionFinished);
			EngineHost.Tap(EngineHost.FindByPath("Map/Canvas/Store"));
			EngineHost.RunSeconds(5f);
			Assert.Null(TopPopup(context));
			EngineHost.Tap(EngineHost.FindByPath("Map/Canvas/Store"));
			Assert.Equal("NormalStorePrefab(Clone)", TopPopup(context));
		}

		// A lock mask's tap opens the mini store only while its scene is locked (a purchase inside leaves the mask up until the
		// mini store closes); a locked item's tap always opens it.
		[Theory]
		[InlineData(GameSceneID.Spa, "Spa/LockMask", false, true)]
		[InlineData(GameSceneID.Spa, "Spa/LockMask", true, false)]
		[InlineData(GameSceneID.Pillow_Fight, "Pillow_Fight/LockMask", false, true)]
		[InlineData(GameSceneID.Dress, "Gride_CategoryItems/model_dressup_001_dress_004_01", false, true)]
		public void MiniStoreOpensInLockedScenes(GameSceneID scene, string tapped, bool bought, bool opens)
		{
			GameContext context = GameHost.Start();
			context.Go(scene);
			if (bought)
			{
				context.Own(GameProductId.Spa);
			}
			EngineHost.Tap(EngineHost.FindByPath(tapped));
			Assert.Equal(opens ? "MiniStorePrefab(Clone)" : null, TopPopup(context));
		}

		[Theory]
		[InlineData(GameProductId.Spa, GameSceneID.Spa, "Spa/LockMask")]
		[InlineData(GameProductId.Party, GameSceneID.Party, "Party/LockMask")]
		[InlineData(GameProductId.Photo, GameSceneID.PhotoStudio, "PhotoStudio/LockMask")]
		[InlineData(GameProductId.Pillow, GameSceneID.Pillow_Fight, "Pillow_Fight/LockMask")]
		public void BoughtProductUnlocksItsScene(GameProductId product, GameSceneID scene, string mask)
		{
			GameContext context = GameHost.Start();
			context.Own(product);
			context.Go(scene);
			Assert.False(EngineHost.FindByPath(mask).activeSelf);
		}

		// The scenes whose manager takes no button (or that have none) leave by the table's button: the cover shoot once its picker
		// is confirmed, the unpaid pillow fight over its mask.
		[Theory]
		[InlineData(GameSceneID.CoverShoot, "CoverShoot_SelectCover_Prefab(Clone)/Confirm")]
		[InlineData(GameSceneID.Pillow_Fight, null)]
		public void WayBackLeadsToTheMap(GameSceneID scene, string first)
		{
			GameContext context = GameHost.Start();
			context.Go(scene);
			if (first != null)
			{
				EngineHost.Tap(EngineHost.FindByPath(first));
				EngineHost.RunSeconds(1f);
			}
			context.Go(GameSceneID.Map);
			Assert.Equal("Map", EngineHost.CurrentScene);
		}

		// The map greys each paid scene and updates when the store closes after a purchase.
		[Theory]
		[InlineData(GameProductId.Spa, "spaGray", "photoGray")]
		[InlineData(GameProductId.Photo, "photoGray", "gameGray")]
		[InlineData(GameProductId.Pillow, "gameGray", "spaGray")]
		public void MapGreyClearsWhenTheStoreClosesAfterAPurchase(GameProductId product, string bought, string other)
		{
			GameContext context = GameHost.Start();
			context.Go(GameSceneID.Map);
			GameMapSceneManager map = EngineHost.FindByPath("Map").GetComponent<GameMapSceneManager>();
			Func<string, GameObject> grey = name => (GameObject)typeof(GameMapSceneManager).GetField(name).GetValue(map);
			Assert.True(grey(bought).activeSelf);
			context.Go(GameSceneID.Store);
			context.Own(product);
			EngineHost.Tap(EngineHost.FindByPath("NormalStorePrefab(Clone)/Close"));
			Assert.False(grey(bought).activeSelf);
			Assert.True(grey(other).activeSelf);
		}

		[Fact]
		public void MapInvitationOpensThePartyForFree()
		{
			GameContext context = GameHost.Start();
			GameMainController main = context.Get<GameMainController>();
			Assert.True(main.GetSceneIsLocked(GameSceneID.Party));
			context.Go(GameSceneID.Map);
			Assert.False(main.GetSceneIsLocked(GameSceneID.Party));
			Assert.True(main.GetSceneIsLocked(GameSceneID.Spa));
		}

		// On Android the game restores what the store reports bought; full version restores every product.
		[Theory]
		[InlineData(RuntimePlatform.Android, GameProductId.Spa, "Spa")]
		[InlineData(RuntimePlatform.Android, GameProductId.FullVersion, "DressupItem,Party,FullVersion,Pillow,NoAds,Photo,Spa")]
		[InlineData(RuntimePlatform.IPhonePlayer, GameProductId.Spa, "")]
		public void RestoreMarksWhatTheStoreReportsBought(RuntimePlatform platform, GameProductId bought, string owned)
		{
			GameContext context = StartOn(platform, bought);
			Assert.Equal(owned, Owned(context));
			Assert.Equal(owned == "", context.Get<GameMainController>().GetSceneIsLocked(GameSceneID.Spa));
		}

		// The scene-transition ad shows for the listed scenes when one is ready and no-ads is not owned; its close ends the wait.
		[Theory]
		[InlineData(GameSceneID.Dress, false, true)]
		[InlineData(GameSceneID.Dress, true, false)]
		[InlineData(GameSceneID.Map, false, false)]
		[InlineData(GameSceneID.CoverPage, false, false)]
		public void InterstitialOnSceneSwitch(GameSceneID scene, bool noAds, bool shown)
		{
			GameContext context = StartInstalled();
			if (noAds)
			{
				context.Own(GameProductId.NoAds);
			}
			LocationManagerStandIn ads = (LocationManagerStandIn)context.Get<ILocationManager>();
			ads.MakeReady(ApplicationLocation.SceneTransitions);
			context.Go(scene);
			Assert.Equal(shown, !ads.IsReady(ApplicationLocation.SceneTransitions));
			Assert.True(context.Get<GameMainController>().SceneTranstionFinished);
			Assert.False(context.Get<SoundManager>().IsLayerMuted(SoundLayer.Music));
		}

		[Fact]
		public void MapShowsAnInterstitialOnlyComingFromHome()
		{
			GameContext context = StartInstalled();
			LocationManagerStandIn ads = (LocationManagerStandIn)context.Get<ILocationManager>();
			context.Go(GameSceneID.Home);
			ads.MakeReady(ApplicationLocation.SceneTransitions);
			context.Go(GameSceneID.Map);
			Assert.False(ads.IsReady(ApplicationLocation.SceneTransitions));
		}

		[Fact]
		public void FreshInstallHoldsInterstitialsForThreeMinutes()
		{
			GameContext context = GameHost.Start();
			LocationManagerStandIn ads = (LocationManagerStandIn)context.Get<ILocationManager>();
			ads.MakeReady(ApplicationLocation.SceneTransitions);
			context.Go(GameSceneID.Dress);
			Assert.True(ads.IsReady(ApplicationLocation.SceneTransitions));
			EngineHost.RunSeconds(180f);
			context.Go(GameSceneID.Nail);
			Assert.False(ads.IsReady(ApplicationLocation.SceneTransitions));
		}

		// Three scenes after the tutorial bring the map's rate-us pop-up (one that must never show counts as closed at once); a due
		// invitation waits for its Close.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void RateUsOpensItsPopupUnlessNeverShow(bool neverShow)
		{
			GameContext context = GameHost.Start();
			((RateUsService)context.Get<IRateUsService>()).NeverShow = neverShow;
			bool closed = false;
			context.Get<RateUsCloseSignal>().AddListener(() => closed = true);
			context.Get<GameRecordStateModel>().teachStepIndex = 2;
			context.Get<GameRecordStateModel>().nextDailyTime = DateTime.Now.AddHours(1);
			context.Go(GameSceneID.Dress);
			context.Go(GameSceneID.Nail);
			context.Go(GameSceneID.MakeUp);
			context.Get<GameRecordStateModel>().nextDailyTime = DateTime.Now;
			context.Go(GameSceneID.Map);
			GameObject invitation = EngineHost.FindByPath("Map/Canvas/InvitationTip");
			Assert.Equal(neverShow ? null : "RateUsPrefab(Clone)", TopPopup(context));
			Assert.Equal(neverShow, closed);
			Assert.Equal(neverShow, invitation.activeSelf);
			EngineHost.Tap(EngineHost.FindByPath("RateUsPrefab(Clone)/Close"));
			EngineHost.RunSeconds(1f);
			Assert.True(invitation.activeSelf);
		}

		// After the tutorial, the map asks for a rating once three open play scenes were visited; locked scenes do not count.
		[Theory]
		[InlineData(GameSceneID.MakeUp, true)]
		[InlineData(GameSceneID.Spa, false)]
		public void MapAsksForRatingAfterThreeScenes(GameSceneID third, bool asks)
		{
			GameContext context = GameHost.Start();
			context.Get<GameRecordStateModel>().teachStepIndex = 2;
			context.Go(GameSceneID.Dress);
			context.Go(GameSceneID.Nail);
			context.Go(third);
			context.Go(GameSceneID.Map);
			Assert.Equal(asks ? "RateUsPrefab(Clone)" : null, TopPopup(context));
			Assert.Equal(asks, context.Get<GameMainController>().rateUsShowed);
		}

		[Fact]
		public void MiniStoreLeadsToTheStoreAndClosesWithIt()
		{
			GameContext context = GameHost.Start();
			context.Go(GameSceneID.Spa);
			bool? mask = null;
			context.Get<GameSceneLockMaskSignal>().AddListener(on => mask = on);
			EngineHost.Tap(EngineHost.FindByPath("Spa/LockMask"));
			EngineHost.Tap(EngineHost.FindByPath("MiniStorePrefab(Clone)/GoStore"));
			Assert.Equal("NormalStorePrefab(Clone)", TopPopup(context));
			EngineHost.Tap(EngineHost.FindByPath("NormalStorePrefab(Clone)/Close"));
			EngineHost.RunFrames(1);
			Assert.Null(EngineHost.FindByPath("MiniStorePrefab(Clone)"));
			Assert.False(mask.Value);
		}

		// The open mini store catches taps outside it; its Close leaves an unpaid scene masked.
		[Fact]
		public void MiniStoreTakesOneMaskTapAndItsCloseLeavesTheMask()
		{
			GameContext context = GameHost.Start();
			context.Go(GameSceneID.Spa);
			GameObject mask = EngineHost.FindByPath("Spa/LockMask");
			EngineHost.Tap(mask);
			EngineHost.Tap(mask);
			Assert.Single(EngineHost.Roots(), r => r.name == "MiniStorePrefab(Clone)");
			EngineHost.Tap(EngineHost.FindByPath("MiniStorePrefab(Clone)/Close"));
			EngineHost.RunFrames(1);
			Assert.Null(TopPopup(context));
			Assert.True(mask.activeSelf);
		}
	}
}
