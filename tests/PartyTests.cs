/*
 * Drives the party scene through the game host and checks what it leaves behind. Most tests start
 * a game, enter the party, tap canvas buttons by hierarchy path and advance simulated frames or
 * seconds. They then check the scene step, girls' positions and Animator states, spawned root
 * objects and the analytics events logged so far. Helpers read Animator layer 0 against a fixed
 * list of state names and filter logged events by name and by start or end record. The last two
 * tests skip the party: they attach cover-page views to labels and check the texts the views write
 * from GameData scores.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.Analytics;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Zenmenia.Tests
{
	public class PartyTests
	{
		// Opens the party from the map.
		static GameContext EnterParty()
		{
			GameContext ctx = GameHost.Start();
			ctx.Go(GameSceneID.Party, 10f);
			return ctx;
		}

		static GamePartySceneManager Scene()
		{
			// The manager is looked up on each call rather than kept, so every test reads the
			// instance belonging to the game it started.
			return EngineHost.FindByPath("Party").GetComponent<GamePartySceneManager>();
		}

		static GameObject Girl(string pName)
		{
			// Each girl sits one level under a parent named after her, so "Stooge_2" resolves to
			// Stooge_2_Parent/Stooge_2.
			return EngineHost.FindByPath(pName + "_Parent/" + pName);
		}

		static string State(GameObject pGirl)
		{
			AnimatorStateInfo tInfo = pGirl.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
			// Only layer 0 and only these six names are tried; any other state gives null, so an
			// assert on an unlisted state fails showing null rather than a name.
			return new[] { "Idle", "PreEnter_3", "Enter_3", "Enter_4", "Exit_3_4", "Spider_2" }.FirstOrDefault(s => tInfo.IsName(s));
		}

		static GameObject Hair(GameObject pGirl)
		{
			// Hats are checked through the active flag of this object, the first skinned mesh
			// target of the hair slot.
			return pGirl.GetComponent<GameCharacterController>().GetDressupStatusRef(AssetCategoryType.Dressup_Hair).targetSMRs[0].gameObject;
		}

		static List<AnalyticsEvent> Events(GameContext ctx)
		{
			// The cast throws if the registered analytics service is another type; the list holds
			// every event logged so far, in order.
			return ((AnalyticsServiceStandIn)ctx.Get<IAnalyticsService>()).Events;
		}

		static bool Logged(GameContext ctx, string pName, bool pEnd)
		{
			// A timed event logs a start record and an end record under one name; pEnd false finds
			// the start and true finds the end.
			return Events(ctx).Exists(e => e.name == pName && e.isEnd == pEnd);
		}

		static string[] Used(GameContext ctx)
		{
			// Item names come back in logging order, so tests can check both which items fired and
			// how many times.
			return Events(ctx).Where(e => e.name == "Party_Items_Used").Select(e => (string)e.parameters["Item"]).ToArray();
		}

		static void TapButton(string pName)
		{
			EngineHost.Tap(EngineHost.FindByPath("Party/Canvas/" + pName));
		}

		static void StartDance()
		{
			TapButton("SwitchToPlayDance");
			// One frame after the tap lets the scene move to the dance step before callers check
			// it.
			EngineHost.RunFrames(1);
		}

		[Fact]
		public void PartyOpensAtTheDesignStepWithThePlayerOnStageAndTheOthersWaiting()
		{
			GameContext ctx = EnterParty();
			Assert.Equal(SceneProgress.DesignScene, ctx.Get<GameData>().curSceneProcess);
			Assert.Equal(new Vector3(0.55f, 0.03f, -1.1f), Girl("MainCharacter").transform.localPosition);
			GameObject tKelly = Girl("Stooge_2");
			// A girl not yet picked is parked at y -10 in her PreEnter_3 state, below the stage.
			Assert.Equal(-10f, tKelly.transform.localPosition.y);
			Assert.Equal("PreEnter_3", State(tKelly));
			Assert.Equal("model_dressup_001_hair_001_01", tKelly.GetComponent<GameCharacterController>().GetDressupStatusRef(AssetCategoryType.Dressup_Hair).targetAssetId);
			// Only the start record of the design timer exists on entry; its end comes when the
			// dance starts or the party is left.
			Assert.True(Logged(ctx, "Party_Design_duration_unlocked", false));
		}

		[Fact]
		public void IdleDesignTipPointsAtTheFirstCategoryNotDone()
		{
			GameContext ctx = EnterParty();
			GameObject[] tTips = Scene().tipCompleteCategoryObjs;
			Assert.True(tTips[0].activeSelf);
			Assert.True(Scene().tipCompleteCategoryShield.activeSelf);
			// With the first two categories marked done before the tip is dismissed, the tip that
			// comes back is index 2, the first category not done.
			ctx.Get<GameData>().alreadyFinishedCategoryList.AddRange(new[] { "party_sofa", "party_music" });
			TapButton("CategoryTip");
			Assert.False(tTips[0].activeSelf);
			Assert.False(Scene().tipCompleteCategoryShield.activeSelf);
			// Nothing shows at 4 seconds but the index-2 tip shows by 6, so the idle delay before
			// the tip returns falls between the two.
			EngineHost.RunSeconds(4f);
			Assert.DoesNotContain(tTips, t => t.activeSelf);
			EngineHost.RunSeconds(2f);
			Assert.Equal(new[] { false, false, true, false, false, false }, tTips.Select(t => t.activeSelf).ToArray());
		}

		[Fact]
		public void DoneButtonStartsTheDanceWithThePlayersGirlPicked()
		{
			GameContext ctx = EnterParty();
			List<string> tPicked = new List<string>();
			ctx.Get<GameData>().selectDanceCharacterByNameSignal.AddListener(tPicked.Add);
			StartDance();
			Assert.Equal(SceneProgress.PlayDance, ctx.Get<GameData>().curSceneProcess);
			// The pick is announced by toggle name, and on entering the dance only the player's
			// girl, PartyCharacater2, is picked.
			Assert.Equal(new[] { "PartyCharacater2" }, tPicked);
			Assert.Equal("Idle", State(Girl("MainCharacter")));
			// The switch closes the design timer and opens the dance timer in the same step.
			Assert.True(Logged(ctx, "Party_Design_duration_unlocked", true));
			Assert.True(Logged(ctx, "Party_Dance_duration_unlocked", false));
		}

		[Theory]
		[InlineData(0, true)]
		[InlineData(2, false)]
		public void FirstDanceHintsOnceToPickAGirl(int pTeachStep, bool pHints)
		{
			GameContext ctx = EnterParty();
			// With teachStepIndex 0 the hint shows; 2, the value leaving the party writes, gives
			// no hint.
			ctx.Get<GameRecordStateModel>().teachStepIndex = pTeachStep;
			StartDance();
			GameObject tHint = Scene().tipSelectCharacterObjs[0];
			// Either way the hint is checked at 3 seconds and must be gone by 5.
			EngineHost.RunSeconds(3f);
			Assert.Equal(pHints, tHint.activeSelf);
			EngineHost.RunSeconds(2f);
			Assert.False(tHint.activeSelf);
		}

		// The player's own girl's picker is on; tapping two others' pickers in turn walks each in to her slot, and tapping a
		// picker again sends its girl out.
		[Fact]
		public void PickedGirlsWalkInInTurnAndLeaveWhenUnpicked()
		{
			GameContext ctx = EnterParty();
			StartDance();
			Assert.True(EngineHost.FindByPath("Party/Canvas/PartyCharacater2").GetComponent<GamePartyCharacterToggleView>().isOn);
			GameObject tKelly = Girl("Stooge_2"), tRegina = Girl("Stooge_3");
			// Both taps land before a frame runs; each girl gets her own Enter state, and the
			// first picked takes the slot mirrored from the player's, x -0.55.
			EngineHost.Tap(EngineHost.FindByPath("Party/Canvas/PartyCharacater3"));
			EngineHost.Tap(EngineHost.FindByPath("Party/Canvas/PartyCharacater4"));
			EngineHost.RunFrames(1);
			Assert.Equal(new Vector3(-0.55f, 0.03f, -1.1f), tKelly.transform.localPosition);
			Assert.Equal("Enter_3", State(tKelly));
			Assert.Equal("Enter_4", State(tRegina));
			// Three seconds is enough for both entrances to finish and return to Idle.
			EngineHost.RunSeconds(3f);
			Assert.Equal("Idle", State(tKelly));
			Assert.Equal("Idle", State(tRegina));
			// The Count parameter is logged as the string "3": the player's girl plus the two
			// picked.
			Assert.Equal("3", Events(ctx).Last(e => e.name == "Party_Girls_Enter").parameters["Count"]);
			// A second tap on a picker that is on starts its girl's exit at once, without a frame.
			EngineHost.Tap(EngineHost.FindByPath("Party/Canvas/PartyCharacater3"));
			Assert.Equal("Exit_3_4", State(tKelly));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void BackKeyLeavesForTheMapWhileDesigningOrDancing(bool pDancing)
		{
			GameContext ctx = EnterParty();
			if (pDancing) StartDance();
			// The back key goes through the service in both steps; five seconds give the map time
			// to load.
			ctx.Get<BackButtonService>().HandleBackButton();
			EngineHost.RunSeconds(5f);
			Assert.Equal("Map", EngineHost.CurrentScene);
		}

		[Fact]
		public void LeavingThePartyEndsTheTeachingStepTheInvitationAndTheExtraGirls()
		{
			GameContext ctx = EnterParty();
			// This finished category is added only so the test can check that leaving clears the
			// list.
			ctx.Get<GameData>().alreadyFinishedCategoryList.Add("party_sofa");
			EngineHost.Tap(EngineHost.FindByPath("Party/HomeButton"));
			EngineHost.RunSeconds(5f);
			Assert.Equal("Map", EngineHost.CurrentScene);
			GameRecordStateModel tRecord = ctx.Get<GameRecordStateModel>();
			// Leaving writes teachStepIndex 2 and resets the daily invitation count to 0.
			Assert.Equal(2, tRecord.teachStepIndex);
			Assert.Equal(0, tRecord.dailyInvitationCount);
			Assert.Empty(ctx.Get<GameData>().alreadyFinishedCategoryList);
			// The extra girls are destroyed on leaving while the player's girl remains.
			Assert.Null(EngineHost.FindByPath("Stooge_2_Parent/Stooge_2"));
			Assert.NotNull(Girl("MainCharacter"));
			Assert.True(Logged(ctx, "Party_Design_duration_unlocked", true));
		}

		[Fact]
		public void FruitButtonPutsHatsOnIdleGirlsAndTakesThemOffAgain()
		{
			GameContext ctx = EnterParty();
			StartDance();
			// The hair object is taken before the tap so that the same object can be checked after
			// the hat comes off.
			GameObject tHair = Hair(Girl("MainCharacter"));
			TapButton("PartyEffectApple");
			Assert.False(tHair.activeSelf);
			// Stooge_2 has not been picked and keeps her hair, while the player's girl on stage
			// loses hers to the hat.
			Assert.True(Hair(Girl("Stooge_2")).activeSelf);
			Assert.Single(EngineHost.Roots(), r => r.name.StartsWith("party_effect_fruit_"));
			TapButton("PartyEffectApple");
			// The removal needs a frame before the hair and the effect object are checked.
			EngineHost.RunFrames(1);
			Assert.True(tHair.activeSelf);
			Assert.DoesNotContain(EngineHost.Roots(), r => r.name.StartsWith("party_effect_fruit_"));
			// Putting the hats on and taking them off each log one FruitHeadWear use.
			Assert.Equal(2, Events(ctx).Count(e => e.name == "Party_Items_Used" && (string)e.parameters["Item"] == "FruitHeadWear"));
		}

		[Fact]
		public void LeavingWithHatsOnGivesThePlayerHerHairBack()
		{
			GameContext ctx = EnterParty();
			StartDance();
			TapButton("PartyEffectApple");
			EngineHost.Tap(EngineHost.FindByPath("Party/HomeButton"));
			EngineHost.RunSeconds(5f);
			Assert.Equal("Map", EngineHost.CurrentScene);
			Assert.True(Hair(Girl("MainCharacter")).activeSelf);
		}

		[Fact]
		public void SpiderScaresTheIdleGirlsAndHidesTheEffectButtonsUntilItGoes()
		{
			GameContext ctx = EnterParty();
			StartDance();
			List<bool> tButtons = new List<bool>();
			// The listener is added after the dance starts, so it records only the spider's false
			// when it hides the buttons and true when it gives them back.
			ctx.Get<GameData>().showPlayDanceEffectUISignal.AddListener(tButtons.Add);
			TapButton("PartyEffectSpider");
			Assert.Equal("Spider_2", State(Girl("MainCharacter")));
			// The waiting Stooge_2 is not scared and stays in PreEnter_3.
			Assert.Equal("PreEnter_3", State(Girl("Stooge_2")));
			Assert.Equal(new[] { false }, tButtons);
			EngineHost.RunSeconds(3f);
			Assert.Equal("Idle", State(Girl("MainCharacter")));
			Assert.Equal(new[] { false, true }, tButtons);
			Assert.DoesNotContain(EngineHost.Roots(), r => r.name.StartsWith("party_effect_spider"));
		}

		// Each effect button, and the photo button, leaves its effect or pop-up in the scene and logs its use.
		[Theory]
		[InlineData("PartyEffectPaper", "Papers", "CongratulationParticleParent")]
		[InlineData("PartyEffectBubble", "Bubble", "party_effect_bubble")]
		[InlineData("PartyEffectFeather", "Feather", "party_effect_feather")]
		[InlineData("PartyEffectDoublePaper", "Papers_2", "party_effect_doublepaper")]
		[InlineData("PartyEffectStar", "Stars", "party_effect_star")]
		[InlineData("PartyEffectMouse", "Mouse", "party_effect_mouse")]
		[InlineData("PartyEffectLight", "ElectricTorch", "party_effect_light")]
		[InlineData("PartyEffectPumpkin", "PumpkinMask", "party_effect_mask_pumpkin")]
		[InlineData("TakeScreenShot", "Photo", "PhotoStudio_Photo_Prefab")]
		public void EffectButtonsPlayTheirEffectAndLogIt(string pButton, string pItem, string pLeft)
		{
			GameContext ctx = EnterParty();
			StartDance();
			TapButton(pButton);
			EngineHost.RunFrames(1);
			Assert.Equal(new[] { pItem }, Used(ctx));
			// Each button spawns exactly one clone of its prefab at the root, and no second copy.
			Assert.Single(EngineHost.Roots(), r => r.name == pLeft + "(Clone)");
		}

		// With two girls dancing, the pumpkin masks one and frightens the other; a light pressed meanwhile does nothing. Once both
		// are back to Idle the light plays, the room dark until its girl is done; each gives the effect buttons back.
		[Fact]
		public void LightPlaysOnlyOnceThePumpkinHasEnded()
		{
			GameContext ctx = EnterParty();
			StartDance();
			// PartyCharacater3 brings in Stooge_2, and three seconds let her finish entering
			// before the effects.
			TapButton("PartyCharacater3");
			EngineHost.RunSeconds(3f);
			List<bool> tButtons = new List<bool>();
			ctx.Get<GameData>().showPlayDanceEffectUISignal.AddListener(tButtons.Add);
			TapButton("PartyEffectPumpkin");
			// The light pressed while the pumpkin runs is dropped, not queued: after five seconds
			// only PumpkinMask has been logged.
			TapButton("PartyEffectLight");
			EngineHost.RunSeconds(5f);
			Assert.Equal(new[] { "PumpkinMask" }, Used(ctx));
			// The pumpkin hides the buttons once and gives them back once, for the two girls
			// together.
			Assert.Equal(new[] { false, true }, tButtons);
			Assert.Equal("Idle", State(Girl("MainCharacter")));
			Assert.Equal("Idle", State(Girl("Stooge_2")));
			Assert.DoesNotContain(EngineHost.Roots(), r => r.name.StartsWith("party_effect_"));
			TapButton("PartyEffectLight");
			// The dark shield goes up in the same frame as the tap.
			Assert.True(Scene().darkSceneShield.activeSelf);
			EngineHost.RunSeconds(2f);
			Assert.Equal(new[] { "PumpkinMask", "ElectricTorch" }, Used(ctx));
			// The light adds its own hide-and-show pair after the pumpkin's.
			Assert.Equal(new[] { false, true, false, true }, tButtons);
			Assert.False(Scene().darkSceneShield.activeSelf);
		}

		[Theory]
		[InlineData(2400, 1800, 2800, new[] { "Nice Work!", "Congratulations!" })]
		[InlineData(2400, 1800, 2799, new[] { "Nice Try!", "Not Bad!", "You Can Do Better!" })]
		public void ShowEndPraisesATotalOfSevenThousandOrMore(int pSpa, int pMakeUp, int pShow, string[] pTexts)
		{
			GameContext ctx = GameHost.Start();
			GameData tData = ctx.Get<GameData>();
			tData.SPAScore = pSpa;
			tData.MakeUpScore = pMakeUp;
			tData.TShowScore = pShow;
			GameObject tLabel = EngineHost.FindByPath("CoverPage/Canvas/Evaluate");
			// The Text is added before the view, and the view writes its evaluation into that
			// label.
			tLabel.AddComponent<Text>();
			tLabel.AddComponent<TShowDesignerEvaluateView>();
			// One frame lets the view run its start before the text is read.
			EngineHost.RunFrames(1);
			Assert.Contains(tLabel.GetComponent<Text>().text, pTexts);
		}

		[Fact]
		public void ScoreLabelShowsTheShowScoreAndPlaysOnEachChange()
		{
			GameContext ctx = GameHost.Start();
			GameObject tLabel = EngineHost.FindByPath("CoverPage/Canvas/Score");
			tLabel.AddComponent<Text>();
			tLabel.AddComponent<TShowScoreView>();
			EngineHost.RunFrames(1);
			Assert.Equal("0", tLabel.GetComponent<Text>().text);
			// The text changes as soon as the score is set, without running a frame.
			ctx.Get<GameData>().TShowScore = 350;
			Assert.Equal("350", tLabel.GetComponent<Text>().text);
			Assert.True(tLabel.GetComponent<Animation>().isPlaying);
		}
	}
}
