/*
 * FirstIndex is List.FindIndex by another name: it gives the first matching index, or -1.
 */
using System;
using System.Collections.Generic;

namespace TabTale
{
	public static class ListExtensions
	{
		public static int FirstIndex<T>(this List<T> _this, Predicate<T> match)
		{
			return _this.FindIndex(match);
		}
	}
}
