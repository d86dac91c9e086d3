/*
 * Checks the opening of the game. Start shows the cover page with music playing, the Play button
 * reaches the map, and clicks are logged to analytics. Results are read from the current engine
 * scene, from GameData and from the events the analytics service collected.
 */
using TabTale;
using TabTale.Analytics;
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
			// The cover page manager must be registered with the context once Start returns.
			Assert.True(EngineHost.FindByPath("CoverPage").GetComponent<GameCoverPageManager>().registeredWithContext);
			Assert.NotEmpty(context.Get<SoundManager>().GetPlaying(SoundLayer.Music));
		}

		[Fact]
		public void LevelButtonReachesTheMap()
		{
			GameContext context = GameHost.Start();
			EngineHost.Tap(EngineHost.FindByPath("CoverPage/Canvas/Play"));
			// Five seconds of engine time to let the switch to the map finish.
			EngineHost.RunSeconds(5f);
			Assert.Equal("Map", EngineHost.CurrentScene);
			Assert.Equal(GameSceneID.Map, context.Get<GameData>().currentSceneId);
		}

		// The play button logs its click with its parameter; a button whose arrays differ (named in the host's tap line) logs nothing.
		[Fact]
		public void PlayButtonLogsItsClickUnlessItsArraysDiffer()
		{
			GameContext context = GameHost.Start();
			// Adds a GameButtonFlurryView to the logo with one parameter name and two values;
			// since only one Cover_Page event is expected afterwards, the logo adds nothing to the
			// log.
			Program.Run(Program.Words("tap CoverPage/Canvas/Logo GameButtonFlurryView eventName=Cover_Page parameterNams=Clicks parameterValues=Logo,Again"));
			EngineHost.Tap(EngineHost.FindByPath("CoverPage/Canvas/Play"));
			AnalyticsEvent click = Assert.Single(((AnalyticsServiceStandIn)context.Get<IAnalyticsService>()).Events, e => e.name == "Cover_Page");
			// The Play button sends "Play" as its Clicks value.
			Assert.Equal("Play", click.parameters["Clicks"]);
		}
	}
}
