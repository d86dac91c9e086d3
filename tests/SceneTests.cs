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
	}
}
