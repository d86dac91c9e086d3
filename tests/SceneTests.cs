/*
 * Drives the game through GameHost and EngineHost to check scene changes. Each game scene should
 * open from the map under its engine name, and a pinch should zoom the camera in the dress-up and
 * photo-studio scenes. A switch should run the current scene's exit, then its load actions, then
 * wait for the new scene's preloader. Listeners go on before the switch starts, so they are in
 * place when the new scene loads.
 */
using TabTale;
using TabTale.SceneManager;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class SceneTests
	{
		// A scene's own exit, which ends its sequence when its work is done.
		class Exit : SceneExit
		{
			/// <summary>
			/// Sets the inherited _done flag; until the test calls this, the switch away from the
			/// cover page stays blocked.
			/// </summary>
			public void Done() { _done = true; }
		}

		/// <summary>
		/// Pairs each scene ID with the name the engine loads it under; Dress, for one, loads as
		/// "Dressup".
		/// </summary>
		[Theory]
		[InlineData(GameSceneID.Home, "Home")]
		[InlineData(GameSceneID.Dress, "Dressup")]
		[InlineData(GameSceneID.MakeUp, "MakeUp")]
		[InlineData(GameSceneID.Spa, "Spa")]
		[InlineData(GameSceneID.Nail, "Nail")]
		[InlineData(GameSceneID.Party, "Party")]
		public void EachSceneOpensFromTheMapAndEndsItsTransition(GameSceneID pScene, string pName)
		{
			GameContext context = GameHost.Start();
			// Goes to the map first, so every scene is reached the way the game's own flow reaches
			// it.
			context.Go(GameSceneID.Map);
			context.Go(pScene, 10f);
			Assert.Equal(pName, EngineHost.CurrentScene);
			// The controller's flag must be set once the switch has fully finished, not just once
			// the scene is loaded.
			Assert.True(context.Get<GameMainController>().SceneTranstionFinished);
		}

		// A pinch apart on the screen brings the camera nearer: in dress-up once a girl is picked, in the photo studio once bought.
		[Theory]
		[InlineData(GameSceneID.Dress)]
		[InlineData(GameSceneID.PhotoStudio)]
		public void PinchZoomsTheCameraIn(GameSceneID pScene)
		{
			GameContext context = GameHost.Start();
			if (pScene == GameSceneID.PhotoStudio)
			{
				// The photo studio only takes a pinch once its product is owned, so ownership is
				// set before entering.
				context.Own(GameProductId.Photo);
			}
			context.Go(pScene, 8f);
			if (pScene == GameSceneID.Dress)
			{
				EngineHost.Tap(EngineHost.FindByPath("Dressup/Canvas/SelectBella"));
				EngineHost.RunSeconds(3f);
			}
			Transform tCamera = Camera.main.transform;
			float tZ = tCamera.localPosition.z;
			// Pinches apart around the screen point (512, 384).
			EngineHost.Pinch(new Vector2(512f, 384f), new Vector2(512f, 384f), 100f, 400f, 10);
			// Passes only if the camera's local z drops by more than 0.1.
			Assert.True(tCamera.localPosition.z < tZ - 0.1f);
		}

		// The cover page holds an exit and a load action, the map a preloader, as scenes would.
		[Fact]
		public void SwitchRunsTheExitThenTheLoadActionsAndWaitsForTheEntries()
		{
			GameContext context = GameHost.Start();
			// The exit is attached to the current scene, so the switch to the map has to wait for
			// its Done.
			Exit tExit = EngineHost.FindByPath("CoverPage").AddComponent<Exit>();
			ResourcesLoader tLoader = EngineHost.FindByPath("CoverPage").AddComponent<ResourcesLoader>();
			// A list with one resource path, given to the load action.
			StringListAsset tList = (StringListAsset)ScriptableObject.CreateInstance(typeof(StringListAsset));
			tList.strings.Add("UIPrefabs/PhotoStudio_Photo_Prefab");
			tLoader.resourceLists = new[] { tList };
			AssetPreloader tPreloader = null;
			bool tDoneAtLoad = false;
			// Every scene that loads gets a preloader with the same resource names; it is hooked
			// up before Go, so the map's preloader exists when the map loads.
			EngineHost.SceneLoaded += n => (tPreloader = EngineHost.FindByPath(n).AddComponent<AssetPreloader>()).resourceNames = tList.strings.ToArray();
			// Records whether the preloader had finished when the scene manager reported the load;
			// the assertion further down needs this to be true.
			GameApplication.Instance.SceneManager.SceneLoaded += n => tDoneAtLoad = tPreloader.Done;
			context.Go(GameSceneID.Map);
			Assert.Equal("CoverPage", EngineHost.CurrentScene);
			// The exit has not ended yet, so the load action must not have started.
			Assert.Equal(0f, tLoader.Progress);
			tExit.Done();
			EngineHost.RunSeconds(5f);
			Assert.Equal("Map", EngineHost.CurrentScene);
			Assert.Equal(1f, tLoader.Progress);
			Assert.True(tDoneAtLoad);
			Assert.NotNull(tPreloader.GetResource<GameObject>("UIPrefabs/PhotoStudio_Photo_Prefab"));
			Assert.True(context.Get<GameMainController>().SceneTranstionFinished);
		}
	}
}
