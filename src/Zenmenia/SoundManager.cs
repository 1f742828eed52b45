using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// There is no audio device: a sound plays by being logged, and looping sounds are kept per
	/// layer until the layer is stopped.
	/// </summary>
	public class SoundManager
	{
		public readonly HashSet<SoundLayer> mutedLayers = new HashSet<SoundLayer>();
		public readonly Dictionary<SoundLayer, List<string>> looping = new Dictionary<SoundLayer, List<string>>();

		public void PlaySound(List<string> sounds, SoundLayer layer, bool loop = false)
		{
			if (sounds == null || sounds.Count == 0 || IsLayerMuted(layer))
				return;
			string sound = sounds[Random.Range(0, sounds.Count)];
			if (string.IsNullOrEmpty(sound))
				return;
			Debug.Log("Sound " + layer + (loop ? " loop: " : ": ") + sound);
			if (loop)
			{
				if (!looping.ContainsKey(layer))
					looping[layer] = new List<string>();
				looping[layer].Add(sound);
			}
		}

		public void StopSoundLayer(SoundLayer layer)
		{
			Debug.Log("Sound " + layer + " stopped");
			looping.Remove(layer);
		}

		public bool IsLayerMuted(SoundLayer layer)
		{
			return mutedLayers.Contains(layer);
		}
	}
}
