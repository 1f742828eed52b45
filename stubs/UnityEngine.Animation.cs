// Stand-in for the engine's animation and effects: Animator with its controller table, legacy Animation, particles, audio.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>The host's art: a table of states, each entered when its parameter has its value (no parameter: never by value).</summary>
	public class RuntimeAnimatorController : Object
	{
		internal readonly List<(string parameter, float value, string state, float length)> states = new List<(string, float, string, float)>();

		public RuntimeAnimatorController AddState(string state, float length, string parameter = null, float value = 0)
		{
			states.Add((parameter, value, state, length));
			return this;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public float length;
		public int fullPathHash;

		public bool IsName(string n) { return n == name || n == "Base Layer." + name; }
	}

	/// <summary>The current state is the first table entry whose parameter has its value, else the first state; it is chosen again on
	/// each parameter change.</summary>
	public class Animator : Behaviour
	{
		Dictionary<string, float> parameters = new Dictionary<string, float>();
		RuntimeAnimatorController controller;
		string state = "";
		float length;

		/// <summary>For the host: each state entered, in order.</summary>
		public List<string> statesEntered { get; } = new List<string>();

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set { controller = value; Choose(); }
		}

		public void SetBool(string name, bool value) { Set(name, value ? 1 : 0); }
		public void SetInteger(string name, int value) { Set(name, value); }

		// A fresh dictionary each time, so that clones made by Instantiate never share their values.
		void Set(string name, float value)
		{
			parameters = new Dictionary<string, float>(parameters);
			parameters[name] = value;
			Choose();
		}

		float Value(string name) { float v; return parameters.TryGetValue(name, out v) ? v : 0; }

		void Choose()
		{
			var table = controller == null ? new List<(string parameter, float value, string state, float length)>() : controller.states;
			var s = table.FirstOrDefault(e => e.parameter != null && Value(e.parameter) == e.value);
			if (s.state == null && table.Count > 0)
				s = table[0];
			if ((s.state ?? "") != state)
				statesEntered.Add(s.state ?? "");
			state = s.state ?? "";
			length = s.length;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			int hash = 17;
			foreach (char c in "Base Layer." + state)
				hash = hash * 31 + c;
			return new AnimatorStateInfo { name = state, length = length, fullPathHash = hash };
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	/// <summary>Legacy animation: a clip plays for its length (scaled time); an unknown clip does not play.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		public AnimationClip clip;
		AnimationClip playing;
		float until;

		public void AddClip(AnimationClip c, string name)
		{
			c.name = name;
			clips[name] = c;
			if (clip == null)
				clip = c;
		}

		public bool Play() { return Play(clip == null ? null : clip.name); }

		public bool Play(string name)
		{
			AnimationClip c;
			if (name == null || !clips.TryGetValue(name, out c))
				return false;
			playing = c;
			until = Time.time + c.length;
			return true;
		}

		public void Stop() { playing = null; }
		public bool isPlaying { get { return playing != null && Time.time < until; } }
		public bool IsPlaying(string name) { return isPlaying && playing.name == name; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public class AudioClip : Object {}

	/// <summary>No audio device: a source keeps its clip and state, and prints each one-shot it plays.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void PlayOneShot(AudioClip oneShot) { Debug.Log("AudioSource one shot: " + oneShot.name); }
		public void Stop() { isPlaying = false; }
	}
}
