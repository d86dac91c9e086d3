using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class MakeupTests
	{
		const string Tool = "MakeUp/Canvas/DragTool";
		static readonly Color32 Skin = new Color32(200, 150, 120, 255);

		// The make-up opened from the map; the example's table gives its scene what it holds.
		static GameContext OpenMakeup()
		{
			GameContext ctx = GameHost.Start();
			ctx.Go(GameSceneID.MakeUp, 8f);
			return ctx;
		}

		static void Tap(string path)
		{
			EngineHost.Tap(EngineHost.FindByPath(path));
			EngineHost.RunSeconds(1f);
		}

		static Renderer Face()
		{
			return EngineHost.FindByPath("MainCharacter_Parent/MainCharacter/model_basic_001_head_001").GetComponent<Renderer>();
		}

		// The face's texture at the point of the screen that the main camera sees on it.
		static Color32 FaceAt(Vector2 point)
		{
			RaycastHit hit;
			Assert.True(Face().GetComponent<MeshCollider>().Raycast(Camera.main.ScreenPointToRay(point), out hit, Mathf.Infinity));
			Texture2D tex = (Texture2D)Face().material.mainTexture;
			return tex.GetPixel((int)(hit.textureCoord.x * tex.width), (int)(hit.textureCoord.y * tex.height));
		}

		// A paint tab's first item picked and its tool dragged across the face, from left to right. The placeholder face and paint
		// are both blank white, so the face's texture takes a skin colour first for the stroke to show.
		[Theory]
		[InlineData("Makeup_Lipstick", "makeup_lipstick_item_001", 113f)]
		[InlineData("Makeup_Cheek", "makeup_cheek_item_001", 99f)]
		public void ToolDraggedAcrossTheFacePaintsWhereItsTipWentAndScores(string tab, string item, float tip)
		{
			GameContext ctx = OpenMakeup();
			Texture2D bare = (Texture2D)Face().material.mainTexture;
			bare.SetPixels32(Enumerable.Repeat(Skin, bare.width * bare.height).ToArray());
			Tap("Gride - BigCategory/" + tab);
			Tap("Gride_CategoryItems/" + item);
			EngineHost.Drag(EngineHost.FindByPath(Tool), new Vector2(400f, 300f), new Vector2(600f, 300f), 30);
			EngineHost.RunSeconds(1f);
			// The tool's tip, where it paints, is held up and left of the finger at 45 degrees.
			Color32 painted = FaceAt(new Vector2(600f - tip, 300f + tip));
			Assert.True(painted.g > Skin.g && painted.b > Skin.b, "the blank-white paint lightens the face: " + painted);
			Assert.Equal(Skin, FaceAt(new Vector2(600f - tip, 100f)));
			Assert.Equal(200, ctx.Get<GameData>().MakeUpScore);
		}

		[Fact]
		public void LipstickTabShowsItsTipUntilTheFirstDrag()
		{
			OpenMakeup();
			Tap("Gride - BigCategory/Makeup_Lipstick");
			GameObject tip = EngineHost.FindByPath("MakeUp/Canvas/LipstickTip");
			Assert.True(tip.activeSelf);
			Assert.False(EngineHost.FindByPath("MakeUp/Canvas/CheekTip").activeSelf);
			Tap("Gride_CategoryItems/makeup_lipstick_item_001");
			Assert.True(tip.activeSelf);
			EngineHost.Drag(EngineHost.FindByPath(Tool), new Vector2(400f, 300f), new Vector2(600f, 300f), 10);
			Assert.False(tip.activeSelf);
		}

		[Fact]
		public void NextLeadsToTheNailSalon()
		{
			OpenMakeup();
			Tap("MakeUp/Canvas/MakeupNextButton");
			EngineHost.RunSeconds(5f);
			Assert.Equal("Nail", EngineHost.CurrentScene);
		}

		[Fact]
		public void TappingTwoEyebrowsSwapsTheWornOneAndTheLipstickTabListsLipsticks()
		{
			GameContext context = GameHost.Start();
			context.Go(GameSceneID.MakeUp);
			GameCharacterController girl = context.Get<GamePlayerDressController>().mCharacterController;
			foreach (string id in new[] { "makeup_eyebrow_item_004", "makeup_eyebrow_item_015" })
			{
				EngineHost.Tap(EngineHost.FindByPath("Gride_CategoryItems/" + id));
				EngineHost.RunSeconds(1f);
				Assert.Equal(id, girl.GetDressupStatusRef(AssetCategoryType.Makeup_Eyebrow).targetAssetId);
			}
			EngineHost.Tap(EngineHost.FindByPath("Gride - BigCategory/Makeup_Lipstick"));
			EngineHost.RunSeconds(1f);
			Assert.Equal(5, EngineHost.FindByPath("Gride_CategoryItems").transform.childCount);
			Assert.False(context.Get<GameData>().processNewCategoryItem);
		}
	}
}
