/*
 * Starts the game, then restarts it from EngineHost.DataFolder to check what a saved session
 * carries over: the chosen dress codes and the daily-gift reminder.
 */
using System;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class ServiceTests
	{
		[Fact]
		public void StartPicksDressCodesOnceAndARestartShowsTheSavedOnes()
		{
			GameContext context = GameHost.Start();
			GameData data = context.Get<GameData>();
			// Ids of the dress codes kept in the state model, in their stored order.
			string[] kept = context.Get<DressCodesStateModel>().GetState().dressCodes.Select(c => c.id).ToArray();
			Assert.Equal(new[] { data.CurDefaultMasterProperty, data.CurDefaultDeputyProperty }, kept);
			string[] shown = { data.CurMasterProperty, data.CurDeputyProperty };

			// Passing the data folder loads what the first start saved, not a fresh game.
			GameData restarted = GameHost.Start(EngineHost.DataFolder).Get<GameData>();
			Assert.Equal(shown, new[] { restarted.CurMasterProperty, restarted.CurDeputyProperty });
		}

		[Fact]
		public void ReminderComesWithTheNextDailyGift()
		{
			GameContext context = GameHost.Start();
			ILocalNotificationServices notifications = context.Get<ILocalNotificationServices>();
			ILocalGameNotifiation first = notifications.Pending.Single();
			Assert.Equal("Time to Dress Up!", first.Title);
			// The reminder must fall within the last 0.1 hour before giftTime hours from now; with
			// a giftTime of 24, that is between 23.9 and 24 hours ahead.
			Assert.InRange(first.Time, DateTime.Now.AddHours(context.Get<GameData>().giftTime - 0.1), DateTime.Now.AddHours(context.Get<GameData>().giftTime));

			// A gift due later than that, as a session saved it: the next start's reminder comes with it.
			DateTime due = DateTime.Now.AddHours(2);
			context.Get<GameRecordStateModel>().nextDailyTime = due;
			// The restarted game's only pending reminder must match the saved due time to within
			// one second.
			Assert.Equal(due, GameHost.Start(EngineHost.DataFolder).Get<ILocalNotificationServices>().Pending.Single().Time, TimeSpan.FromSeconds(1));
		}
	}
}
