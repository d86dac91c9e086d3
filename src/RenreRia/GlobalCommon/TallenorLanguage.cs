/*
 * Device languages; TallenorAdHelper maps each to a JSON key, English to "en".
 */
namespace RenreRia.GlobalCommon
{
	public enum TallenorLanguage
	{
		English,
		ChineseSimplified,
		ChineseTraditional,
		Japanese,
		Korean,
	}
}
