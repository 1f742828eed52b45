using strange.extensions.context.impl;
using UnityEngine;

namespace TabTale
{
	/// <summary>
	/// The object the engine loads first: it is kept across scenes and starts the game's context.
	/// </summary>
	public class GameRoot : ContextView
	{
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			gameObject.AddComponent<GameApplication>();
			new GameContext(this).Start();
		}

		void OnApplicationPause(bool paused)
		{
			context.injectionBinder.GetInstance<ApplicationPauseSignal>().Dispatch(paused);
		}
	}
}
