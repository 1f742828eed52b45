/*
 * Saved role and its worn cloth ids, written by SetCharacterRecord.
 */
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
	public class GameCharacterRecordData
	{
		public GameCharacterTypes characterType;
		public List<string> clothIds = new List<string>();

		public GameCharacterTypes GetRecordCharacterType()
		{
			return characterType;
		}
	}
}
