using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class RoleTests
	{
		static MegaMorph Morph(GameCharacterController pDoll, string pPart)
		{
			return System.Array.Find(pDoll.mCharacterTrans.GetComponentsInChildren<MegaMorph>(), m => m.name == pPart);
		}

		// The map dresses the player's girl as her role (Bella) with her face, each face part's weight on its own morph, and
		// reports her finished; the role-pick scene's girls get their roles' faces and report nothing.
		[Fact]
		public void MapDressesTheGirlAsHerRoleWithHerFaceAndOnlyTheCurrentRoleReports()
		{
			GameContext context = GameHost.Start();
			int finished = 0;
			context.Get<GameDesignCharacterFinishedSignal>().AddListener(() => finished++);
			context.Go(GameSceneID.Map);
			GameCharacterController girl = context.Get<GamePlayerDressController>().mCharacterController;
			Assert.Equal("model_dressup_001_hair_013_01", girl.GetDressupStatusRef(AssetCategoryType.Dressup_Hair).targetAssetId);
			Assert.Equal(100f, Morph(girl, "model_basic_001_head_001").GetPercent(0));
			Assert.Equal(100f, Morph(girl, "makeup_eyecolor_item_001").GetPercent(0));
			Assert.Equal(0f, Morph(girl, "makeup_eyecolor_item_001").GetPercent(1));
			Assert.Equal(1, finished);

			context.Go(GameSceneID.Home, 10f);
			Assert.Equal(100f, Morph(EngineHost.FindByPath("Kelly_Parent/Kelly").GetComponent<GameCharacterController>(), "model_basic_001_head_001").GetPercent(1));
			Assert.Equal(1, finished);
		}
	}
}
