/*
 * Plays one configured sound in Start, wrapping the name in a list because PlaySound takes a list,
 * on the chosen layer with optional looping.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameSoundView : GameView
	{
        [Inject]
        public SoundManager soundManager { get; set; }

        public string soundName;
        public bool loop;
        public SoundLayer soundLayer = SoundLayer.Main;

        void Start ()
        {
            List<string> tSoundList = new List<string>();
            tSoundList.Add(soundName);
            soundManager.PlaySound(tSoundList, soundLayer, loop);
        }
    }
}
