using System.Reflection;
using TabTale;
using TabTale.SceneManager;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class SceneTests
	{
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
			context.Go(GameSceneID.Map);
			context.Go(pScene, 10f);
			Assert.Equal(pName, EngineHost.CurrentScene);
			Assert.True(context.Get<GameMainController>().SceneTranstionFinished);
		}

		// The cover page holds an exit and a load action, the map a preloader, as scenes would.
		[Fact]
		public void SwitchRunsTheExitThenTheLoadActionsAndWaitsForTheEntries()
		{
			GameContext context = GameHost.Start();
			SceneExit tExit = EngineHost.FindByPath("CoverPage").AddComponent<SceneExit>();
			ResourcesLoader tLoader = EngineHost.FindByPath("CoverPage").AddComponent<ResourcesLoader>();
			StringListAsset tList = (StringListAsset)ScriptableObject.CreateInstance(typeof(StringListAsset));
			tList.strings.Add("UIPrefabs/PhotoStudio_Photo_Prefab");
			tLoader.resourceLists = new[] { tList };
			AssetPreloader tPreloader = null;
			bool tDoneAtLoad = false;
			EngineHost.SceneLoaded += n => (tPreloader = EngineHost.FindByPath(n).AddComponent<AssetPreloader>()).resourceNames = tList.strings.ToArray();
			GameApplication.Instance.SceneManager.SceneLoaded += n => tDoneAtLoad = tPreloader.Done;
			context.Go(GameSceneID.Map);
			Assert.Equal("CoverPage", EngineHost.CurrentScene);
			Assert.Equal(0f, tLoader.Progress);
			// The scene's own exit would end its sequence when its work is done.
			typeof(SceneExit).GetField("_done", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tExit, true);
			EngineHost.RunSeconds(5f);
			Assert.Equal("Map", EngineHost.CurrentScene);
			Assert.Equal(1f, tLoader.Progress);
			Assert.True(tDoneAtLoad);
			Assert.NotNull(tPreloader.GetResource<GameObject>("UIPrefabs/PhotoStudio_Photo_Prefab"));
			Assert.True(context.Get<GameMainController>().SceneTranstionFinished);
		}
	}
}
