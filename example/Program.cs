/*
 * Runs the game with no player: registers the level names Map and Dressup, builds the map through
 * the scene filler, then steps 200 frames of 0.05 seconds (10 simulated seconds), delivers one tap
 * and steps 60 more frames (3 seconds).
 */
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

// The engine's part: makes the root object with GameRoot, fills the map scene when it loads,
// steps frames until the map plays, closing the phone messages it shows, then taps a building.
static class Program
{
	static GameObject BuildMap()
	{
		var camera = new GameObject("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.localPosition = new Vector3(0.011f, 0.55f, 0.83f);
		// Turned 180 degrees about Y, the camera looks toward negative z, at the buildings placed
		// at z 0.5.
		camera.transform.localEulerAngles = new Vector3(0, 180, 0);
		// AppModalHandle.Open parents each popup under the object it finds by this name.
		new GameObject("DialogCanvas");

		var items = new GameObject("map_items");
		var anims = new MapAnimData[2];
		GameSceneId[] scenes = { GameSceneId.CoverPage, GameSceneId.Dress };
		for (int i = 0; i < scenes.Length; i++)
		{
			var building = new GameObject(scenes[i] + "_building");
			// The building stays inactive while components are added, so their Awake runs only at
			// SetActive(true), after bulidSceneId is set.
			building.SetActive(false);
			building.transform.SetParent(items.transform);
			// Buildings sit 0.2 apart: CoverPage at x 0.011 and Dress at x 0.211, which is the
			// point tapped below.
			building.transform.localPosition = new Vector3(0.011f + i * 0.2f, 0.55f, 0.5f);
			building.AddComponent<CapsuleCollider>().radius = 0.05f;
			building.AddComponent<GameLoadLevelModelView>().bulidSceneId = scenes[i];
			building.SetActive(true);
			var anim = new GameObject(scenes[i] + "_anim").AddComponent<Animation>();
			anim.AddClip(new AnimationClip { length = 1 }, "start");
			anim.AddClip(new AnimationClip { length = 1 }, "end");
			anims[i] = new MapAnimData { sceneId = scenes[i], animGo = anim.gameObject, animPos = camera.transform, animTarget = building.transform };
		}

		var manager = new GameObject("MapSceneManager");
		// This uses the same pattern, so every field is assigned before the manager's Awake runs.
		manager.SetActive(false);
		var map = manager.AddComponent<GameMapSceneManager>();
		map.animData = anims;
		map.danceTagUI = new Map3DUI[0];
		map.msgBtnView = new GameObject("MessageButton").AddComponent<UIMessageButtonView>();
		manager.SetActive(true);
		return manager;
	}

	static void Main()
	{
		Application.levels.AddRange(new[] { "Map", "Dressup" });
		EngineHost.SceneFiller = name =>
		{
			Debug.Log("Host: filling scene " + name);
			if (name == "Map")
				BuildMap();
		};
		new GameObject("GameRoot").AddComponent<GameRoot>();
		Application.LoadLevel("Map");

		for (int frame = 0; frame < 200; frame++)
		{
			EngineHost.Step(0.05f);
			var modal = Object.FindObjectOfType<AppModalView>();
			// A popup is closed only on every twentieth frame, so an open popup can stay up for
			// about one simulated second.
			if (modal != null && frame % 20 == 0)
			{
				Debug.Log("Host: the player closes " + modal.name);
				modal.Close();
			}
		}
		Debug.Log("Host: the player taps the dress building");
		FingerGestures.Deliver(new TapGesture { Position = Camera.main.WorldToScreenPoint(new Vector3(0.211f, 0.55f, 0.5f)) });
		for (int frame = 0; frame < 60; frame++)
			EngineHost.Step(0.05f);
		Debug.Log("Host: loaded level " + Application.loadedLevelName);
	}
}
