/*
 * One dance button's position, made from two floats; SetButtonPosition uses it as the button's
 * local position.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class CocoDanceOneButtonClickData
	{
		public Vector2 position;

		public CocoDanceOneButtonClickData(float pX, float pY)
		{
			position = new Vector2(pX, pY);
		}
	}
}
