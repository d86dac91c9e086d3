using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class RoleTests
	{
		[Fact]
		public void RoleDressesTheDollGivesItsFaceAndReportsOnlyForTheCurrentRole()
		{
			GameContext context = GameHost.Start();
			int finished = 0;
			context.Get<GameDesignCharacterFinishedSignal>().AddListener(() => finished++);
			GameCharacterController doll = context.Get<GamePlayerDressController>().CreateNewCharaterTrans("Stooge_1", DressPersonType.tallenor, 0);

			context.Get<GameRoleSignal>().Dispatch(GameCharacterTypes.Kelly, doll, false);
			EngineHost.RunSeconds(3f);
			Assert.True(doll.IsAllClothReady);
			Assert.Equal("model_dressup_001_hair_001_01", doll.GetDressupStatusRef(AssetCategoryType.Dressup_Hair).targetAssetId);
			MegaMorph morph = System.Array.Find(doll.mCharacterTrans.GetComponentsInChildren<MegaMorph>(), m => m.name == "model_basic_001_head_001");
			Assert.Equal(100f, morph.GetPercent(1));
			Assert.Equal(0, finished);

			context.Get<GameRoleSignal>().Dispatch(GameCharacterTypes.Kelly, doll, true);
			EngineHost.RunSeconds(3f);
			Assert.Equal(1, finished);
		}
	}
}
