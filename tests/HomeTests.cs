using System.IO;
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Zenmenia.Tests
{
	public class HomeTests
	{
		static readonly GameCharacterTypes[] Roles = { GameCharacterTypes.Ada, GameCharacterTypes.Bella, GameCharacterTypes.Kelly, GameCharacterTypes.Regina };

		// Opens the role-pick scene from the map. The scene holds its camera facing the four girls, a UI root with one
		// character view per girl and the button that moves on once the outfit is done, as the project's scene does.
		static GameContext EnterHome(string pDataFolder = null)
		{
			GameContext ctx = GameHost.Start(pDataFolder);
			ctx.Go(GameSceneID.Map);
			EngineHost.SceneLoaded += pName =>
			{
				if (pName != "Home") return;
				EngineHost.FindByPath("Home").GetComponent<GameRoleSceneManager>().mainCamera.transform.position = new Vector3(1000f, 0f, -4f);
				GameObject tUi = EngineHost.FindByPath("Home/Canvas");
				tUi.tag = "sceneuiroot";
				foreach (GameCharacterTypes tRole in Roles) tUi.transform.Find(tRole.ToString()).gameObject.AddComponent<GameHomeCharacterView>().characterType = tRole;
				tUi.transform.Find("Play").gameObject.AddComponent<GameRoleDressAndLoadLevelButtonView>().targetSceneId = GameSceneID.Map;
			};
			ctx.Go(GameSceneID.Home, 10f);
			return ctx;
		}

		// Taps the middle of a girl's body where the scene's camera sees it.
		static void TapGirl(GameContext ctx, GameCharacterTypes pRole)
		{
			CapsuleCollider tBody = EngineHost.FindByPath(pRole + "_Parent/" + pRole).GetComponent<CapsuleCollider>();
			Camera tCamera = EngineHost.FindByPath("Home").GetComponent<GameRoleSceneManager>().mainCamera;
			ctx.Get<TapGestureSignal>().Dispatch(new TapGesture { Position = tCamera.WorldToScreenPoint(tBody.transform.TransformPoint(tBody.center)) });
		}

		static string Worn(GameCharacterController pDoll, AssetCategoryType pCategory)
		{
			TallenorAssetData tWorn = pDoll.GetDressupStatusRef(pCategory);
			return tWorn == null ? null : tWorn.targetAssetId;
		}

		[Fact]
		public void FourGirlsStandInTheirOwnOutfits()
		{
			GameContext ctx = EnterHome();
			GameData tData = ctx.Get<GameData>();
			foreach (GameCharacterTypes tRole in Roles)
			{
				GameObject tGirl = EngineHost.FindByPath(tRole + "_Parent/" + tRole);
				Assert.Equal(tRole, tGirl.GetComponent<GameRoleAnimControllerView>().gameCharacterTypes);
				Assert.Equal(tData.GameDesignDressInfos(tRole)[2], Worn(tGirl.GetComponent<GameCharacterController>(), AssetCategoryType.Dressup_Hair));
			}
			Assert.Same(ctx.Get<GamePlayerDressController>().mCharacterController, ctx.Get<GamePlayerDressController>().mCurCharacterController);
		}

		[Fact]
		public void TappingAGirlPicksHerDressesThePlayerAndMovesOn()
		{
			string tFolder = Path.Combine(Path.GetTempPath(), "zenmenia-tests", Path.GetRandomFileName());
			GameContext ctx = EnterHome(tFolder);
			GameData tData = ctx.Get<GameData>();
			TapGirl(ctx, GameCharacterTypes.Kelly);
			Assert.Equal(GameCharacterTypes.Kelly, tData.curRole);
			EngineHost.RunSeconds(5f);
			Assert.Equal("model_dressup_001_hair_001_01", Worn(ctx.Get<GamePlayerDressController>().mCharacterController, AssetCategoryType.Dressup_Hair));
			Assert.Equal("Map", EngineHost.CurrentScene);
			Assert.Contains("model_dressup_001_hair_001_01", GameHost.Start(tFolder).Get<GameRecordStateModel>().GetCharacterRecordData.GetRecordClothesList());
		}

		[Fact]
		public void TappingTheCurrentGirlChangesNothingAndLeavesThePickOpen()
		{
			GameContext ctx = EnterHome();
			string tRecord = ctx.Get<GameRecordStateModel>().GetCharacterRecordData.ToJsonString();
			TapGirl(ctx, GameCharacterTypes.Bella);
			EngineHost.RunSeconds(5f);
			Assert.Equal(GameCharacterTypes.Bella, ctx.Get<GameData>().curRole);
			Assert.Equal("Home", EngineHost.CurrentScene);
			Assert.Equal(tRecord, ctx.Get<GameRecordStateModel>().GetCharacterRecordData.ToJsonString());
			TapGirl(ctx, GameCharacterTypes.Regina);
			Assert.Equal(GameCharacterTypes.Regina, ctx.Get<GameData>().curRole);
		}

		[Fact]
		public void MapHeadShowsThePickedGirl()
		{
			GameContext ctx = GameHost.Start();
			ctx.Get<GameData>().curRole = GameCharacterTypes.Regina;
			RoleHeadData[] tHeads = Roles.Select(r => new RoleHeadData { roleType = r, sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero) }).ToArray();
			Image tHead = null;
			EngineHost.SceneLoaded += pName =>
			{
				if (pName != "Map") return;
				tHead = EngineHost.FindByPath("Map/Canvas/Head").AddComponent<Image>();
				tHead.gameObject.AddComponent<GameMapCharacterChooseView>().roleDatas = tHeads;
			};
			ctx.Go(GameSceneID.Map);
			Assert.Same(tHeads[3].sprite, tHead.overrideSprite);
		}
	}
}
