/*
 * A clickable view that sends an analytics event with parallel name and value arrays to
 * GamePluginManager. GameBackButtonHandleView also calls SendFlurryData directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{	
	public class GameButtonFlurryView : GameView, IPointerClickHandler
	{
		[Inject] public GamePluginManager	pluginManager { get; set; }
		public bool needSceneId;
		public string eventName;
		public string[] parameterNams;
		public string[] parameterValues;
		protected override void OnRegister ()
		{
			base.OnRegister ();
		}

		protected override void OnUnRegister ()
		{
			base.OnUnRegister ();
		}


		public void OnPointerClick ( PointerEventData eventData)
		{
            SendFlurryData();
		}

        public void SendFlurryData()
        {
            // Names and values are paired by index, so a length mismatch logs an error and sends
            // nothing.
            if (parameterNams.Length != parameterValues.Length)
            {
                Debug.LogError(transform.name + " Flurry Parameter Count Error !");
                return;
            }
            // needSceneId is passed through unchanged.
            pluginManager.CommonButtonClickRecord(eventName, parameterNams, parameterValues, needSceneId);
        }
    }
}
