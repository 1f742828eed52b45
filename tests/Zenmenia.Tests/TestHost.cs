using System;
using System.IO;
using strange.extensions.context.impl;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

namespace Zenmenia.Tests
{
	/// <summary>A fresh world: the engine reset, the root object with GameRoot (its context started), the log captured.</summary>
	public sealed class TestHost : IDisposable
	{
		readonly TextWriter console = Console.Out;
		readonly StringWriter log = new StringWriter();
		public readonly GameObject root;
		public readonly MVCSContext context;

		public TestHost(Action setup = null, string dataPath = null)
		{
			EngineHost.Reset();
			Application.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "zenmenia-tests", Guid.NewGuid().ToString("N"));
			setup?.Invoke();
			Console.SetOut(log);
			root = new GameObject("GameRoot");
			context = root.AddComponent<GameRoot>().context;
		}

		public string Log { get { return log.ToString(); } }

		public T Get<T>()
		{
			return context.injectionBinder.GetInstance<T>();
		}

		/// <summary>The clip looping on the sound layer's source of the root object, or null.</summary>
		public string Looping(SoundLayer layer)
		{
			AudioSource source = root.GetComponents<AudioSource>()[(int)layer];
			return source.isPlaying && source.loop ? source.clip.name : null;
		}

		public void Step(int frames, float dt = 0.1f)
		{
			for (int i = 0; i < frames; i++)
				EngineHost.Step(dt);
		}

		/// <summary>A level view sends the player to the scene, as a building or a back button does; then frames are stepped.</summary>
		public void Enter(GameSceneId scene, int frames)
		{
			var loader = new GameObject("loader").AddComponent<GameLoadLevelModelView>();
			loader.bulidSceneId = scene;
			loader.LoadLevel();
			Step(frames);
		}

		public void ClosePopup()
		{
			UnityEngine.Object.FindObjectOfType<AppModalView>().Close();
			Step(2);
		}

		public static GameObject MeshPrefab(string path)
		{
			var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			go.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
			Resources.Register(path, go);
			return go;
		}

		public void Dispose()
		{
			Console.SetOut(console);
		}
	}
}
