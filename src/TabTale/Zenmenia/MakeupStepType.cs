/*
 * Makeup step kinds; PimpleSwab is zero, so the default value.
 */
namespace TabTale.Zenmenia
{
	public enum MakeupStepType
	{
		PimpleSwab,
		LipGloss,
	}
}
