using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class MakeupTests
	{
		static readonly Color32 Skin = new Color32(200, 150, 120, 255);
		static readonly Color32 Red = new Color32(255, 0, 0, 255);

		// A doll's head renderer two units in front of the main camera, facing it, with a readable skin texture.
		static SkinnedMeshRenderer Head(string name)
		{
			Transform cam = Camera.main.transform;
			GameObject holder = new GameObject("Doll");
			holder.transform.position = cam.position + cam.rotation * Vector3.forward * 2f;
			holder.transform.rotation = cam.rotation;
			GameObject head = new GameObject(name);
			head.transform.SetParent(holder.transform);
			SkinnedMeshRenderer renderer = head.AddComponent<SkinnedMeshRenderer>();
			renderer.sharedMesh = new Mesh();
			renderer.material = new Material(Shader.Find("Standard"));
			renderer.material.mainTexture = Solid(256, Skin);
			return renderer;
		}

		static Texture2D Solid(int size, Color32 color)
		{
			Texture2D tex = new Texture2D(size, size);
			Color32[] pixels = new Color32[size * size];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = color;
			tex.SetPixels32(pixels);
			tex.Apply();
			return tex;
		}

		static Vector3 ScreenPoint(Component target, float u, float v)
		{
			return Camera.main.WorldToScreenPoint(target.transform.TransformPoint(new Vector3(u - 0.5f, v - 0.5f, 0f)));
		}

		// The game started, a head made the face paint target, and a red lipstick set up through the game's signal.
		static GameMakeupController LipstickOn(out SkinnedMeshRenderer head)
		{
			GameContext context = GameHost.Start();
			GameMakeupController makeup = context.Get<GameMakeupController>();
			head = Head("model_basic_001_head_001");
			makeup.SetMakeupTarget(head.transform);
			context.Get<GameMakeupSetupSignal>().Dispatch(AssetCategoryType.Makeup_Lipstick, Solid(32, Red));
			return makeup;
		}

		[Fact]
		public void StrokePaintsTheFaceWhereItPassesAndResetWipesIt()
		{
			SkinnedMeshRenderer head;
			GameMakeupController makeup = LipstickOn(out head);
			makeup.ProcessMakeupStart();
			makeup.ProcessMakeupUpdate(ScreenPoint(head, 0.5f, 0.5f));
			makeup.ProcessMakeupEnd();
			Texture2D canvas = (Texture2D)head.material.mainTexture;
			Color32 painted = canvas.GetPixel(128, 128);
			Assert.True(painted.r > Skin.r && painted.g < Skin.g, "the stroke reddens the middle: " + painted);
			Assert.Equal(Skin, (Color32)canvas.GetPixel(5, 5));
			makeup.ResetCurrentStepType();
			Assert.Equal(Skin, (Color32)canvas.GetPixel(128, 128));
		}

		[Fact]
		public void StrokeOffTheMeshPaintsNothing()
		{
			SkinnedMeshRenderer head;
			GameMakeupController makeup = LipstickOn(out head);
			makeup.ProcessMakeupUpdate(ScreenPoint(head, 3f, 3f));
			Texture2D canvas = (Texture2D)head.material.mainTexture;
			Assert.Equal(Skin, (Color32)canvas.GetPixel(128, 128));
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

		[Fact]
		public void SpaSetupMakesTheHeadThePaintTarget()
		{
			GameContext context = GameHost.Start();
			SkinnedMeshRenderer head = Head("model_basic_001_head_001");
			context.Get<GameSpaSetupSignal>().Dispatch(head.transform.parent);
			GameMakeupController makeup = context.Get<GameMakeupController>();
			Assert.Same(head.transform, makeup.MakeupTargetTrans);
			Assert.NotNull(head.GetComponent<MeshCollider>());
		}
	}
}
