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
			EngineHost.Tap(EngineHost.FindByPath("CoverPage/Canvas/Play"));
			EngineHost.RunSeconds(5f);
			Assert.Equal("Map", EngineHost.CurrentScene);
			Assert.Equal(GameSceneID.Map, context.Get<GameData>().currentSceneId);
		}
	}
}
