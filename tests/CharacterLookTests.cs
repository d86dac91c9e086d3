using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class CharacterLookTests
	{
		private static Color Tint(GameCharacterController pCharacter, string pName)
		{
			foreach (SkinnedMeshRenderer tPart in pCharacter.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>())
				if (tPart.name == pName) return tPart.material.color;
			return Color.clear;
		}

		// Nothing in the game sends the skin colour signal; it is the only way into the command, so the test sends it, to the
		// girl that the map dresses from her bundles.
		[Fact]
		public void SkinColourTintsOnlyHeadAndBody()
		{
			GameContext ctx = GameHost.Start();
			ctx.Go(GameSceneID.Map);
			GameCharacterController tCharacter = ctx.Get<GamePlayerDressController>().mCharacterController;
			Color tHair = Tint(tCharacter, "model_dressup_001_hair_013_01");
			ctx.Get<GameDesignSkinColorByColorSignal>().Dispatch(GameCharacterTypes.Bella, tCharacter);
			Assert.Equal(Color.red, Tint(tCharacter, "model_basic_001_head_001"));
			Assert.Equal(Color.red, Tint(tCharacter, "model_basic_001_body_001"));
			Assert.Equal(tHair, Tint(tCharacter, "model_dressup_001_hair_013_01"));
		}
	}
}
