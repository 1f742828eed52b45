/*
 * Makes one AudioSource per SoundLayer on the context view after injection; PlaySound plays a
 * random clip name from Resources on that layer's source, looped or as a one-shot.
 */
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Plays through one AudioSource per layer on the root object, with clips loaded by name from Resources.
	/// </summary>
	public class SoundManager
	{
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }

		readonly Dictionary<SoundLayer, AudioSource> sources = new Dictionary<SoundLayer, AudioSource>();

		[PostConstruct]
		public void PostConstruct()
		{
			foreach (SoundLayer layer in Enum.GetValues(typeof(SoundLayer)))
				sources[layer] = contextView.AddComponent<AudioSource>();
		}

		public void PlaySound(List<string> sounds, SoundLayer layer, bool loop = false)
		{
			if (sounds == null || sounds.Count == 0 || IsLayerMuted(layer))
				return;
			// Integer Random.Range excludes its max, so with three names the index is 0, 1 or 2.
			string sound = sounds[Random.Range(0, sounds.Count)];
			if (string.IsNullOrEmpty(sound))
				return;
			AudioSource source = sources[layer];
			AudioClip clip = Resources.Load<AudioClip>(sound);
			// Looping replaces the layer's clip and restarts it; a one-shot leaves the source's
			// clip as it is.
			if (loop)
			{
				source.clip = clip;
				source.loop = true;
				source.Play();
			}
			else
			{
				source.PlayOneShot(clip);
			}
		}

		public void StopSoundLayer(SoundLayer layer)
		{
			sources[layer].Stop();
		}

		public bool IsLayerMuted(SoundLayer layer)
		{
			return sources[layer].mute;
		}
	}
}
