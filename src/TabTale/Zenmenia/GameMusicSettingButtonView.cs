/*
 * Toggles game sound from a button whose sprite shows the state. pluginMgr.MusicIsOn holds the
 * setting, and SetImageStatus applies it to the sprite and to the SoundManager layers.
 */
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    public class GameMusicSettingButtonView : GameUIButtonView
    {

        public Sprite switchSprite;
        private Sprite recordSprite;
        private Image targetImage;

        public bool isOn = true;

        #region Inject

        [Inject]
        public SoundManager soundManager { get; set; }
        

        [Inject]
        public GamePluginManager pluginMgr { get; set; }

        #endregion

        #region Strange lifecycle
        protected override void OnRegister()
        {
            base.OnRegister();

            targetImage = transform.GetComponent<Image>();
            // The sprite set in the editor is kept as the on image; switchSprite is the off image.
            recordSprite = targetImage.sprite;

            // The saved setting replaces the inspector value of isOn.
            isOn = pluginMgr.MusicIsOn;
            SetImageStatus();
        }
        protected override void OnUnRegister()
        {
            base.OnUnRegister();

        }
        #endregion


        public void OnClick()
        {
            isOn = !isOn;
            pluginMgr.MusicIsOn = isOn;
            SetImageStatus();
            // Logs the new state, so turning sound off logs Sound_Off.
            pluginMgr.LogEvent("Cover_Page", "Clicks", !isOn ? "Sound_Off" : "Sound_On");
        }

        private void SetImageStatus()
        {
            targetImage.sprite = !isOn ? switchSprite : recordSprite;
            targetImage.SetNativeSize();
            // Turning sound off stops the main layer before muting every layer; turning it on only
            // unmutes.
            if (isOn)
            {
                soundManager.UnMuteAllLayers();
            }
            else
            {
                soundManager.StopSoundLayer(SoundLayer.Main);
                soundManager.MuteAllLayers();
            }
        }
    }
}
