/*
 * Positions for a pair of dance buttons, each made from an x and a y float.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class CocoDanceTwoButtonClickData
	{
		public Vector2 firstPosition;
		public Vector2 secondPosition;

		public CocoDanceTwoButtonClickData(float pFirstX, float pFirstY, float pSecondX, float pSecondY)
		{
			firstPosition = new Vector2(pFirstX, pFirstY);
			secondPosition = new Vector2(pSecondX, pSecondY);
		}
	}
}
