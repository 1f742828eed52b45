using System;
using System.Collections;
using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Loads the scene of bulidSceneId; a scene left for the map is counted for rate-us. The load is
	/// followed on the routine runner (it outlives this scene): once the new scene is in and no
	/// GameDelayLoadLevelSignal(true) is pending, GameLoadLevelFinishedSignal goes out.
	/// </summary>
	public class GameLoadLevelModelView : GameView
	{
		public GameSceneId bulidSceneId;

		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public GamePluginManager pluginManager { get; set; }

		[Inject]
		public IRoutineRunner routineRunner { get; set; }

		[Inject]
		public GameDelayLoadLevelSignal delayLoadLevelSignal { get; set; }

		[Inject]
		public GameLoadLevelFinishedSignal loadLevelFinishedSignal { get; set; }

		public void LoadLevel()
		{
			if (bulidSceneId == GameSceneId.Map)
			{
				pluginManager.SceneBackToMapFlurry(gameData.currentSceneId);
				gameData.RateusSceneList.Add(gameData.currentSceneId);
			}
			gameData.lastSceneId = gameData.currentSceneId;
			gameData.currentSceneId = bulidSceneId;
			routineRunner.StartCoroutine(Load(gameData.GetSceneName(bulidSceneId)));
		}

		IEnumerator Load(string sceneName)
		{
			bool delayed = false;
			Action<bool> onDelay = delay => delayed = delay;
			delayLoadLevelSignal.AddListener(onDelay);
			Application.LoadLevel(sceneName);
			while (Application.loadedLevelName != sceneName || delayed)
				yield return null;
			delayLoadLevelSignal.RemoveListener(onDelay);
			loadLevelFinishedSignal.Dispatch();
		}
	}
}
