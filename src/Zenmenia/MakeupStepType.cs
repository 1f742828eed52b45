/*
 * Four values, numbered 0 to 3 in the order declared.
 */
namespace TabTale.Zenmenia
{
	public enum MakeupStepType
	{
		FacePainting,
		EyeShadow,
		LipGloss,
		PimpleSwab
	}
}
