/*
 * Five values, Body = 0 through Eyelash = 4, in declared order.
 */
namespace TabTale.Zenmenia
{
	public enum RoleMegaTypes
	{
		Body,
		Head,
		Eyecolor,
		Eyebrow,
		Eyelash
	}
}
