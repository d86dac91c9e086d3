using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartOpensTheCoverPageWithItsMusic()
		{
			GameContext context = GameHost.Start();
			Assert.Equal("CoverPage", EngineHost.CurrentScene);
			Assert.True(EngineHost.FindByPath("CoverPage").GetComponent<GameCoverPageManager>().registeredWithContext);
			Assert.NotEmpty(context.Get<SoundManager>().GetPlaying(SoundLayer.Music));
		}

		[Fact]
		public void LevelButtonReachesTheMap()
		{
			GameContext context = GameHost.Start();
			GameObject play = EngineHost.FindByPath("CoverPage/Canvas/Play");
			play.AddComponent<GameLoadLevelButtonView>().targetSceneId = GameSceneID.Map;
			EngineHost.RunFrames(1);
			EngineHost.Tap(play);
			EngineHost.RunSeconds(5f);
			Assert.Equal("Map", EngineHost.CurrentScene);
			Assert.Equal(GameSceneID.Map, context.Get<GameData>().currentSceneId);
		}

		[Fact]
		public void LevelButtonWithoutTargetLeavesTheSceneAndEndsItsTransition()
		{
			GameContext context = GameHost.Start();
			GameObject play = EngineHost.FindByPath("CoverPage/Canvas/Play");
			play.AddComponent<GameLoadLevelButtonView>();
			EngineHost.RunFrames(1);
			EngineHost.Tap(play);
			EngineHost.RunSeconds(5f);
			Assert.Equal("CoverPage", EngineHost.CurrentScene);
			Assert.Same(play, EngineHost.FindByPath("CoverPage/Canvas/Play"));
			Assert.True(context.Get<GameMainController>().SceneTranstionFinished);
		}
	}
}
