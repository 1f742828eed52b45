using System.Collections;
using UnityEngine;

namespace TabTale
{
	/// <summary>
	/// Lets code that is not a MonoBehaviour start a Unity coroutine.
	/// </summary>
	public interface IRoutineRunner
	{
		Coroutine StartCoroutine(IEnumerator routine);
	}
}
