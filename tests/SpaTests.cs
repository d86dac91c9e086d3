using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.Analytics;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class SpaTests
	{
		const string Plate = "Spa/Canvas/Plate/";

		// The spa opened from the map the game's way; the example's table gives the scene and prefabs what they hold.
		static GameContext OpenSpa(bool bought = false)
		{
			GameContext ctx = GameHost.Start();
			if (bought) ctx.Own(GameProductId.Spa);
			ctx.Go(GameSceneID.Spa, 10f);
			return ctx;
		}

		// A tool of the spa's tool plate.
		static T Tool<T>(string path) where T : Component
		{
			return EngineHost.FindByPath(Plate + path).GetComponent<T>();
		}

		// Where a held tool points at the middle of the face: a tool tests the point 100 units above it.
		static Vector2 OnFace(GameContext ctx)
		{
			Vector3 face = Camera.main.WorldToScreenPoint(ctx.Get<GameMakeupController>().MakeupTargetTrans.position);
			return new Vector2(face.x, face.y - 100f);
		}

		// The face's colour at the middle of its texture.
		static Color32 FaceCentre(GameContext ctx)
		{
			Texture2D face = (Texture2D)ctx.Get<GameMakeupController>().MakeupTargetTrans.GetComponent<Renderer>().material.mainTexture;
			return face.GetPixels32()[face.height / 2 * face.width + face.width / 2];
		}

		static GameObject Tab(string name)
		{
			return EngineHost.FindByPath("Spa/Canvas/Gride - BigCategory/" + name);
		}

		static GameSpaCategoryView Category(string name)
		{
			return Tab(name).GetComponent<GameSpaCategoryView>();
		}

		static bool Selected(string name)
		{
			GameSpaCategoryView view = Category(name);
			return view.targetImage.sprite == view.selectSprite;
		}

		// Press at a screen point, hold for the given seconds, let go.
		static void Hold(Component tool, Vector2 at, float seconds)
		{
			EngineHost.Drag(tool.gameObject, at, at, (int)(seconds / EngineHost.FrameStep));
		}

		// Taps a tab, as a user does before its tools, and names the tools that the plate then shows.
		static string Open(string tab)
		{
			EngineHost.Tap(Tab(tab));
			EngineHost.RunFrames(1);
			return string.Join(",", EngineHost.FindByPath("Spa/Canvas/Plate").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
		}

		static List<string> Plates(GameContext ctx)
		{
			List<string> plates = new List<string>();
			ctx.Get<ShowOrHideSpaPlateSignal>().AddListener((show, type) => plates.Add(show + " " + type));
			return plates;
		}

		static List<AssetCategoryType> Cleans(GameContext ctx)
		{
			List<AssetCategoryType> cleans = new List<AssetCategoryType>();
			ctx.Get<SpaCleanMainPaintSignal>().AddListener(cleans.Add);
			return cleans;
		}

		[Fact]
		public void SpaOpensTheTowelledStoogeWithHerHeadAsPaintTargetAndTheCleanserFirst()
		{
			GameContext ctx = OpenSpa();
			GameMakeupController makeup = ctx.Get<GameMakeupController>();
			Transform stooge = EngineHost.FindByPath("Stooge_0_Parent/Stooge_0").transform;
			Assert.NotNull(stooge.Find("model_basic_001_towel_001"));
			Assert.DoesNotContain(stooge.GetComponentsInChildren<SkinnedMeshRenderer>(), r => r.name.Contains("hair"));
			Assert.Same(stooge.Find("model_basic_001_head_001"), makeup.MakeupTargetTrans);
			Assert.Same(makeup.mMakeupKit, makeup.mMainMakeupKit);
			Assert.False(ctx.Get<GamePlayerDressController>().mCharacterTrans.gameObject.activeSelf);
			Assert.Equal("Spa_Cleanser,Spa_Mask,Spa_Pimple,Spa_Nosestrip,Spa_Steam,Spa_Pouch,Spa_Concealer,Spa_Perfume",
				string.Join(",", EngineHost.FindByPath("Spa/Canvas/Gride - BigCategory").transform.Cast<Transform>().Select(t => t.name)));
			Assert.True(Selected("Spa_Cleanser"));
			Assert.False(Selected("Spa_Mask"));
		}

		// A user takes a bought spa through its steps with the tools that each tab's plate shows: the cleanser on the face (the
		// steam, not on its plate yet, cannot be held), the nozzle over the two masks, the pimple tool and then its swab (one step),
		// a nose strip put on and peeled off, the steam; the pouch and concealer have no tool that finishes them, so the perfume's
		// tab is tapped and the perfume sprayed anywhere. Each step scores once, marks its tab finished, asks to clean its paint off
		// the face and opens the next tab's plate; the perfume, last, closes the plate.
		[Fact]
		public void EachToolFinishesItsStepAndMovesTheTabsOnInTurn()
		{
			GameContext ctx = OpenSpa(true);
			List<string> plates = Plates(ctx);
			List<AssetCategoryType> cleans = Cleans(ctx);
			Assert.Equal("Spa_Cleanser", Open("Spa_Cleanser"));
			Hold(Tool<GameSpaDragItemView>("Spa_Steam"), OnFace(ctx), 4f);
			Assert.Equal(0, ctx.Get<GameData>().SPAScore);
			Hold(Tool<GameSpaDragItemView>("Spa_Cleanser"), OnFace(ctx), 4f);
			Assert.Equal("MaskA,MaskB,Nozzle", Open("Spa_Mask"));
			foreach (GameSpaDropItemView mask in Masks()) Hold(mask, new Vector2(100f, 700f), 0.1f);
			Hold(Tool<GameSpaDragItemView>("Nozzle"), OnFace(ctx), 4f);
			Assert.Equal("Spa_Pimple,Spa_PimpleSwab", Open("Spa_Pimple"));
			Hold(Tool<GameSpaDragItemView>("Spa_Pimple"), OnFace(ctx), 4f);
			Hold(Tool<GameSpaDragItemView>("Spa_PimpleSwab"), OnFace(ctx), 4f);
			Assert.Equal("StripA,StripB", Open("Spa_Nosestrip"));
			GameSpaDropPaintItemView strip = Tool<GameSpaDropPaintItemView>("StripA/Strip");
			Assert.Equal(new[] { Vector3.one, Vector3.one }, new[] { strip, Tool<GameSpaDropPaintItemView>("StripB/Strip") }.Select(t => t.transform.localScale));
			Hold(strip, new Vector2(500f, 400f), 0.2f);
			EngineHost.RunSeconds(0.5f);
			EngineHost.Drag(strip.gameObject, new Vector2(300f, 600f), new Vector2(100f, 200f), 5);
			Assert.Equal("Spa_Steam", Open("Spa_Steam"));
			Hold(Tool<GameSpaDragItemView>("Spa_Steam"), OnFace(ctx), 4f);
			Assert.Equal("", Open("Spa_Pouch"));
			Assert.Equal("Spa_Perfume", Open("Spa_Perfume"));
			Hold(Tool<GameSpaDragItemView>("Spa_Perfume"), new Vector2(30f, 30f), 3f);
			EngineHost.RunSeconds(1f);
			Assert.False(EngineHost.FindByPath("Spa/Canvas/Plate").activeSelf);
			Assert.Equal("True Spa_Mask,True Spa_Pimple,True Spa_Nosestrip,True Spa_Steam,True Spa_Pouch,True Spa_Perfume,False Spa_Perfume", string.Join(",", plates));
			Assert.Equal(1800, ctx.Get<GameData>().SPAScore);
			Assert.Equal("Spa_Cleanser,Spa_Mask,Spa_Pimple,Spa_Nosestrip,Spa_Steam", string.Join(",", cleans));
			Assert.Equal("Spa_Cleanser,Spa_Mask,Spa_Pimple,Spa_Nosestrip,Spa_Steam,Spa_Perfume", string.Join(",", EngineHost.FindByPath("Spa/Canvas/Gride - BigCategory").transform
				.Cast<Transform>().Where(t => t.GetComponent<GameSpaCategoryView>().finishedEffectObj.transform.localScale == Vector3.one).Select(t => t.name)));
		}

		[Fact]
		public void ReturningToTheSpaStartsItsStepsAfresh()
		{
			GameContext ctx = OpenSpa(true);
			Hold(Tool<GameSpaDragItemView>("Spa_Cleanser"), OnFace(ctx), 4f);
			ctx.Go(GameSceneID.Map);
			Assert.True(ctx.Get<GamePlayerDressController>().mCharacterTrans.gameObject.activeSelf);
			Assert.Null(ctx.Get<GameMakeupController>().MakeupTargetTrans);
			ctx.Go(GameSceneID.Spa, 10f);
			GameData data = ctx.Get<GameData>();
			Assert.Equal(0, data.SPAScore);
			Assert.Empty(data.listSpaOverCategory);
			Hold(Tool<GameSpaDragItemView>("Spa_Cleanser"), OnFace(ctx), 4f);
			Assert.Equal(300, data.SPAScore);
		}

		// A held tool fills its bar only while it points at the face (the perfume anywhere) and loses it when let go: held beside
		// the face, or let go before the bar is full, the cleanser finishes nothing.
		[Theory]
		[InlineData(false, 4f)]
		[InlineData(true, 2f)]
		public void SprayToolBesideTheFaceOrLetGoEarlyFinishesNothing(bool onFace, float seconds)
		{
			GameContext ctx = OpenSpa(true);
			GameSpaDragItemView tool = Tool<GameSpaDragItemView>("Spa_Cleanser");
			List<string> plates = Plates(ctx);
			Hold(tool, onFace ? OnFace(ctx) : new Vector2(30f, 30f), seconds);
			EngineHost.RunSeconds(1f);
			Assert.Equal(0, ctx.Get<GameData>().SPAScore);
			Assert.Empty(plates);
			Assert.False(tool.processBarImage.gameObject.activeSelf);
		}

		// A nose strip let go snaps on the nose, hides the other strips and asks to clean its part of the face; peeled off, it ends
		// the step and the steam comes next.
		[Fact]
		public void NoseStripPutOnAndPeeledOffFinishesItsStep()
		{
			GameContext ctx = OpenSpa(true);
			GameData data = ctx.Get<GameData>();
			Open("Spa_Nosestrip");
			GameSpaDropPaintItemView first = Tool<GameSpaDropPaintItemView>("StripA/Strip"), other = Tool<GameSpaDropPaintItemView>("StripB/Strip");
			Assert.True(data.isTipShow);
			List<string> plates = Plates(ctx);
			List<AssetCategoryType> cleans = Cleans(ctx);
			Hold(first, new Vector2(500f, 400f), 0.2f);
			EngineHost.RunSeconds(0.5f);
			Assert.Equal(new Vector3(0f, 303f, 0f), first.transform.localPosition);
			Assert.Equal(Vector3.zero, other.transform.parent.localScale);
			Assert.True(data.spaDropItemInUse);
			Assert.False(data.isTipShow);
			Assert.Equal(new[] { AssetCategoryType.Spa_Nosestrip }, cleans);
			Assert.Equal(0, data.SPAScore);
			EngineHost.Drag(first.gameObject, new Vector2(300f, 600f), new Vector2(100f, 200f), 5);
			Assert.Equal(300, data.SPAScore);
			Assert.False(data.spaDropItemInUse);
			Assert.Equal(Vector3.zero, first.transform.parent.localScale);
			Assert.Equal("True Spa_Steam", string.Join(",", plates));
			Assert.True(Selected("Spa_Steam"));
		}

		static GameSpaDropItemView[] Masks()
		{
			return new[] { Tool<GameSpaDropItemView>("MaskA"), Tool<GameSpaDropItemView>("MaskB") };
		}

		// Masks dropped by the face take the nearer free slot; a plate change hides them once both slots are used, else puts
		// every mask back for another go.
		[Theory]
		[InlineData(1)]
		[InlineData(2)]
		public void MasksDropIntoFreeSlotsAndAPlateChangeClearsThem(int dropped)
		{
			GameContext ctx = OpenSpa(true);
			GameData data = ctx.Get<GameData>();
			GameSpaDropItemView[] masks = Masks();
			Open("Spa_Mask");
			Vector3 start = masks[1].transform.localPosition;
			// Both dropped near the left slot (x -400 on the canvas): the second gets the one left.
			for (int i = 0; i < dropped; i++) Hold(masks[i], new Vector2(100f, 700f), 0.1f);
			EngineHost.RunSeconds(0.5f);
			Assert.Equal(new Vector3(-400f, 358f, 0f), masks[0].transform.localPosition);
			Assert.Equal(dropped == 2 ? new Vector3(-240f, 358f, 0f) : start, masks[1].transform.localPosition);
			Assert.True(data.spaDropItemInUse);
			EngineHost.Tap(Tab("Spa_Pimple"));
			Assert.False(data.spaDropItemInUse);
			Assert.Equal(dropped == 2 ? Vector3.zero : Vector3.one, masks[0].transform.localScale);
			Assert.Equal(dropped == 2 ? new Vector3(-400f, 358f, 0f) : start, masks[0].transform.localPosition);
		}

		// Holding the mask nozzle runs its shower head: the spa hears the nozzle run, and both masks in their slots are used up.
		[Fact]
		public void RunningNozzleUsesUpTheMasksInTheirSlots()
		{
			GameContext ctx = OpenSpa(true);
			GameSpaDropItemView[] masks = Masks();
			Open("Spa_Mask");
			foreach (GameSpaDropItemView mask in masks) Hold(mask, new Vector2(100f, 700f), 0.1f);
			EngineHost.RunSeconds(0.5f);
			Hold(Tool<GameSpaDragItemView>("Nozzle"), new Vector2(30f, 30f), 0.5f);
			Assert.False(ctx.Get<GameData>().spaDropItemInUse);
			Assert.Equal(new[] { Vector3.zero, Vector3.zero }, masks.Select(m => m.transform.localScale));
		}

		// The nozzle's spray, where it lands on the face, paints its layer with the nozzle's paint.
		[Fact]
		public void NozzleSprayPaintsTheFaceWhereItLands()
		{
			GameContext ctx = OpenSpa(true);
			Color32 bare = FaceCentre(ctx);
			Open("Spa_Mask");
			Hold(Tool<GameSpaDragItemView>("Nozzle"), new Vector2(30f, 30f), 0.5f);
			Color32 painted = FaceCentre(ctx);
			Assert.True(painted.b > painted.r, "the blue spray lands mid-face: " + painted + " on " + bare);
		}

		// An unpaid spa is masked: its tools take no touch, and a tap on the mask opens the mini store; once the spa is bought and the
		// store closes, the mask clears and the tools work.
		[Fact]
		public void LockMaskKeepsAnUnpaidSpaFromItsStepsUntilItIsBought()
		{
			GameContext ctx = OpenSpa();
			GameObject mask = EngineHost.FindByPath("Spa/LockMask");
			GameSpaDragItemView cleanser = Tool<GameSpaDragItemView>("Spa_Cleanser");
			Assert.True(mask.activeSelf);
			Hold(cleanser, OnFace(ctx), 4f);
			Assert.Equal(0, ctx.Get<GameData>().SPAScore);
			EngineHost.Tap(mask);
			Assert.Equal("MiniStorePrefab(Clone)", ((ModalityManager)ctx.Get<IModalityManager>()).Current.name);
			EngineHost.Tap(EngineHost.FindByPath("MiniStorePrefab(Clone)/GoStore"));
			ctx.Own(GameProductId.Spa);
			EngineHost.Tap(EngineHost.FindByPath("NormalStorePrefab(Clone)/Close"));
			EngineHost.RunFrames(1);
			Assert.False(mask.activeSelf);
			Hold(cleanser, OnFace(ctx), 4f);
			Assert.Equal(300, ctx.Get<GameData>().SPAScore);
		}

		// A drag beside her turns the stooge, half a degree a pixel once the drag has started, except while a drop tool sits on her face.
		[Theory]
		[InlineData(false, 40f)]
		[InlineData(true, 0f)]
		public void DraggingBesideTheStoogeTurnsHer(bool toolOnFace, float turned)
		{
			OpenSpa(true);
			Open("Spa_Mask");
			if (toolOnFace) Hold(Masks()[0], new Vector2(100f, 700f), 0.1f);
			EngineHost.RunSeconds(1f);
			Transform stooge = EngineHost.FindByPath("Stooge_0_Parent/Stooge_0").transform;
			float before = stooge.eulerAngles.y;
			EngineHost.Drag(null, new Vector2(900f, 400f), new Vector2(800f, 400f), 10);
			EngineHost.RunFrames(2);
			Assert.Equal(turned, (stooge.eulerAngles.y - before + 540f) % 360f - 180f, 2);
		}

		// Home, above the lock mask of an unpaid spa, goes back to the map; Next, in a bought spa, on to the dress scene.
		[Theory]
		[InlineData("Spa/HomeButton", false, "Map", EnteySceneClickType.From_Other)]
		[InlineData("Spa/Canvas/NextButton", true, "Dressup", EnteySceneClickType.From_Done_Click)]
		public void NameButtonsLeaveTheSpa(string button, bool bought, string scene, EnteySceneClickType click)
		{
			GameContext ctx = OpenSpa(bought);
			EngineHost.Tap(EngineHost.FindByPath(button));
			EngineHost.RunSeconds(5f);
			Assert.Equal(scene, EngineHost.CurrentScene);
			Assert.Equal(click, ctx.Get<GameData>().ClickEnteySceneType);
		}

		// The visit is reported and timed as locked until the spa is bought; a purchase inside it switches the timing to unlocked.
		[Theory]
		[InlineData("never", "SPA_entry_locked", "start locked,end locked")]
		[InlineData("before", "SPA_entry_unlocked", "start unlocked,end unlocked")]
		[InlineData("inside", "SPA_entry_locked", "start locked,end locked,start unlocked,end unlocked")]
		public void SpaVisitIsReportedLockedUntilBought(string bought, string entry, string timing)
		{
			GameContext ctx = OpenSpa(bought == "before");
			if (bought == "inside") ctx.Own(GameProductId.Spa);
			EngineHost.RunSeconds(1f);
			ctx.Go(GameSceneID.Map);
			List<AnalyticsEvent> events = ((AnalyticsServiceStandIn)ctx.Get<IAnalyticsService>()).Events;
			Assert.Contains(events, e => e.name == entry);
			Assert.Equal(timing, string.Join(",", events.Where(e => e.name.StartsWith("SPA_duration_"))
				.Select(e => (e.isEnd ? "end " : "start ") + e.name.Substring("SPA_duration_".Length))));
		}
	}
}
