using UnityEngine;

namespace TabTale.Zenmenia
{
	// Marks the fashion-show model; the scene manager drives her walk and animations.
	public class GamePlayerControl : MonoBehaviour
	{
	}
}
