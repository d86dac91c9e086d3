using System;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Schedules the game's general reminder for when the next daily gift is due.
	/// </summary>
	public class RequestGeneralLocalNotificationCommand : strange.extensions.command.impl.Command
	{
		[Inject]
		public ILocalNotificationServices localNotificationServices { get; set; }

		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }

		[Inject]
		public GameData gameData { get; set; }

		public override void Execute ()
		{
			// Once the due time has passed, the reminder comes one gift period (giftTime hours) from now.
			DateTime tTime = recordStateModel.nextDailyTime;
			if (tTime <= DateTime.Now)
				tTime = DateTime.Now.AddHours (gameData.giftTime);

			// The texts follow the language that GamePluginManager has set before this request.
			localNotificationServices.Schedule (GameLocalization.Get ("txt_notification_daily_title"),
				GameLocalization.Get ("txt_notification_daily_body"), string.Empty, tTime);
		}
	}
}
