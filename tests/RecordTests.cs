/*
 * Checks what a restart keeps. Each test gives GameHost.Start a new folder, changes state, then
 * starts again on the same folder. It reads back dress records, the session count, the install
 * flag and the scene entry counts. The second start replaces the context, so every value checked
 * after it comes from what the first run left in that folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TabTale;
using TabTale.Analytics;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class RecordTests
	{
		static string NewFolder()
		{
			// A random file name keeps each test's save folder apart, so no test reads another's
			// record.
			return Path.Combine(Path.GetTempPath(), "zenmenia-tests", Path.GetRandomFileName());
		}

		[Fact]
		public void ChosenClothesSurviveARestart()
		{
			string folder = NewFolder();
			GameContext ctx = GameHost.Start(folder);
			ctx.Go(GameSceneID.Dress, 3f);
			EngineHost.Tap(EngineHost.FindByPath("Gride_CategoryItems/model_dressup_001_dress_003_01"));
			EngineHost.RunSeconds(1f);

			ctx = GameHost.Start(folder);
			// After the dress is tapped the recorded girl is Bella; her list holds dress 003 and
			// not dress 002. Ada, never dressed, still matches her design clothes.
			Assert.Equal(GameCharacterTypes.Bella, ctx.Get<GameRecordStateModel>().GetCharacterRecordData.GetRecordCharacterType());
			List<string> bella = ctx.Get<GameData>().GetCharacterDressRecord(GameCharacterTypes.Bella);
			Assert.Contains("model_dressup_001_dress_003_01", bella);
			Assert.DoesNotContain("model_dressup_001_dress_002_01", bella);
			Assert.Equal(ctx.Get<GameData>().GameDesignDressInfos(GameCharacterTypes.Ada), ctx.Get<GameData>().GetCharacterDressRecord(GameCharacterTypes.Ada));
		}

		[Fact]
		public void SessionCountAndInstallFlagSurviveARestart()
		{
			string folder = NewFolder();
			GameContext ctx = GameHost.Start(folder);
			// The first start on an empty folder counts session 1 and flags a new install; the
			// second counts 2 and drops the flag.
			Assert.Equal(1, ctx.Get<GameRecordStateModel>().totalSessionNum);
			Assert.True(ctx.Get<GameData>().AppIsNewInstalled);
			ctx = GameHost.Start(folder);
			Assert.Equal(2, ctx.Get<GameRecordStateModel>().totalSessionNum);
			Assert.False(ctx.Get<GameData>().AppIsNewInstalled);
		}

		[Fact]
		public void SecondEntryIntoDressupIsCountedAcrossARestart()
		{
			string folder = NewFolder();
			GameContext ctx = GameHost.Start(folder);
			ctx.Go(GameSceneID.Dress, 3f);
			// A first entry into Dress logs no second-entry event; the entry after the restart
			// logs Dress_unlocked and brings the Dress counter to 2.
			Assert.DoesNotContain(SecondEntries(ctx), e => e == "Dress_unlocked");
			ctx = GameHost.Start(folder);
			ctx.Go(GameSceneID.Dress, 3f);
			Assert.Contains(SecondEntries(ctx), e => e == "Dress_unlocked");
			Assert.Equal(2, ctx.Get<GameRecordStateModel>().GetInt("Dress"));
		}

		static IEnumerable<string> SecondEntries(GameContext ctx)
		{
			// Events without a Scene parameter are skipped before the cast.
			return ((AnalyticsServiceStandIn)ctx.Get<IAnalyticsService>()).Events
				.Where(e => e.name == "SecondPlayFlow_Scene_Entry" && e.parameters.ContainsKey("Scene")).Select(e => (string)e.parameters["Scene"]);
		}

		// An empty saved record (fresh install) leaves every girl in her design clothes; blank entries of a saved list are skipped.
		[Theory]
		[InlineData(null, null)]
		[InlineData("a;;b;", "a,b")]
		public void SavedRecordStringIsReadBackAtStart(string saved, string bella)
		{
			string folder = NewFolder();
			GameContext ctx = GameHost.Start(folder);
			// "a;;b;" splits into a, empty, b, empty; the restart reads back only a and b.
			if (saved != null) ctx.Get<GameRecordStateModel>().SetCharacterRecord(GameCharacterTypes.Bella, saved.Split(';').ToList());
			ctx = GameHost.Start(folder);
			GameData data = ctx.Get<GameData>();
			// With nothing saved, Bella's record must equal her design clothes.
			string[] expected = bella == null ? data.GameDesignDressInfos(GameCharacterTypes.Bella) : bella.Split(',');
			Assert.Equal(expected, data.GetCharacterDressRecord(GameCharacterTypes.Bella));
		}
	}
}
