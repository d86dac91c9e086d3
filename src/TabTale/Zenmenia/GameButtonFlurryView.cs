/*
 * On each pointer click, reports the configured event name with its parameter names and values
 * through the injected plugin manager, passing needSceneId along as the last argument.
 */
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;

namespace TabTale.Zenmenia
{
	public class GameButtonFlurryView : GameView, IPointerClickHandler
	{
        public bool needSceneId = false;
        public string eventName;
        public string[] parameterNams;
        public string[] parameterValues;

        [Inject]
        public GamePluginManager pluginManager { get; set; }

		protected override void OnRegister ()
		{
			base.OnRegister ();
		}

		protected override void OnUnRegister ()
		{
			base.OnUnRegister ();
		}

        public void OnPointerClick(PointerEventData eventData)
        {
            SendFlurryData();
        }

        public void SendFlurryData()
        {
            // Names and values must pair up, so differing lengths log an error and nothing is
            // sent.
            if (parameterNams.Length != parameterValues.Length)
            {
                Debug.LogError(transform.name + " Flurry Parameter Count Error !");
                return;
            }
            pluginManager.CommonButtonClickRecord(eventName, parameterNams, parameterValues, needSceneId);
        }	
	}
}
