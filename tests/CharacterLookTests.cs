using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class CharacterLookTests
	{
		// The main character with the given parts under it, as its model holds them.
		private static GameCharacterController CharacterWith(GameContext ctx, params string[] pParts)
		{
			GameCharacterController tCharacter = ctx.Get<GamePlayerDressController>().CreateMainCharacter(true);
			Material tShared = new Material(Shader.Find("Standard"));
			foreach (string tName in pParts)
			{
				GameObject tPart = new GameObject(tName);
				tPart.AddComponent<SkinnedMeshRenderer>().sharedMaterial = tShared;
				tPart.transform.SetParent(tCharacter.mCharacterTrans);
			}
			EngineHost.RunFrames(1);
			return tCharacter;
		}

		private static Transform Part(GameCharacterController pCharacter, string pName)
		{
			foreach (Transform tPart in pCharacter.mCharacterTrans.GetComponentsInChildren<Transform>())
				if (tPart.name == pName) return tPart;
			return null;
		}

		[Fact]
		public void MorphSignalSetsTheChannelOfTheMatchingFacePart()
		{
			GameContext ctx = GameHost.Start();
			// The main character as her bundles give her: the head and the eye colour each hold a morph.
			GameCharacterController tCharacter = ctx.Get<GamePlayerDressController>().CreateMainCharacter(true);
			EngineHost.RunSeconds(2f);
			ctx.Get<GameMegaMorphSignal>().Dispatch(tCharacter, RoleMegaTypes.Eye, 2, 75f);
			Assert.Equal(75f, Part(tCharacter, "makeup_eyecolor_item_001").GetComponent<MegaMorph>().GetPercent(2));
			Assert.Equal(0f, Part(tCharacter, "model_basic_001_head_001").GetComponent<MegaMorph>().GetPercent(2));
		}

		[Fact]
		public void SkinColourTintsOnlyHeadAndBody()
		{
			GameContext ctx = GameHost.Start();
			GameCharacterController tCharacter = CharacterWith(ctx, "Model_Basic_001_Head_001", "model_basic_001_body_001", "hair_001");
			ctx.Get<GameDesignSkinColorByColorSignal>().Dispatch(GameCharacterTypes.Bella, tCharacter);
			Assert.Equal(Color.red, Part(tCharacter, "Model_Basic_001_Head_001").GetComponent<SkinnedMeshRenderer>().material.color);
			Assert.Equal(Color.red, Part(tCharacter, "model_basic_001_body_001").GetComponent<SkinnedMeshRenderer>().material.color);
			Assert.Equal(Color.white, Part(tCharacter, "hair_001").GetComponent<SkinnedMeshRenderer>().material.color);
		}
	}
}
