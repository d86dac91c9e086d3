/*
 * Drives the dress-up scene through taps on named scene objects, then checks what the player's
 * character wears per category, what the category grid lists and locks, and where Done leads.
 * EnterDressup starts a fresh game and opens the scene. EnterDressupAndSelect also picks a girl
 * and checks that the scene has reached its Dress step. Tap runs frames after each tap so the
 * game's reaction has settled before any assertion. Worn, Shown and Children read the results back
 * by asset id, because each grid item's object is named by its id.
 */
using System.Linq;
using TabTale;
using TabTale.Publishing;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Zenmenia.Tests
{
	public class DressupTests
	{
		/// <summary>
		/// Path prefix for the item grid: Items + id finds one item, and Items + id + "/" + part
		/// finds a child of it, such as its lock or selection mark.
		/// </summary>
		const string Items = "Gride_CategoryItems/";
		const string Tabs = "Gride - BigCategory/";

		// Starts the game and enters the dress-up scene.
		static GameContext EnterDressup()
		{
			GameContext ctx = GameHost.Start();
			// The three seconds are run after the game has asked for the scene, so the scene and
			// its grid are built by the time this returns.
			ctx.Go(GameSceneID.Dress, 3f);
			return ctx;
		}

		// Picks a girl on the select screen.
		static GameContext EnterDressupAndSelect(string girl = "Bella")
		{
			GameContext ctx = EnterDressup();
			Tap("Dressup/Canvas/Select" + girl, 3f);
			// Fails the calling test here if the pick did not move the scene to its Dress step,
			// rather than later at an unrelated assertion.
			Assert.Equal(SceneProgress.Dress, ctx.Get<GameData>().curSceneProcess);
			return ctx;
		}

		static void Tap(string path, float seconds)
		{
			EngineHost.Tap(EngineHost.FindByPath(path));
			EngineHost.RunSeconds(seconds);
		}

		static string Worn(GameContext ctx, AssetCategoryType category)
		{
			TallenorAssetData worn = ctx.Get<GamePlayerDressController>().mCharacterController.GetDressupStatusRef(category);
			// Null when nothing is worn in the category, so a test can assert that a slot was
			// emptied.
			return worn == null ? null : worn.targetAssetId;
		}

		static void TapItem(string id)
		{
			Tap(Items + id, 1f);
		}

		static bool Shown(string id, string part)
		{
			// Uses activeSelf, so only the part's own flag counts, whatever its parents' state.
			return EngineHost.FindByPath(Items + id + "/" + part).activeSelf;
		}

		static string[] Children(string path)
		{
			// Names come back in transform order, which is the order the grid lists its items in.
			return EngineHost.FindByPath(path).transform.GetChildren().Select(t => t.name).ToArray();
		}

		[Fact]
		public void CategoryItemsAreListedInOrderWithTheirLocks()
		{
			GameContext ctx = EnterDressup();
			Assert.Equal(new[] { "model_dressup_001_dress_001_01", "model_dressup_001_dress_002_01", "model_dressup_001_dress_003_01",
				"model_dressup_001_dress_004_01", "model_dressup_001_dress_005_01" }, Children("Gride_CategoryItems"));
			// Dress 003 is open and 004 is locked; 002 carries the selection mark because it is
			// the dress worn at the start.
			Assert.False(Shown("model_dressup_001_dress_003_01", "mLockekObj"));
			Assert.True(Shown("model_dressup_001_dress_004_01", "mLockekObj"));
			Assert.True(Shown("model_dressup_001_dress_002_01", "mSelectObj"));
			Assert.NotNull(EngineHost.FindByPath(Items + "model_dressup_001_dress_001_01/mTargetImage").GetComponent<Image>().sprite);
			// Listing the category leaves no new-item step pending.
			Assert.False(ctx.Get<GameData>().processNewCategoryItem);
		}

		[Theory]
		[InlineData("none", true, false)]
		[InlineData("bundle", false, false)]
		[InlineData("video", false, true)]
		public void DefaultLockedItemIsOpenedByTheBundleOrOffersAVideo(string owned, bool locked, bool getFree)
		{
			GameContext ctx = GameHost.Start();
			// Ownership or a ready rewarded ad is set up before the scene is entered. Expected
			// states of dress 005: none shows the lock and no video offer; bundle shows neither;
			// video hides the lock and shows the get-free mark.
			if (owned == "bundle") ctx.Own(GameProductId.DressupItem);
			if (owned == "video") ((RewardedAdsStandIn)ctx.Get<IRewardedAds>()).MakeAdReady();
			ctx.Go(GameSceneID.Dress, 3f);
			Assert.Equal(locked, Shown("model_dressup_001_dress_005_01", "mLockekObj"));
			Assert.Equal(getFree, Shown("model_dressup_001_dress_005_01", "mGetFreeObj"));
		}

		[Fact]
		public void TappingALockedItemOpensTheStoreAndKeepsTheDress()
		{
			GameContext ctx = EnterDressup();
			int store = 0;
			// Counts mini-store requests, so the assertion checks that one tap asks for the store
			// exactly once.
			ctx.Get<GameShowMiniStoreSignal>().AddListener(b => store++);
			TapItem("model_dressup_001_dress_004_01");
			Assert.Equal(1, store);
			// The locked tap leaves the worn dress at 002.
			Assert.Equal("model_dressup_001_dress_002_01", Worn(ctx, AssetCategoryType.Dressup_Dress));
		}

		[Fact]
		public void TappingAnItemPutsItOnInPlaceOfTheWornOne()
		{
			GameContext ctx = EnterDressup();
			int answers = 0;
			// Counts bundle answers, which shows the tapped item's bundles were loaded exactly
			// once.
			ctx.Get<ResultClothAssetBundleSignal>().AddListener(d => answers++);
			TapItem("model_dressup_001_dress_003_01");
			TallenorAssetData worn = ctx.Get<GamePlayerDressController>().mCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Dress);
			Assert.Equal("model_dressup_001_dress_003_01", worn.targetAssetId);
			// Its bundles answered once: its model is worn with its material.
			Assert.Equal(1, answers);
			// The worn dress has exactly one skinned mesh, and it carries a material; nothing is
			// left in the download list.
			Assert.IsType<Material>(Assert.Single(worn.targetSMRs).sharedMaterial);
			Assert.Empty(ctx.Get<GamePlayerDressController>().GetListDownloadIds);
			Assert.True(Shown("model_dressup_001_dress_003_01", "mSelectObj"));
			Assert.False(Shown("model_dressup_001_dress_002_01", "mSelectObj"));
		}

		[Fact]
		public void TappingTheWornItemBringsBackTheRoleDesignItem()
		{
			GameContext ctx = EnterDressup();
			TapItem("model_dressup_001_dress_003_01");
			// The second tap on the same, now worn, item takes it off, and the role's design dress
			// 002 comes back.
			TapItem("model_dressup_001_dress_003_01");
			Assert.Equal("model_dressup_001_dress_002_01", Worn(ctx, AssetCategoryType.Dressup_Dress));
		}

		[Fact]
		public void TappingATabListsItsItemsAndShowsTheTabSelected()
		{
			EnterDressupAndSelect();
			Tap(Tabs + "Dressup_Hair", 1f);
			string[] hair = Children("Gride_CategoryItems");
			// The hair tab lists nine items, all with the hair prefix.
			Assert.Equal(9, hair.Length);
			Assert.All(hair, id => Assert.StartsWith("model_dressup_001_hair_", id));
			GameDressupCategoryView tab = EngineHost.FindByPath(Tabs + "Dressup_Hair").GetComponent<GameDressupCategoryView>();
			// The tapped tab's Image shows its selected sprite, while the dress tab's Image has no
			// sprite.
			Assert.Same(tab.selectSpriteBG, tab.GetComponent<Image>().sprite);
			Assert.Null(EngineHost.FindByPath(Tabs + "Dressup_Dress").GetComponent<Image>().sprite);
		}

		// A tap on a worn garment, through the gesture plug-in's tap, opens the garment's category.
		[Fact]
		public void TappingAWornGarmentSwitchesToItsCategory()
		{
			EnterDressupAndSelect();
			// The garment is tapped on the character's own model, not in the grid. The two seconds
			// let the category switch and the grid refill finish.
			Tap("MainCharacter_Parent/MainCharacter/model_dressup_001_shoes_001_01", 2f);
			Assert.Contains("model_dressup_001_shoes_001_01", Children("Gride_CategoryItems"));
			Assert.All(Children("Gride_CategoryItems"), id => Assert.StartsWith("model_dressup_001_shoes_", id));
		}

		[Fact]
		public void PickingAnotherGirlDressesHer()
		{
			GameContext ctx = EnterDressupAndSelect("Kelly");
			TapItem("model_dressup_001_dress_003_01");
			// Kelly is the character under Stooge_2; the pick dresses her, and the main character
			// keeps dress 002.
			TallenorAssetData kelly = EngineHost.FindByPath("Stooge_2_Parent/Stooge_2").GetComponent<GameCharacterController>().GetDressupStatusRef(AssetCategoryType.Dressup_Dress);
			Assert.Equal("model_dressup_001_dress_003_01", kelly.targetAssetId);
			Assert.Equal("model_dressup_001_dress_002_01", Worn(ctx, AssetCategoryType.Dressup_Dress));
		}

		[Fact]
		public void ATopReplacesTheDressAndBringsTheBasicBottom()
		{
			GameContext ctx = EnterDressupAndSelect();
			Tap(Tabs + "Dressup_Tops", 1f);
			Assert.Equal(4, Children("Gride_CategoryItems").Length);
			TapItem("model_dressup_001_top_002_01");
			Assert.Equal("model_dressup_001_top_002_01", Worn(ctx, AssetCategoryType.Dressup_Tops));
			// Putting on a top brings in basic bottom 001 and empties the dress slot.
			Assert.Equal("model_dressup_001_bottom_001_01", Worn(ctx, AssetCategoryType.Dressup_Bottoms));
			Assert.Null(Worn(ctx, AssetCategoryType.Dressup_Dress));
		}

		[Fact]
		public void AnOutfitBringsItsOwnHairAndHairThenTakesTheOutfitOff()
		{
			GameContext ctx = EnterDressupAndSelect();
			Tap(Tabs + "Dressup_Outfit", 1f);
			TapItem("model_dressup_001_outfit_001_01");
			Assert.Equal("model_dressup_001_outfit_001_01", Worn(ctx, AssetCategoryType.Dressup_Outfit));
			// The outfit brings its own hair, 004, and removes the dress.
			Assert.Equal("model_dressup_001_hair_004_01", Worn(ctx, AssetCategoryType.Dressup_Hair));
			Assert.Null(Worn(ctx, AssetCategoryType.Dressup_Dress));
			Tap(Tabs + "Dressup_Hair", 1f);
			TapItem("model_dressup_001_hair_006_01");
			Assert.Equal("model_dressup_001_hair_006_01", Worn(ctx, AssetCategoryType.Dressup_Hair));
			// Choosing another hair takes the outfit off and brings back the design dress 002.
			Assert.Null(Worn(ctx, AssetCategoryType.Dressup_Outfit));
			Assert.Equal("model_dressup_001_dress_002_01", Worn(ctx, AssetCategoryType.Dressup_Dress));
		}

		// First play: a girl picked and dressed, Done goes on to the party, the tutorial's way; once the party is left, Done opens
		// the girl picker and the picker's Done goes on to the make-up.
		[Fact]
		public void DoneLeadsToThePartyInTheTutorialThenToThePickerAndTheMakeup()
		{
			GameContext ctx = EnterDressupAndSelect();
			TapItem("model_dressup_001_dress_003_01");
			// On the first play Done leads straight to the party; eight seconds cover the
			// transition.
			Tap("Dressup/Canvas/DressupNext", 8f);
			Assert.Equal("Party", EngineHost.CurrentScene);
			ctx.Go(GameSceneID.Dress, 3f);
			Tap("Dressup/Canvas/SelectKelly", 3f);
			Tap("Dressup/Canvas/DressupNext", 1f);
			// After the party, Done on the dress step only opens the picker, so the scene stays at
			// SelectCharacter until the picker's Done is tapped.
			Assert.Equal(SceneProgress.SelectCharacter, ctx.Get<GameData>().curSceneProcess);
			Tap("Dressup/Canvas/SelectRoleNext", 8f);
			Assert.Equal("MakeUp", EngineHost.CurrentScene);
		}

		[Fact]
		public void ATabTappedBeforeAnyPickListsItsItems()
		{
			EnterDressup();
			// Without a girl picked first, the hair tab still lists all nine hair items.
			Tap(Tabs + "Dressup_Hair", 1f);
			Assert.Equal(9, Children("Gride_CategoryItems").Length);
		}
	}
}
