using System.Linq;
using TabTale.Publishing;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class NailTests
	{
		const string Items = "Nail/ItemScroll/Gride_CategoryItems/";
		static readonly Color32 Pink = new Color32(240, 150, 170, 255);

		// Opens the nail salon from the map; the example's table gives its scene and prefabs what they hold.
		static GameContext OpenNail()
		{
			GameContext ctx = GameHost.Start();
			ctx.Go(GameSceneID.Map);
			ctx.Go(GameSceneID.Nail, 10f);
			Assert.Equal("Nail", EngineHost.CurrentScene);
			// The UI camera maps one unit to one screen pixel, as the scene's does.
			Camera tUI = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
			tUI.orthographic = true;
			tUI.orthographicSize = 384f;
			return ctx;
		}

		static GameObject Prefab(string pPath)
		{
			return (GameObject)Resources.Load(pPath, typeof(GameObject));
		}

		static GameObject Child(Transform pParent, string pName)
		{
			GameObject tChild = new GameObject(pName);
			tChild.transform.SetParent(pParent, false);
			return tChild;
		}

		// The hand model's five fingers, as its prefab holds them: one above another before the camera, each with its nail
		// mesh (pink) at the tip, its nail collider just behind, and to its right its ring collider with both hands' ring anchors.
		static void AddHand(GameContext ctx)
		{
			Transform tCharacter = ctx.Get<GamePlayerDressController>().mCharacterTrans;
			Transform tCam = Camera.main.transform;
			for (int i = 1; i <= 5; i++)
			{
				Transform tFinger = Child(tCharacter, "finger0" + i).transform;
				tFinger.position = tCam.position + tCam.rotation * new Vector3(0f, (3 - i) * 0.08f, 0.6f);
				tFinger.rotation = tCam.rotation;
				tFinger.localScale = Vector3.one * 0.05f;
				Transform tNail = tCharacter.Find("nail_nail_item_00" + i);
				tNail.SetParent(tFinger, false);
				tNail.GetComponent<SkinnedMeshRenderer>().material.mainTexture = Solid(Pink);
				FingerCollider(tFinger, "nail_collider0" + i, new Vector3(0f, 0f, 0.2f), AssetCategoryType.Nail_Shape);
				GameObject tRing = FingerCollider(tFinger, "ring_collider0" + i, new Vector3(2f, 0f, 0.2f), AssetCategoryType.Nail_Ring);
				NailRingObject tAnchors = tRing.AddComponent<NailRingObject>();
				tAnchors.m_LeftRingObj = Child(tRing.transform, "left");
				tAnchors.m_RightRingObj = Child(tRing.transform, "right");
			}
		}

		static GameObject FingerCollider(Transform pFinger, string pName, Vector3 pLocal, AssetCategoryType pType)
		{
			GameObject tGo = Child(pFinger, pName);
			tGo.transform.localPosition = pLocal;
			tGo.AddComponent<MeshCollider>();
			tGo.AddComponent<NailColliderObject>().m_NailCategoryType = pType;
			return tGo;
		}

		static Texture2D Solid(Color32 pColor)
		{
			Texture2D tTex = new Texture2D(64, 64);
			tTex.SetPixels32(Enumerable.Repeat(pColor, 64 * 64).ToArray());
			tTex.Apply();
			return tTex;
		}

		static void ShowTab(string pName)
		{
			EngineHost.Tap(EngineHost.FindByPath("Gride - BigCategory/" + pName));
			EngineHost.RunSeconds(2f);
		}

		// Drags the item in from the right until its tip (45 pixels up and left of the finger) is over the object.
		static void DragOnto(string pItem, string pTarget)
		{
			Vector3 tScreen = Camera.main.WorldToScreenPoint(GameObject.Find(pTarget).transform.position);
			Vector2 tTo = new Vector2(tScreen.x + 45f, tScreen.y - 45f);
			EngineHost.Drag(EngineHost.FindByPath(Items + pItem), tTo + new Vector2(400f, 0f), tTo, 40);
			EngineHost.RunSeconds(2f);
		}

		static string[] Children(string pPath)
		{
			return EngineHost.FindByPath(pPath.TrimEnd('/')).transform.GetChildren().Select(t => t.name).ToArray();
		}

		static string Worn(GameContext ctx, AssetCategoryType pCategory)
		{
			return ctx.Get<GamePlayerDressController>().mCurCharacterController.GetDressupStatusRef(pCategory).targetAssetId;
		}

		static Color32 NailCentre(string pModel)
		{
			Texture2D tTex = (Texture2D)GameObject.Find(pModel).GetComponent<SkinnedMeshRenderer>().material.mainTexture;
			return tTex.GetPixel(tTex.width / 2, tTex.height / 2);
		}

		[Fact]
		public void SalonOffersItsFiveTabsAndListsTheShapesWithThePaidOnesLocked()
		{
			OpenNail();
			Assert.Equal(new[] { "Nail_Shape", "Nail_Color", "Nail_Pattern", "Nail_Ring", "Nail_Accessories" }, Children("Gride - BigCategory"));
			Assert.Equal(Enumerable.Range(1, 6).Select(i => "nail_nailshape_item_00" + i).ToArray(), Children(Items));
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
			Transform[] tShown = EngineHost.FindByPath(Items.TrimEnd('/')).transform.GetChildren().ToArray();
			ShowTab("Nail_Color");
			Assert.Equal(6, tShown.Length);
			Assert.True(tShown.SequenceEqual(EngineHost.FindByPath(Items.TrimEnd('/')).transform.GetChildren()), "the shown items stay");
		}

		[Fact]
		public void PolishDraggedOverANailPaintsThatNailOnly()
		{
			GameContext ctx = OpenNail();
			ShowTab("Nail_Color");
			AddHand(ctx);
			DragOnto("nail_nailpolish_item_002", "nail_nail_item_003");
			Color32 tPainted = NailCentre("nail_nail_item_003");
			Assert.True(tPainted.g > Pink.g && tPainted.b > Pink.b, "the blank-white polish lightens the nail: " + tPainted);
			foreach (int i in new[] { 1, 2, 4, 5 }) Assert.Equal(Pink, NailCentre("nail_nail_item_00" + i));
		}

		[Fact]
		public void ShapeDroppedOnANailSwapsThatFingersModelKeepingItsPolish()
		{
			GameContext ctx = OpenNail();
			AddHand(ctx);
			GameData gameData = ctx.Get<GameData>();
			DragOnto("nail_nailshape_item_002", "nail_collider03");
			// Shape 2 on finger 3 is model slot 1 * 5 + 2, the eighth.
			Assert.Equal("nail_nail_item_008", gameData.getCurShapeId("nail_collider03"));
			Assert.Equal("nail_nail_item_008", Worn(ctx, AssetCategoryType.Nail_Nail_3));
			Assert.Equal("nail_nail_item_001", Worn(ctx, AssetCategoryType.Nail_Nail_1));
			Assert.Equal("nail_nail_item_001", gameData.getCurShapeId("nail_collider01"));
			Assert.Equal(Pink, NailCentre("nail_nail_item_008"));
		}

		[Theory]
		[InlineData("nail_ring_item_002", 2, "ring_002", 1.19f)]
		[InlineData("nail_ring_item_000", 5, null, 0f)]
		public void RingDroppedOnAFingerReplacesThatFingersRingAndIsRecorded(string pRing, int pFinger, string pModel, float pScale)
		{
			GameContext ctx = OpenNail();
			ShowTab("Nail_Ring");
			AddHand(ctx);
			// The ring models are meshes, as the project's are.
			Prefab("Nail/Ring/models/ring_001").AddComponent<MeshRenderer>();
			Prefab("Nail/Ring/models/ring_002").AddComponent<MeshRenderer>();
			string tFinger = "ring_collider0" + pFinger;
			DragOnto("nail_ring_item_001", tFinger);
			DragOnto(pRing, tFinger);
			GameData gameData = ctx.Get<GameData>();
			Assert.Equal(pRing, gameData.getCurRingId(tFinger));
			Assert.Equal("nail_ring_item_000", gameData.getCurRingId("ring_collider01"));
			NailRingObject tAnchors = GameObject.Find(tFinger).GetComponent<NailRingObject>();
			Transform[] tLeft = tAnchors.m_LeftRingObj.transform.GetChildren().ToArray();
			Transform[] tRight = tAnchors.m_RightRingObj.transform.GetChildren().ToArray();
			if (pModel == null)
			{
				Assert.Empty(tLeft);
				Assert.Empty(tRight);
				return;
			}
			Assert.StartsWith(pModel, Assert.Single(tLeft).name);
			Assert.StartsWith(pModel, Assert.Single(tRight).name);
			// The left hand's copy is mirrored; each finger has its own ring size.
			Assert.Equal(new Vector3(-pScale, pScale, pScale), tLeft[0].localScale);
			Assert.Equal(new Vector3(pScale, pScale, pScale), tRight[0].localScale);
		}

		[Fact]
		public void LockedShapeOpensTheStoreAndLeavesTheNailAsItWas()
		{
			GameContext ctx = OpenNail();
			AddHand(ctx);
			bool tStore = false;
			ctx.Get<GameShowMiniStoreSignal>().AddListener(b => tStore = true);
			DragOnto("nail_nailshape_item_005", "nail_collider01");
			Assert.True(tStore);
			Assert.Equal("nail_nail_item_001", ctx.Get<GameData>().getCurShapeId("nail_collider01"));
			Assert.Equal("nail_nail_item_001", Worn(ctx, AssetCategoryType.Nail_Nail_1));
		}

		[Fact]
		public void WatchedVideoUnlocksALockedRingForTheNextDrag()
		{
			GameContext ctx = OpenNail();
			((RewardedAdsStandIn)ctx.Get<IRewardedAds>()).MakeAdReady();
			ShowTab("Nail_Ring");
			AddHand(ctx);
			GameData gameData = ctx.Get<GameData>();
			GameObject tItem = EngineHost.FindByPath(Items + "nail_ring_item_004");
			Assert.True(tItem.transform.Find("mGetFreeObj").gameObject.activeSelf);
			// A short pull on the item plays the video, which takes over the screen and ends the touch.
			EngineHost.Drag(tItem, new Vector2(900f, 300f), new Vector2(840f, 300f), 6);
			EngineHost.RunSeconds(1f);
			Assert.False(EngineHost.FindByPath(Items + "nail_ring_item_004/mGetFreeObj").activeSelf);
			DragOnto("nail_ring_item_004", "ring_collider03");
			Assert.Equal("nail_ring_item_004", gameData.getCurRingId("ring_collider03"));
		}
	}
}
