/*
 * Tests of the nail salon, driven through EngineHost as a user would: each test starts a fresh
 * game and opens the salon from the map with OpenNail, then taps tabs or drags items onto the
 * hand's colliders. Results are read back from several places: the scene hierarchy, the nail
 * textures, the worn asset of each dress-up category, and the ids GameData records per collider.
 * The helpers keep no state of their own, so the tests share only the engine's current scene.
 */
using System.Linq;
using TabTale;
using TabTale.Publishing;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class NailTests
	{
		/// <summary>
		/// The trailing slash lets item names be appended directly; Children and the shown-items
		/// test trim it before looking the path up.
		/// </summary>
		const string Items = "Nail/ItemScroll/Gride_CategoryItems/";
		/// <summary>
		/// Pink sits below white in green and blue, so a blank-white polish blended over it raises
		/// both channels, which the paint assertions check.
		/// </summary>
		static readonly Color32 Pink = new Color32(240, 150, 170, 255);

		// Opens the nail salon from the map; the example's table gives its scene and prefabs what they hold.
		static GameContext OpenNail()
		{
			GameContext ctx = GameHost.Start();
			// Ten seconds, run after the load is asked for, instead of the default five.
			ctx.Go(GameSceneID.Nail, 10f);
			// Checked here so a failed trip through the map fails at once, not as a missing object
			// later.
			Assert.Equal("Nail", EngineHost.CurrentScene);
			return ctx;
		}

		static void ShowTab(string pName)
		{
			EngineHost.Tap(EngineHost.FindByPath("Gride - BigCategory/" + pName));
			EngineHost.RunSeconds(2f);
		}

		// Drags the item in from the right until its tip (45 pixels up and left of the finger) is over the hand's collider.
		static void DragOnto(string pItem, string pCollider)
		{
			MeshCollider tCollider = GameObject.Find(pCollider).GetComponent<MeshCollider>();
			// Example: a collider centre on screen at (500, 300) gives a finger target of (545,
			// 255), putting the 45-pixel tip back on the centre; the drag starts 400 pixels to the
			// right, at (945, 255).
			Vector3 tScreen = Camera.main.WorldToScreenPoint(tCollider.transform.TransformPoint(tCollider.sharedMesh.bounds.center));
			Vector2 tTo = new Vector2(tScreen.x + 45f, tScreen.y - 45f);
			EngineHost.Drag(EngineHost.FindByPath(Items + pItem), tTo + new Vector2(400f, 0f), tTo, 40);
			EngineHost.RunSeconds(2f);
		}

		static string[] Children(string pPath)
		{
			// Names come back in hierarchy order, so the array comparisons below also check the
			// order.
			return EngineHost.FindByPath(pPath.TrimEnd('/')).transform.GetChildren().Select(t => t.name).ToArray();
		}

		static string Worn(GameContext ctx, AssetCategoryType pCategory)
		{
			return ctx.Get<GamePlayerDressController>().mCurCharacterController.GetDressupStatusRef(pCategory).targetAssetId;
		}

		static Color32 NailCentre(string pModel)
		{
			Texture2D tTex = (Texture2D)GameObject.Find(pModel).GetComponent<SkinnedMeshRenderer>().material.mainTexture;
			// Only the centre texel is sampled; integer division picks it on odd sizes.
			return tTex.GetPixel(tTex.width / 2, tTex.height / 2);
		}

		[Fact]
		public void SalonOffersItsFiveTabsAndListsTheShapesWithThePaidOnesLocked()
		{
			OpenNail();
			Assert.Equal(new[] { "Nail_Shape", "Nail_Color", "Nail_Pattern", "Nail_Ring", "Nail_Accessories" }, Children("Gride - BigCategory"));
			Assert.Equal(Enumerable.Range(1, 6).Select(i => "nail_nailshape_item_00" + i).ToArray(), Children(Items));
			// An active mLockekObj marks an item as locked: shape 4 is free, shape 5 is not.
			Assert.False(EngineHost.FindByPath(Items + "nail_nailshape_item_004/mLockekObj").activeSelf);
			Assert.True(EngineHost.FindByPath(Items + "nail_nailshape_item_005/mLockekObj").activeSelf);
		}

		[Fact]
		public void ColourTabReplacesTheListWithThePolishes()
		{
			OpenNail();
			ShowTab("Nail_Color");
			Assert.Equal(Enumerable.Range(1, 6).Select(i => "nail_nailpolish_item_00" + i).ToArray(), Children(Items));
		}

		[Fact]
		public void TappingTheTabAlreadyShownKeepsItsItems()
		{
			OpenNail();
			ShowTab("Nail_Color");
			// Transforms rather than names are kept, so the later SequenceEqual shows the same
			// objects stayed instead of being rebuilt with the same names.
			Transform[] tShown = EngineHost.FindByPath(Items.TrimEnd('/')).transform.GetChildren().ToArray();
			ShowTab("Nail_Color");
			Assert.Equal(6, tShown.Length);
			Assert.True(tShown.SequenceEqual(EngineHost.FindByPath(Items.TrimEnd('/')).transform.GetChildren()), "the shown items stay");
		}

		// The placeholder nails and polish are both blank white, so the nails' textures take a pink colour first for the polish to show.
		[Fact]
		public void PolishDraggedOverANailPaintsThatNailOnly()
		{
			OpenNail();
			ShowTab("Nail_Color");
			// All five nails are tinted, so each nail the polish should miss can be compared with
			// Pink afterwards.
			for (int i = 1; i <= 5; i++)
			{
				Texture2D tNail = (Texture2D)GameObject.Find("nail_nail_item_00" + i).GetComponent<SkinnedMeshRenderer>().material.mainTexture;
				tNail.SetPixels32(Enumerable.Repeat(Pink, tNail.width * tNail.height).ToArray());
			}
			DragOnto("nail_nailpolish_item_002", "nail_collider03");
			Color32 tPainted = NailCentre("nail_nail_item_003");
			Assert.True(tPainted.g > Pink.g && tPainted.b > Pink.b, "the blank-white polish lightens the nail: " + tPainted);
			foreach (int i in new[] { 1, 2, 4, 5 }) Assert.Equal(Pink, NailCentre("nail_nail_item_00" + i));
		}

		[Fact]
		public void ShapeDroppedOnANailSwapsThatFingersModelKeepingItsPolish()
		{
			GameContext ctx = OpenNail();
			GameData gameData = ctx.Get<GameData>();
			// The texture object is kept from before the swap; Assert.Same then proves the new
			// model took that very texture.
			Texture tPolish = GameObject.Find("nail_nail_item_002").GetComponent<SkinnedMeshRenderer>().material.mainTexture;
			DragOnto("nail_nailshape_item_002", "nail_collider02");
			// Shape 2 on finger 2 is model slot 1 * 5 + 2, the seventh.
			Assert.Equal("nail_nail_item_007", gameData.getCurShapeId("nail_collider02"));
			Assert.Equal("nail_nail_item_007", Worn(ctx, AssetCategoryType.Nail_Nail_2));
			Assert.Same(tPolish, GameObject.Find("nail_nail_item_007").GetComponent<SkinnedMeshRenderer>().material.mainTexture);
			foreach (int i in new[] { 1, 3, 4, 5 })
			{
				// Category arithmetic relies on the Nail_Nail_ values being consecutive: i = 3
				// gives Nail_Nail_1 + 2.
				Assert.Equal("nail_nail_item_00" + i, Worn(ctx, AssetCategoryType.Nail_Nail_1 + i - 1));
				Assert.Equal("nail_nail_item_00" + i, gameData.getCurShapeId("nail_collider0" + i));
			}
		}

		[Theory]
		[InlineData("nail_ring_item_002", 1, "ring_002", 1.15f)]
		[InlineData("nail_ring_item_000", 5, null, 0f)]
		public void RingDroppedOnAFingerReplacesThatFingersRingAndIsRecorded(string pRing, int pFinger, string pModel, float pScale)
		{
			GameContext ctx = OpenNail();
			ShowTab("Nail_Ring");
			string tFinger = "ring_collider0" + pFinger;
			// Ring 1 goes on first, so the second drop always replaces a ring already worn.
			DragOnto("nail_ring_item_001", tFinger);
			DragOnto(pRing, tFinger);
			GameData gameData = ctx.Get<GameData>();
			Assert.Equal(pRing, gameData.getCurRingId(tFinger));
			// Finger 3 is never touched in either case and reads ring 000.
			Assert.Equal("nail_ring_item_000", gameData.getCurRingId("ring_collider03"));
			NailRingObject tAnchors = GameObject.Find(tFinger).GetComponent<NailRingObject>();
			Transform[] tLeft = tAnchors.m_LeftRingObj.transform.GetChildren().ToArray();
			Transform[] tRight = tAnchors.m_RightRingObj.transform.GetChildren().ToArray();
			// With ring 000 neither hand's anchor holds a model.
			if (pModel == null)
			{
				Assert.Empty(tLeft);
				Assert.Empty(tRight);
				return;
			}
			// Assert.Single returns the only child, so this checks there is exactly one model per
			// hand before testing its name.
			Assert.StartsWith(pModel, Assert.Single(tLeft).name);
			Assert.StartsWith(pModel, Assert.Single(tRight).name);
			// The left hand's copy is mirrored; each finger has its own ring size.
			Assert.Equal(new Vector3(-pScale, pScale, pScale), tLeft[0].localScale);
			Assert.Equal(new Vector3(pScale, pScale, pScale), tRight[0].localScale);
		}

		// The item, held on the wrist, goes back once: its drag ends once (the tip hides), and the tip hides again as the finger lifts.
		[Fact]
		public void AccessoryDroppedOnTheWristIsWornAndItsItemGoesBackOnce()
		{
			GameContext ctx = OpenNail();
			ShowTab("Nail_Accessories");
			int tHidden = 0;
			// Only hide dispatches are counted, since a false flag adds one and a true flag adds
			// nothing.
			ctx.Get<ShowOrHideToolTipSignal>().AddListener((c, s) => tHidden += s ? 0 : 1);
			DragOnto("nail_accessories_item_001", "accessories_collider");
			Assert.Equal(2, tHidden);
			Assert.Equal("nail_accessories_item_001", Worn(ctx, AssetCategoryType.Nail_Accessories));
			Assert.Equal("nail_accessories_item_001", ctx.Get<GameData>().CurAccessoriesId);
		}

		// A locked shape, held on, opens one mini store and leaves the nail as it was; the store's Close leaves none, and the next
		// drag works.
		[Fact]
		public void LockedShapeOpensOneStoreAndLeavesTheNailAsItWas()
		{
			GameContext ctx = OpenNail();
			DragOnto("nail_nailshape_item_005", "nail_collider01");
			// Stores are counted among the scene roots by their clone name.
			GameObject[] tStores = EngineHost.Roots().Where(g => g.name == "MiniStorePrefab(Clone)").ToArray();
			Assert.Single(tStores);
			Assert.Equal("nail_nail_item_001", ctx.Get<GameData>().getCurShapeId("nail_collider01"));
			Assert.Equal("nail_nail_item_001", Worn(ctx, AssetCategoryType.Nail_Nail_1));
			EngineHost.Tap(tStores[0].transform.Find("Close").gameObject);
			// One frame lets the closed store go before the roots are checked again.
			EngineHost.RunFrames(1);
			Assert.DoesNotContain(EngineHost.Roots(), g => g.name == "MiniStorePrefab(Clone)");
			// Shows the cancelled locked drag left nothing that blocks the next drop.
			DragOnto("nail_nailshape_item_002", "nail_collider02");
			Assert.Equal("nail_nail_item_007", ctx.Get<GameData>().getCurShapeId("nail_collider02"));
		}

		[Fact]
		public void WatchedVideoUnlocksALockedRingForTheNextDrag()
		{
			GameContext ctx = OpenNail();
			((RewardedAdsStandIn)ctx.Get<IRewardedAds>()).MakeAdReady();
			ShowTab("Nail_Ring");
			GameData gameData = ctx.Get<GameData>();
			GameObject tItem = EngineHost.FindByPath(Items + "nail_ring_item_004");
			Assert.True(tItem.transform.Find("mGetFreeObj").gameObject.activeSelf);
			// A short pull on the item plays the video, which takes over the screen and ends the touch.
			EngineHost.Drag(tItem, new Vector2(900f, 300f), new Vector2(840f, 300f), 6);
			EngineHost.RunSeconds(1f);
			// Looked up again by path rather than through tItem, so the check reads the item as
			// the list now holds it.
			Assert.False(EngineHost.FindByPath(Items + "nail_ring_item_004/mGetFreeObj").activeSelf);
			DragOnto("nail_ring_item_004", "ring_collider03");
			Assert.Equal("nail_ring_item_004", gameData.getCurRingId("ring_collider03"));
		}
	}
}
