namespace TabTale.Zenmenia
{
	// GameData.curMsg: values in 100..199 replace each other; otherwise the higher value wins.
	public enum PhoneMsgType
	{
		None = 0,
		Idle = 100,
		DailyInviation = 101,
		LoseMain = 200,
		FirstPlay = 300,
		FirstPlayNext = 301,
		FirstPlayNextTwo = 302
	}
}
