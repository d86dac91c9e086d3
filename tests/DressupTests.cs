using System.IO;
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
		const string Items = "Gride_CategoryItems/";
		const string Tabs = "Gride - BigCategory/";

		// Starts the game and enters the dress-up scene.
		static GameContext EnterDressup()
		{
			GameContext ctx = GameHost.Start();
			ctx.Go(GameSceneID.Dress, 3f);
			return ctx;
		}

		// Picks a girl on the select screen.
		static GameContext EnterDressupAndSelect(string girl = "Bella")
		{
			GameContext ctx = EnterDressup();
			Tap("Dressup/Canvas/Select" + girl, 3f);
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
			return worn == null ? null : worn.targetAssetId;
		}

		static void TapItem(string id)
		{
			Tap(Items + id, 1f);
		}

		static bool Shown(string id, string part)
		{
			return EngineHost.FindByPath(Items + id + "/" + part).activeSelf;
		}

		static string[] Children(string path)
		{
			return EngineHost.FindByPath(path).transform.GetChildren().Select(t => t.name).ToArray();
		}

		[Fact]
		public void CategoryMenuIsRebuiltForTheScene()
		{
			GameContext ctx = GameHost.Start();
			ctx.Get<CreateUICategorySignal>().Dispatch(GameSceneID.Dress);
			EngineHost.RunFrames(2);
			ctx.Get<CreateUICategorySignal>().Dispatch(GameSceneID.MakeUp);
			EngineHost.RunFrames(2);
			string[] makeup = ctx.Get<GameData>().SceneUIBigCategoryGroup.Where(c => c.targetSceneId == GameSceneID.MakeUp).Select(c => c.categoryName).ToArray();
			Assert.NotEmpty(makeup);
			Assert.Equal(makeup, Children("Gride - BigCategory"));
		}

		[Theory]
		[InlineData(GameSceneID.Dress, 900f)]	// 7 buttons: 7*120 + 6*10
		[InlineData(GameSceneID.Nail, 700f)]	// 5 buttons: 640, raised to the 700 floor
		public void CategoryGridHeightFollowsTheButtonCount(GameSceneID scene, float height)
		{
			GameContext ctx = GameHost.Start();
			GridLayoutGroup grid = GameObject.Find("Gride - BigCategory").GetComponent<GridLayoutGroup>();
			grid.cellSize = new Vector2(120f, 120f);
			grid.spacing = new Vector2(10f, 10f);
			ctx.Get<CreateUICategorySignal>().Dispatch(scene);
			Assert.Equal(height, grid.GetComponent<RectTransform>().GetHeight());
		}

		[Fact]
		public void CategoryItemsAreListedInOrderWithTheirLocks()
		{
			GameContext ctx = EnterDressup();
			Assert.Equal(new[] { "model_dressup_001_dress_001_01", "model_dressup_001_dress_002_01", "model_dressup_001_dress_003_01",
				"model_dressup_001_dress_004_01", "model_dressup_001_dress_005_01" }, Children("Gride_CategoryItems"));
			Assert.False(Shown("model_dressup_001_dress_003_01", "mLockekObj"));
			Assert.True(Shown("model_dressup_001_dress_004_01", "mLockekObj"));
			Assert.True(Shown("model_dressup_001_dress_002_01", "mSelectObj"));
			Assert.NotNull(EngineHost.FindByPath(Items + "model_dressup_001_dress_001_01/mTargetImage").GetComponent<Image>().sprite);
			Assert.False(ctx.Get<GameData>().processNewCategoryItem);
		}

		[Theory]
		[InlineData("none", true, false)]
		[InlineData("bundle", false, false)]
		[InlineData("video", false, true)]
		public void DefaultLockedItemIsOpenedByTheBundleOrOffersAVideo(string owned, bool locked, bool getFree)
		{
			GameContext ctx = GameHost.Start();
			if (owned == "bundle") ctx.Get<InventoryStateModel>().SetQuantity(ctx.Get<GameData>().GetProductBundleIdentifier(GameProductId.DressupItem), 1);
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
			ctx.Get<GameShowMiniStoreSignal>().AddListener(b => store++);
			TapItem("model_dressup_001_dress_004_01");
			Assert.Equal(1, store);
			Assert.Equal("model_dressup_001_dress_002_01", Worn(ctx, AssetCategoryType.Dressup_Dress));
		}

		[Fact]
		public void TappingAnItemPutsItOnInPlaceOfTheWornOne()
		{
			GameContext ctx = EnterDressup();
			TapItem("model_dressup_001_dress_003_01");
			Assert.Equal("model_dressup_001_dress_003_01", Worn(ctx, AssetCategoryType.Dressup_Dress));
			Assert.True(Shown("model_dressup_001_dress_003_01", "mSelectObj"));
			Assert.False(Shown("model_dressup_001_dress_002_01", "mSelectObj"));
		}

		[Fact]
		public void TappingTheWornItemBringsBackTheRoleDesignItem()
		{
			GameContext ctx = EnterDressup();
			TapItem("model_dressup_001_dress_003_01");
			TapItem("model_dressup_001_dress_003_01");
			Assert.Equal("model_dressup_001_dress_002_01", Worn(ctx, AssetCategoryType.Dressup_Dress));
		}

		[Fact]
		public void TappingATabListsItsItemsAndShowsTheTabSelected()
		{
			EnterDressupAndSelect();
			Tap(Tabs + "Dressup_Hair", 1f);
			string[] hair = Children("Gride_CategoryItems");
			Assert.Equal(9, hair.Length);
			Assert.All(hair, id => Assert.StartsWith("model_dressup_001_hair_", id));
			GameDressupCategoryView tab = EngineHost.FindByPath(Tabs + "Dressup_Hair").GetComponent<GameDressupCategoryView>();
			Assert.Same(tab.selectSpriteBG, tab.GetComponent<Image>().sprite);
			Assert.Null(EngineHost.FindByPath(Tabs + "Dressup_Dress").GetComponent<Image>().sprite);
		}

		// A tap on a worn garment, through the gesture plug-in's tap, opens the garment's category.
		[Fact]
		public void TappingAWornGarmentSwitchesToItsCategory()
		{
			EnterDressupAndSelect();
			Tap("MainCharacter_Parent/MainCharacter/model_dressup_001_shoes_001_01", 2f);
			Assert.Contains("model_dressup_001_shoes_001_01", Children("Gride_CategoryItems"));
			Assert.All(Children("Gride_CategoryItems"), id => Assert.StartsWith("model_dressup_001_shoes_", id));
		}

		[Fact]
		public void PickingAnotherGirlDressesHer()
		{
			GameContext ctx = EnterDressupAndSelect("Kelly");
			TapItem("model_dressup_001_dress_003_01");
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
			Assert.Equal("model_dressup_001_hair_004_01", Worn(ctx, AssetCategoryType.Dressup_Hair));
			Assert.Null(Worn(ctx, AssetCategoryType.Dressup_Dress));
			Tap(Tabs + "Dressup_Hair", 1f);
			TapItem("model_dressup_001_hair_006_01");
			Assert.Equal("model_dressup_001_hair_006_01", Worn(ctx, AssetCategoryType.Dressup_Hair));
			Assert.Null(Worn(ctx, AssetCategoryType.Dressup_Outfit));
			Assert.Equal("model_dressup_001_dress_002_01", Worn(ctx, AssetCategoryType.Dressup_Dress));
		}

		[Fact]
		public void IconRequestIsAnsweredWithTheLoadedTexture()
		{
			GameContext ctx = GameHost.Start();
			TallenorAssetData result = null;
			ctx.Get<ResultAssetIconSignal>().AddListener(d => result = d);
			ctx.Get<RequestAssetIconSignal>().Dispatch(ctx.Get<ItemConfigModel>().GetTallenorAssetDataById("model_dressup_001_dress_001_01"));
			EngineHost.RunSeconds(0.5f);
			Assert.NotNull(result);
			Assert.IsType<Texture2D>(result.targetIcons[0]);
		}

		[Fact]
		public void AlbumPhotoIconIsReadFromItsFileAndAMissingFileLeavesItsSlotEmpty()
		{
			GameContext ctx = GameHost.Start();
			string png = Path.Combine(EngineHost.DataFolder, "photo.png");
			Directory.CreateDirectory(EngineHost.DataFolder);
			File.WriteAllBytes(png, new Texture2D(12, 7).EncodeToPNG());
			TallenorAssetData photo = new TallenorAssetData();
			photo.targetAssetId = "photo";
			photo.targetCategoryType = AssetCategoryType.Photo_AlbumImage;
			photo.targetIconPaths = new[] { png, Path.Combine(EngineHost.DataFolder, "gone.png") };
			TallenorAssetData result = null;
			ctx.Get<ResultAssetIconSignal>().AddListener(d => result = d);
			ctx.Get<RequestAssetIconSignal>().Dispatch(photo);
			EngineHost.RunSeconds(0.5f);
			Assert.Equal(12, result.targetIcons[0].width);
			Assert.Null(result.targetIcons[1]);
		}

		[Fact]
		public void MaterialRequestFillsOneSlotPerPath()
		{
			GameContext ctx = GameHost.Start();
			TallenorAssetData data = ctx.Get<ItemConfigModel>().GetTallenorAssetDataById("model_dressup_001_dress_001_01");
			data.targetMatPaths = new[] { "", data.targetMatPaths[0] };
			TallenorAssetData result = null;
			ctx.Get<ResultAssetMaterialSignal>().AddListener(d => result = d);
			ctx.Get<RequestAssetMaterialSignal>().Dispatch(data);
			EngineHost.RunSeconds(0.5f);
			Assert.Null(result.targetMats[0]);
			Assert.IsType<Material>(result.targetMats[1]);
		}

		[Fact]
		public void ClothBundleRequestIsAnsweredOnceWithModelAndMaterial()
		{
			GameContext ctx = GameHost.Start();
			int answers = 0;
			TallenorAssetData result = null;
			ctx.Get<ResultClothAssetBundleSignal>().AddListener(d => { answers++; result = d; });
			ctx.Get<RequestClothAssetBundleSignal>().Dispatch(ctx.Get<ItemConfigModel>().GetTallenorAssetDataById("model_dressup_001_dress_001_01"));
			EngineHost.RunSeconds(0.5f);
			Assert.Equal(1, answers);
			Assert.IsType<Material>(result.targetMats[0]);
			Assert.Single(result.targetTempBones);
			Assert.Empty(ctx.Get<GamePlayerDressController>().GetListDownloadIds);
		}

		[Fact]
		public void ATabTappedBeforeAnyPickListsItsItems()
		{
			EnterDressup();
			Tap(Tabs + "Dressup_Hair", 1f);
			Assert.Equal(9, Children("Gride_CategoryItems").Length);
		}
	}
}
