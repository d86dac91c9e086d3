/*
 * Languages of the game; English comes first, so it is the default.
 */
namespace TabTale.Zenmenia
{
	public enum GameLanguage
	{
		English,
		ChineseSimplified,
		ChineseTraditional,
		Japanese,
		Korean,
		Russia,
	}
}
