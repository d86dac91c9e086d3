using System.IO;
using UnityEngine;
using strange.extensions.context.impl;
using TabTale.Zenmenia;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zenmenia.Tests
{
	// Starts the game as the example does: main scene with the context, then the cover page, in a fresh data folder.
	public static class GameHost
	{
		public static GameContext Start(string dataFolder = null)
		{
			EngineHost.Reset();
			if (dataFolder == null)
			{
				dataFolder = Path.Combine(Path.GetTempPath(), "zenmenia-tests", Path.GetRandomFileName());
			}
			EngineHost.DataFolder = dataFolder;
			Program.RegisterScenes();
			EngineHost.LoadScene("Main");
			Object.DontDestroyOnLoad(EngineHost.FindByPath("Main"));
			EngineHost.LoadScene("CoverPage");
			EngineHost.RunSeconds(1f);
			return (GameContext)EngineHost.FindByPath("Main").GetComponent<GameRoot>().context;
		}

		// Switches scene the game's way and runs the frames of the transition.
		public static void Go(this GameContext context, GameSceneID scene, float seconds = 5f)
		{
			context.Get<GameLoadLevelSignal>().Dispatch(scene);
			EngineHost.RunSeconds(seconds);
		}

		public static T Get<T>(this GameContext context)
		{
			return context.injectionBinder.GetInstance<T>();
		}
	}
}
