/*
 * Five character parts, numbered from zero in declared order, Head first.
 */
namespace TabTale.Zenmenia
{
	public enum RoleMegaTypes
	{
		Head,
		Eye,
		Eyebrow,
		Eyelash,
		Body,
	}
}
