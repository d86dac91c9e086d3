/*
 * Exercises the role-pick scene, Home. It checks that the four girls stand on screen in their own
 * hair, that a tap picks a girl, dresses the player and moves on to the map, and that a drag turns
 * a girl. Girl finds each girl by the path "<Role>_Parent/<Role>". OnScreen projects the centre of
 * her capsule collider through the scene's camera, so the drag test can start its drag on her
 * body. Worn returns null for an empty slot. The saving test restarts the game on the same data
 * folder and reads the record back.
 */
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
		/// <summary>
		/// The four roles the scene shows; the enum names double as object names in the scene
		/// paths.
		/// </summary>
		static readonly GameCharacterTypes[] Roles = { GameCharacterTypes.Ada, GameCharacterTypes.Bella, GameCharacterTypes.Kelly, GameCharacterTypes.Regina };

		// Opens the role-pick scene from the map.
		static GameContext EnterHome(string pDataFolder = null)
		{
			GameContext ctx = GameHost.Start(pDataFolder);
			// Ten seconds after the scene is asked for, to let the girls load and dress.
			ctx.Go(GameSceneID.Home, 10f);
			return ctx;
		}

		static GameObject Girl(GameCharacterTypes pRole)
		{
			return EngineHost.FindByPath(pRole + "_Parent/" + pRole);
		}

		// Where the scene's camera sees the middle of a girl's body.
		static Vector3 OnScreen(GameCharacterTypes pRole)
		{
			CapsuleCollider tBody = Girl(pRole).GetComponent<CapsuleCollider>();
			// TransformPoint turns the collider's local centre into world space;
			// WorldToScreenPoint then gives pixel x and y, which the tests keep within the screen.
			return EngineHost.FindByPath("Home").GetComponent<GameRoleSceneManager>().mainCamera.WorldToScreenPoint(tBody.transform.TransformPoint(tBody.center));
		}

		static void TapGirl(GameCharacterTypes pRole)
		{
			EngineHost.Tap(Girl(pRole));
			// Only one frame is run, so the pick itself can be checked before the scene moves on.
			EngineHost.RunFrames(1);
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
				GameObject tGirl = Girl(tRole);
				Assert.Equal(tRole, tGirl.GetComponent<GameRoleAnimControllerView>().gameCharacterTypes);
				// Index 2 of the role's design dress info is the hair id each girl is expected to
				// wear.
				Assert.Equal(tData.GameDesignDressInfos(tRole)[2], Worn(tGirl.GetComponent<GameCharacterController>(), AssetCategoryType.Dressup_Hair));
				Assert.InRange(OnScreen(tRole).x, 0f, Screen.width);
				Assert.InRange(OnScreen(tRole).y, 0f, Screen.height);
			}
			// On entry, the player's character and the current character are the same object.
			Assert.Same(ctx.Get<GamePlayerDressController>().mCharacterController, ctx.Get<GamePlayerDressController>().mCurCharacterController);
		}

		[Fact]
		public void TappingAGirlPicksHerDressesThePlayerAndMovesOn()
		{
			// A folder of its own, so that the restart at the end reads back the record this run
			// saved.
			string tFolder = Path.Combine(Path.GetTempPath(), "zenmenia-tests", Path.GetRandomFileName());
			GameContext ctx = EnterHome(tFolder);
			GameData tData = ctx.Get<GameData>();
			TapGirl(GameCharacterTypes.Kelly);
			Assert.Equal(GameCharacterTypes.Kelly, tData.curRole);
			EngineHost.RunSeconds(5f);
			Assert.Equal("model_dressup_001_hair_001_01", Worn(ctx.Get<GamePlayerDressController>().mCharacterController, AssetCategoryType.Dressup_Hair));
			Assert.Equal("Map", EngineHost.CurrentScene);
			// Starting again on the same folder shows that the picked hair was written to the
			// saved clothes list.
			Assert.Contains("model_dressup_001_hair_001_01", GameHost.Start(tFolder).Get<GameRecordStateModel>().GetCharacterRecordData.GetRecordClothesList());
		}

		[Fact]
		public void TappingTheCurrentGirlChangesNothingAndLeavesThePickOpen()
		{
			GameContext ctx = EnterHome();
			// Snapshot of the saved record as JSON; the test checks it is unchanged after Bella,
			// the current girl, is tapped.
			string tRecord = ctx.Get<GameRecordStateModel>().GetCharacterRecordData.ToJsonString();
			TapGirl(GameCharacterTypes.Bella);
			EngineHost.RunSeconds(5f);
			Assert.Equal(GameCharacterTypes.Bella, ctx.Get<GameData>().curRole);
			Assert.Equal("Home", EngineHost.CurrentScene);
			Assert.Equal(tRecord, ctx.Get<GameRecordStateModel>().GetCharacterRecordData.ToJsonString());
			TapGirl(GameCharacterTypes.Regina);
			// The scene stayed open, so a later tap on Regina still picks her.
			Assert.Equal(GameCharacterTypes.Regina, ctx.Get<GameData>().curRole);
		}

		[Fact]
		public void DraggingAGirlTurnsHerUntilReleased()
		{
			GameContext ctx = EnterHome();
			Transform tKelly = Girl(GameCharacterTypes.Kelly).transform;
			Vector2 tAt = OnScreen(GameCharacterTypes.Kelly);
			EngineHost.Drag(tKelly.gameObject, tAt, tAt + new Vector2(200f, 0f), 10);
			// A 200-pixel drag to the right in ten steps leaves Kelly turned to 270 degrees,
			// compared to one decimal place.
			Assert.Equal(270f, tKelly.localEulerAngles.y, 1);
			EngineHost.RunSeconds(1f);
			// One second after release she has turned back to 0.
			Assert.Equal(0f, tKelly.localEulerAngles.y, 1);
		}

		// The map's first visit shows the first tutorial tip; past the tutorial, a due invitation shows the invitation's tip.
		[Fact]
		public void MapShowsTheTutorialTipThenADueInvitation()
		{
			GameContext ctx = GameHost.Start();
			// Reads each tip's own active flag, in the order of the view's teachTips array.
			System.Func<bool[]> tShown = () => EngineHost.FindByPath("Map/Canvas").GetComponent<GameMapTeachTipView>().teachTips.Select(t => t.activeSelf).ToArray();
			ctx.Go(GameSceneID.Map);
			Assert.Equal(new[] { true, false, false }, tShown());
			ctx.Go(GameSceneID.Party);
			ctx.Go(GameSceneID.Map);
			Assert.Equal(new[] { false, false, false }, tShown());
			// Setting the next daily time to now makes the invitation due; one second lets the map
			// notice it.
			ctx.Get<GameRecordStateModel>().nextDailyTime = System.DateTime.Now;
			EngineHost.RunSeconds(1f);
			Assert.Equal(new[] { false, false, true }, tShown());
		}

		// The map that a pick moves on to shows the picked girl's portrait.
		[Fact]
		public void MapHeadShowsThePickedGirl()
		{
			EnterHome();
			TapGirl(GameCharacterTypes.Regina);
			EngineHost.RunSeconds(5f);
			GameObject tHead = EngineHost.FindByPath("Map/Canvas/Head");
			// Single fails the test unless exactly one entry is for Regina.
			RoleHeadData tRegina = tHead.GetComponent<GameMapCharacterChooseView>().roleDatas.Single(d => d.roleType == GameCharacterTypes.Regina);
			// The head's overrideSprite, not its base sprite, shows the picked girl.
			Assert.Same(tRegina.sprite, tHead.GetComponent<Image>().overrideSprite);
		}

		// A pick after a visit to the dress-up scene moves on with the new girl.
		[Fact]
		public void APickAfterDressupMovesOnWithTheNewGirl()
		{
			GameContext ctx = EnterHome();
			TapGirl(GameCharacterTypes.Kelly);
			EngineHost.RunSeconds(5f);
			ctx.Go(GameSceneID.Dress);
			ctx.Go(GameSceneID.Home, 10f);
			// A pick made after visiting the dress-up scene still leaves for the map and sets the
			// role.
			TapGirl(GameCharacterTypes.Regina);
			EngineHost.RunSeconds(5f);
			Assert.Equal("Map", EngineHost.CurrentScene);
			Assert.Equal(GameCharacterTypes.Regina, ctx.Get<GameData>().curRole);
		}
	}
}
