/*
 * A ScriptableObject that maps each game sound event to a list of sound names, which callers pass
 * straight to SoundManager.PlaySound. It is reached through the static Map property. The first
 * access loads the asset named "CustomSoundMapping" from Resources and keeps it in a static field.
 * Values saved in that asset override the defaults set in the field initializers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
	public class CustomSoundMapping : ScriptableObject
    {
        /// <summary>
        /// Cached asset; stays null until a load succeeds.
        /// </summary>
        private static CustomSoundMapping _map;

        /// <summary>
        /// Each list holds one sound name by default; the asset can hold more.
        /// </summary>
        public List<string> CommonButtonClick = new List<string>(){ "1.01"};
        public List<string> CategoryButtonClick = new List<string>() { "1.02"};
        public List<string> CategoryItemButtonClick = new List<string>() { "1.03"};
        public List<string> MapBgMusic = new List<string>() { "coco_super_model_map" };
        public List<string> RoomBgMusic = new List<string>() { "coco_super_model_rooms" };
        public List<string> ShowBgMusic = new List<string>() { "coco_super_model_show" };
        public List<string> CommonScreenShot = new List<string>() { "1.04" };
        public List<string> CommonDressEffect = new List<string>() { "sound_mesh_particle_effect" };
        public List<string> SpaBrushEffect = new List<string>() { "3.03" };
        public List<string> SpaPimpleEffect = new List<string>() { "3.09" };
        public List<string> SpaPimpleSwabEffect = new List<string>() { "3.08" };
        public List<string> NosestripOnEffect = new List<string>() { "3.05" };
        public List<string> NosestripOffEffect = new List<string>() { "3.06" };
        public List<string> SpaConclearEffect = new List<string>() { "3.07" };
        public List<string> CoverShootSelectCover = new List<string>() { "1.10" };

        public List<string> TShowApplause = new List<string>() { "5.01"};
        public List<string> TShowScoreIncrease = new List<string>() { "5.02" };
        public List<string> TShowFlyInto = new List<string>() { "5.03" };
        public List<string> TShowButtonBlast = new List<string>() { "5.04"};
        public List<string> TShowButtonMiss = new List<string>() { "5.05" };
        public List<string> TShowStar = new List<string>() { "5.06" };
        public List<string> TShowCheer = new List<string>() { "5.08" };
        public List<string> TShowCamera = new List<string>() { "5.09" };
        public List<string> TShowCameraApplause = new List<string>() { "5.10" };

        /// <summary>
        /// Loads lazily on first access. If the asset is missing or is not a CustomSoundMapping,
        /// the 'as' cast yields null, Map returns null, and the next access tries the load again.
        /// </summary>
        public static CustomSoundMapping Map
        {
            get
            {
                if (_map == null)
                {
                    _map = Resources.Load<ScriptableObject>("CustomSoundMapping") as CustomSoundMapping;
                }
                return _map;
            }
        }
    }
}
