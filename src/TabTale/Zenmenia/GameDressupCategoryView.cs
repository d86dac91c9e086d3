using UnityEngine.UI;
using UnityEngine;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Dress-up and make-up category tab: it swaps the background and icon sprites when its category
    /// is selected and asks for that category's items on click, as GameNailCategoryView does for nails.
    /// </summary>
    public class GameDressupCategoryView : GameView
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
        public CreateUICategoryItemsSignal createUICategoryItemsSignal { get; set; }

        [Inject]
        public UICategoryButtonSelectSignal buttonSelectSignal { get; set; }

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
            // Clicks are ignored while new category items are still being created.
            if (gameData.processNewCategoryItem) return;
            soundManager.PlaySound(CustomSoundMapping.Map.CategoryButtonClick, SoundLayer.Main);
            createUICategoryItemsSignal.Dispatch(selfCategoryData);
        }

        private void InitCategoryButton(TallenorUICategoryData pTargetData)
        {
            selfCategoryData = pTargetData;
            // Keeps only the first category data broadcast; later ones are meant for other tabs.
            initUICategoryButtonSignal.RemoveListener(InitCategoryButton);
        }

        private void CategoryButtonSelectEvent(TallenorUICategoryData pTargetData)
        {
            bool _IsOn = pTargetData.categoryName == selfCategoryData.categoryName;
            if (_IsOn == isSelect) return;
            isSelect = _IsOn;
            targetBGImage.sprite = !_IsOn ? recordSpriteBG : selectSpriteBG;
            targetImage.sprite = !_IsOn ? recordSprite : selectSprite;
            // A new tab puts away the make-up drag tool of the last one.
            if (_IsOn) hideDragToolSignal.Dispatch();
        }
    }
}
