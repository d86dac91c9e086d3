/*
 * Controls one category tab in the spa screen. A click dispatches the tab's category on the select
 * signal. Every tab hears that signal and compares names, so exactly the matching tab switches to
 * its selected sprites, turns the character to the camera and shows the plate for its first asset
 * type. When the category-over signal names one of the tab's asset types, the finished badge pops
 * in once.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System.Linq;
using TabTale;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia{
    public class GameSpaCategoryView : GameView,IPointerClickHandler{

        [Inject]
        public InitUICategoryButtonSignal initUICategoryButtonSignal { get; set; }

        /// <summary>
        /// Injected, then replaced by the first data sent on the init signal.
        /// </summary>
        [Inject]
        public TallenorUICategoryData selfCategoryData { get; set; }

        [Inject]
        public UICategoryButtonSelectSignal buttonSelectSignal { get; set; }

        [Inject]
        public UICategoryButtonSelectByNameSignal buttonSelectByNameSignal { get; set; }

        [Inject]
        public ShowOrHideSpaPlateSignal showOrHidePlateSignal { get; set; }

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public SpaCategoryOverSignal spaCategoryOverSignal{ get; set; }

        public Sprite recordSprite;
        /// <summary>
        /// Background sprite captured at registration, restored on deselection.
        /// </summary>
        private Sprite recordBGSprite;

        public Sprite selectSprite;
        public Sprite selectBGSprite;

        private Image targetBGImage;
        public Image targetImage;

        private bool isSelect = false;

        public GameObject finishedEffectObj;
        private bool isComplete = false;

        protected override void OnRegister(){
            base.OnRegister ();

            targetBGImage = GetComponent<Image> ();
            recordBGSprite = targetBGImage.sprite;

            initUICategoryButtonSignal.AddListener (InitCategoryButton);
            buttonSelectSignal.AddListener (CategoryButtonSelectEvent);
            buttonSelectByNameSignal.AddListener (CategoryButtonSelectByNameEvent);
            spaCategoryOverSignal.AddListener (CategoryOverEvent);

            // Hidden at zero scale until CategoryOverEvent scales it up.
            if (finishedEffectObj != null) {
                finishedEffectObj.transform.localScale = Vector3.zero;
            }

        }

        protected override void OnUnRegister(){
            buttonSelectSignal.RemoveListener (CategoryButtonSelectEvent);
            buttonSelectByNameSignal.RemoveListener (CategoryButtonSelectByNameEvent);
            spaCategoryOverSignal.RemoveListener (CategoryOverEvent);
            initUICategoryButtonSignal.RemoveListener (InitCategoryButton);

            base.OnUnRegister ();
        }

        /// <summary>
        /// Each tab keeps the first data dispatched after it registers and then stops listening.
        /// </summary>
        private void InitCategoryButton(TallenorUICategoryData pTargetData){
            selfCategoryData = pTargetData;

            initUICategoryButtonSignal.RemoveListener (InitCategoryButton);
        }

        /// <summary>
        /// Selection is applied through the signal, so this tab highlights itself like any other
        /// listener.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData){
            if (isSelect)
                return;

            soundManager.PlaySound (CustomSoundMapping.Map.CategoryButtonClick, SoundLayer.Main, false);
            buttonSelectSignal.Dispatch (selfCategoryData);
        }

        private void CategoryButtonSelectEvent(TallenorUICategoryData pTargetData){
            CategoryButtonSelectByNameEvent (pTargetData.categoryName);
        }

        private void CategoryButtonSelectByNameEvent(string pTargetCategoryName){
            bool tIsSelct = pTargetCategoryName == selfCategoryData.categoryName;

            // An unchanged state returns early, so repeated selects do not resend the plate
            // signal; deselection only swaps the sprites back.
            if (tIsSelct == isSelect)
                return;

            isSelect = tIsSelct;

            targetBGImage.sprite = isSelect ? selectBGSprite : recordBGSprite;

            targetImage.sprite = isSelect ? selectSprite : recordSprite;

            //转换人物视角
            if (isSelect) {
                if (dressController.mCurCharacterController != null) {
                    dressController.mCurCharacterController.MakeCharacterFaceToCamera (null, null);
                }

                // Only the first asset type of the category opens the plate.
                showOrHidePlateSignal.Dispatch (true, selfCategoryData.assetCategoryTypes [0]);
            }
        }

        /// <summary>
        /// Runs once per tab: isComplete blocks repeats, and types outside this category are
        /// ignored. The badge grows from zero to full size over 0.5 s with an elastic ease.
        /// </summary>
        private void CategoryOverEvent(AssetCategoryType pTargetType){
            if (!selfCategoryData.assetCategoryTypes.ToList ().Contains (pTargetType) || isComplete)
                return;

            isComplete = true;
            LeanTween.scale (finishedEffectObj, Vector3.one, 0.5f).setEase (LeanTweenType.easeOutElastic);
        }
    }
}
