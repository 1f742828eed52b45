/*
 * Lazily yields a transform's direct children in index order. childCount is read again at each
 * step, so children added or removed during iteration change what is yielded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
	public static class TransformExtensions
	{
		public static IEnumerable<Transform> GetChildren(this Transform transform)
		{
			for (int i = 0; i < transform.childCount; i++)
				yield return transform.GetChild(i);
		}
	}
}
