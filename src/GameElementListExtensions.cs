/*
 * Helpers that find or accumulate game element entries in a list, where FirstIndex returning -1
 * means no match.
 */
using System.Collections.Generic;

namespace TabTale
{
	public static class GameElementListExtensions
    {
    	/// <summary>
    	/// Example: list holds key "coins", value 5, and amount is "coins" of the same type with
    	/// value 3, so the entry becomes 8, while a differing type appends amount as a new entry.
    	/// </summary>
    	public static void Increase(this List<GameElementData> _this, GameElementData amount)
		{
			int index = _this.FirstIndex(element => element.key == amount.key && element.type == amount.type);
			if (index == -1)
			{
				_this.Add(amount);
			}
			else
			{
				_this[index].value += amount.value;
			}
		}

		/// <summary>
		/// Matches on key alone, unlike Increase, which also compares type.
		/// </summary>
		public static int  GetIndex(this List<GameElementData> _this, GameElementData gameElementData)
		{
			return _this.FirstIndex(element => element.key == gameElementData.key);
		}

		public static int  GetIndex(this List<GameElementData> _this, string key)
		{
			return _this.FirstIndex(element => element.key == key);
		}

    }
}
