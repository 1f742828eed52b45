/*
 * Picks a target character by name, index and type, with a bone transform.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class CocoCharacterData
	{
		public string targetPersonName;
		public int targetPersonIndex;
		public DressPersonType targetPersonType;
		public Transform targetBoneTrans;
	}
}
