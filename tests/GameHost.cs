using System.Collections.Generic;
using System.IO;
using UnityEngine;
using strange.extensions.context.impl;
using TabTale;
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

		// Each scene's way to the map (the cover page's play button, the others' buttons back), and the map's button to each place.
		static readonly Dictionary<GameSceneID, string> sToMap = new Dictionary<GameSceneID, string>
		{
			{ GameSceneID.CoverPage, "CoverPage/Canvas/Play" }, { GameSceneID.Home, "Home/Canvas/Play" },
			{ GameSceneID.Dress, "Dressup/Canvas/DressupHome" }, { GameSceneID.MakeUp, "MakeUp/Canvas/MakeupHomeButton" },
			{ GameSceneID.Spa, "Spa/HomeButton" }, { GameSceneID.Nail, "Nail/HomeButton" }, { GameSceneID.Party, "Party/HomeButton" },
			{ GameSceneID.PhotoStudio, "PhotoStudio/HomeButton" }, { GameSceneID.CoverShoot, "CoverShoot/HomeButton" },
			{ GameSceneID.Pillow_Fight, "Pillow_Fight/HomeButton" },
		};
		static readonly Dictionary<GameSceneID, string> sOnMap = new Dictionary<GameSceneID, string>
		{
			{ GameSceneID.CoverPage, "HomeButton" }, { GameSceneID.PhotoStudio, "Photo" }, { GameSceneID.Pillow_Fight, "PillowFight" },
		};

		// Opens a scene as a user does: taps the button that leads there, through the map where it must, and runs the frames of the
		// transition from when the game is asked for the scene.
		public static void Go(this GameContext context, GameSceneID scene, float seconds = 5f)
		{
			GameSceneID at = context.Get<GameData>().currentSceneId;
			if (at != GameSceneID.Map && scene != GameSceneID.Map)
			{
				Tap(context, sToMap[at], 0f);
				for (int i = 0; i < 600 && !(EngineHost.CurrentScene == "Map" && context.Get<GameMainController>().SceneTranstionFinished); i++) EngineHost.RunFrames(1);
				at = GameSceneID.Map;
			}
			if (at == scene) EngineHost.RunSeconds(seconds);
			else Tap(context, scene == GameSceneID.Map ? sToMap[at] : "Map/Canvas/" + (sOnMap.ContainsKey(scene) ? sOnMap[scene] : scene.ToString()), seconds);
		}

		// Taps a button that asks for a scene, and runs the frames of that many seconds once it has asked.
		static void Tap(GameContext context, string button, float seconds)
		{
			bool asked = false;
			System.Action<GameSceneID> ask = s => asked = true;
			context.Get<GameLoadLevelSignal>().AddListener(ask);
			EngineHost.RunFrames(1);
			EngineHost.Tap(EngineHost.FindByPath(button));
			for (int i = 0; i < 600 && !asked; i++) EngineHost.RunFrames(1);
			context.Get<GameLoadLevelSignal>().RemoveListener(ask);
			EngineHost.RunSeconds(seconds);
		}

		// The test's own purchase call: the product is in the inventory.
		public static void Own(this GameContext context, GameProductId product)
		{
			context.Get<InventoryStateModel>().SetQuantity(context.Get<GameData>().GetProductBundleIdentifier(product), 1);
		}

		public static T Get<T>(this GameContext context)
		{
			return context.injectionBinder.GetInstance<T>();
		}
	}
}
