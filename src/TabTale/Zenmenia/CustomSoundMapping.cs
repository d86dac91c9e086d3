using System.Collections.Generic;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The game's sounds for SoundManager.PlaySound: each is the list of clip names to play from,
	/// named in the same way as the character voice clips of GameData ("2.01" ...).
	/// </summary>
	public static class CustomSoundMapping
	{
		public static class Map
		{
			public static readonly List<string> MapBgMusic = new List<string> { "1.01" };
			public static readonly List<string> RoomBgMusic = new List<string> { "1.02" };
			public static readonly List<string> CommonButtonClick = new List<string> { "1.03" };
			public static readonly List<string> CategoryButtonClick = new List<string> { "1.04" };
			public static readonly List<string> CategoryItemButtonClick = new List<string> { "1.05" };
			public static readonly List<string> CoverShootSelectCover = new List<string> { "1.06" };
			public static readonly List<string> NailAdd = new List<string> { "1.07" };
			public static readonly List<string> NailCancle = new List<string> { "1.08" };
			public static readonly List<string> NosestripOnEffect = new List<string> { "1.09" };
			public static readonly List<string> NosestripOffEffect = new List<string> { "1.10" };
			public static readonly List<string> PartyHappyEffect = new List<string> { "1.11" };
			public static readonly List<string> PartyHappyTalking = new List<string> { "1.12" };
			public static readonly List<string> TShowButtonMiss = new List<string> { "1.13" };
			public static readonly List<string> TShowButtonBlast = new List<string> { "1.14" };
		}
	}
}
