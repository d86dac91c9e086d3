/*
 * Three steps numbered zero to two, in the order declared here.
 */
namespace TabTale.Zenmenia
{
	public enum TeachStep
	{
		MapPartyFirstTip,
		MapPartySecondTip,
		MapPartyInvitation,
	}
}
