/*
 * Animation event codes as integers: 0 is idle, and each named state change has its own negative
 * value.
 */
namespace TabTale.Zenmenia
{
	public static class AnimEventType
	{
		public const int Idle = 0;
		public const int ExitState = -1;
		public const int ToCloseEyeAnimState = -2;
		public const int ToSpaToolClipInAnimState = -3;
		public const int ToSpaPimpleInAnimState = -4;
		public const int FinishState = -5;
	}
}
