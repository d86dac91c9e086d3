/*
 * Drives one tab button of the nail category bar. Init binds it once to its category data. A click
 * asks for that category's items unless gameData.processNewCategoryItem is set. Each selection
 * broadcast swaps the background and icon sprites between their normal and selected forms.
 */
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    public class GameNailCategoryView : GameView
    {

        private Sprite recordSpriteBG;
        public Sprite selectSpriteBG;


        public Sprite recordSprite;
        public Sprite selectSprite;

        private Image targetBGImage;
        public Image targetImage;
        private bool isSelect;

        #region Inject

        [Inject]
        public InitUICategoryButtonSignal initUICategoryButtonSignal { get; set; }

        [Inject]
        public TallenorUICategoryData selfCategoryData { get; set; }

        [Inject]
        public CreateNailUICategoryItemsSignal createUICategoryItemsSignal { get; set; }

        [Inject]
        public UICategoryButtonSelectSignal buttonSelectSignal { get; set; }


        [Inject]
        public GamePlayerDressController dressController { get; set; }

        [Inject]
        public HideMakeupDragToolViewSignal hideDragToolSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GameData gameData { get; set; }
        #endregion

        #region Strange lifecycle
        protected override void OnRegister()
        {
            base.OnRegister();

            targetBGImage = transform.GetComponent<Image>();
            // The background sprite set in the editor is kept as the normal sprite for
            // deselecting.
            recordSpriteBG = targetBGImage.sprite;

            initUICategoryButtonSignal.AddListener(InitCategoryButton);
            buttonSelectSignal.AddListener(CategoryButtonSelectEvent);
        }
        protected override void OnUnRegister()
        {
            initUICategoryButtonSignal.RemoveListener(InitCategoryButton);
            buttonSelectSignal.RemoveListener(CategoryButtonSelectEvent);
            base.OnUnRegister();
            
        }
        #endregion

        public void OnClick()
        {
            // Clicks do nothing, not even the sound, while gameData.processNewCategoryItem is
            // true.
            if(gameData.processNewCategoryItem)return;
            soundManager.PlaySound(CustomSoundMapping.Map.CategoryButtonClick, SoundLayer.Main);
            createUICategoryItemsSignal.Dispatch(selfCategoryData);
        }
        private void InitCategoryButton(TallenorUICategoryData pTargetData)
        {
            selfCategoryData = pTargetData;
            // Removed after the first call, so the tab keeps the first category data dispatched
            // after registration.
            initUICategoryButtonSignal.RemoveListener(InitCategoryButton);
        }

        private void CategoryButtonSelectEvent(TallenorUICategoryData pTargetData)
        {
            // Categories are matched by name. The early return skips unchanged states. Because
            // isSelect starts false, a broadcast for another tab leaves an unselected tab as it
            // is, and reselecting the same tab does not send the hide signal again.
            bool _IsOn = pTargetData.categoryName == selfCategoryData.categoryName;
            if (_IsOn == isSelect)return;
            isSelect = _IsOn;
            targetBGImage.sprite = !_IsOn ? recordSpriteBG : selectSpriteBG;
            targetImage.sprite = !_IsOn ? recordSprite : selectSprite;
            // Only a tab that has just become selected hides the makeup drag tool.
            if (_IsOn)hideDragToolSignal.Dispatch();
        }

    }
}
