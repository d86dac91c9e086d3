/*
 * Groups of dress items; None comes first, so it is the default.
 */
namespace TabTale.Zenmenia
{
	public enum GameDressGroup
	{
		None,
		Basic,
		Random_All,
		Random_Lock,
		Random_Unlock,
		Spa_Towel,
	}
}
