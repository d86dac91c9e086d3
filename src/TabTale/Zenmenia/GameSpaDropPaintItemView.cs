/*
 * Runs a nose-strip step: the player drags a strip onto the face, it tweens to a fixed spot, and
 * after a delay it blinks until it is dragged off. Each registered instance adds its transform to
 * GameData.listNoseStripTrans, and placing one strip hides every other registered strip through
 * its parent's scale. The startShowEffect and stopShowEffect flags split the flow into two phases.
 * Before placement, press and release pick up and place the strip. Afterwards, press and release
 * return early, and the begin-drag and end-drag handlers peel the strip off, end the category and
 * select the next one.
 */
using System;
using UnityEngine;
using System.Collections;
using strange.extensions.signal.impl;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    public class GameSpaDropPaintItemView : GameView, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler, UnityEngine.EventSystems.IBeginDragHandler,
                                            UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IEndDragHandler
    {

        #region Params
        public AssetCategoryType targetCategoryType;
        public GameObject[] hideObjs;
        /// <summary>
        /// Local position the strip tweens to on release. OnRegister forces its y to 303, so only x
        /// and z come from the inspector.
        /// </summary>
        public Vector3 targetPutPos = Vector3.zero;

        private Vector3 recordScale;
        private Vector3 recordPos;
        public Vector3 toolPosOffSet;
        public Vector3 toolRayPos;

        private Vector3 recordEurAngle;
        public Vector3 changeScale = Vector3.one;
        public Vector3 changeAngle;

        private Image dragParentImage;
        private Transform recordParentTrans;
        /// <summary>
        /// Image on the first child, which the blink loop fades; this object needs at least one
        /// child that carries an Image.
        /// </summary>
        private Image selfImage;

        [Inject]
        public GamePlayerDressController dressController { get; set; }
        [Inject]
        public RequestPlayAnimSignal requestAnimSignal { get; set; }
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public ShowOrHideSpaPlateSignal showOrHideSpaPlateSignal { get; set; }
        [Inject]
        public UICategoryButtonSelectByNameSignal buttonSelectByNameSignal { get; set; }
        [Inject]
        public SpaCleanMainPaintSignal cleanMainPaintSignal { get; set; }
        [Inject]
        public SpaCategoryOverSignal categoryOverSignal { get; set; }
        [Inject]
        public ShowOrHideToolTipSignal showToolTipSignal { get; set; }
        [Inject]
        public SoundManager soundManager { get; set; }

        private Camera uiCamera;
        /// <summary>
        /// Limits the category-over signal to one dispatch per view, since it is never cleared.
        /// </summary>
        private bool isCategoryFinished;

        /// <summary>
        /// Set by the coroutine one frame after placement. From then on press and release are
        /// ignored, and a drag removes the strip.
        /// </summary>
        private bool startShowEffect;
        /// <summary>
        /// Set when the placed strip starts being dragged; it ends the blink loop.
        /// </summary>
        private bool stopShowEffect;

        #endregion

        //============================================================================

        #region MonoBehaviour
        protected override void OnRegister()
        {
            base.OnRegister();

            recordScale = transform.localScale;
            recordPos = transform.localPosition;
            recordEurAngle = transform.localEulerAngles;
            recordParentTrans = transform.parent;
            // Overrides the inspector y before any tween uses targetPutPos.
            targetPutPos.y = 303;
            InitPutToolsData();
            // Shows the tooltip and requests the PaintClean animation only for a category not yet
            // in listTipCategoryDatas.
            InitTipData();

            dragParentImage = GameObject.Find("Spa - ToolsDragParent").GetComponent<Image>();
            selfImage = transform.GetChild(0).GetComponent<Image>();
            uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
            showOrHideSpaPlateSignal.AddListener(ShowOrHideSpaPlateEvent);
        }

        protected override void OnUnRegister()
        {
            dragParentImage = null;
            recordParentTrans = null;
            showOrHideSpaPlateSignal.RemoveListener(ShowOrHideSpaPlateEvent);

            gameData.listNoseStripTrans.Remove(transform);
            // Always hides the tooltip and clears isTipShow, whether or not this view showed it.
            HideTipData();

            base.OnUnRegister();
        }
        #endregion

        //============================================================================

        #region Drag&Down&Up&Begin&End
        public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // The click sound plays even when the press is then ignored because the strip is
            // already placed.
            soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main);

            if (startShowEffect)
            {
                return;
            }
            SetDragToolParent(true);
            HideTargetObjs(true);
            ChangeTransform(true, eventData.position);

            GetComponent<CanvasGroup>().blocksRaycasts = false;
            dressController.mCurCharacterController.MakeCharacterFaceToCamera();

            requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, (int)SpaAnimType.StagePrepare);
        }
        public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (startShowEffect)
            {
                return;
            }

            // Marks the tip as done before placing, so later registrations of this category show
            // no tooltip.
            FinishedTip();
            SetDragToolParent(false);
            // Reparenting back comes first, so targetPutPos is taken in the original parent's
            // space. The main paint cleaning is dispatched only when the 0.2 s tween completes.
            LeanTween.moveLocal(gameObject, targetPutPos, 0.2f).setOnComplete(ProcessCleanMainMaskPaint);
            gameData.spaDropItemInUse = true;
            requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, (int)SpaAnimType.StageFinished);
            // The coroutine hides the other strips and, one frame later, moves this view into the
            // placed phase.
            StartCoroutine(ProcessSpecialTools());
        }
        public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Before placement a drag start does nothing here. After it, the off sound plays and
            // the category is reported over once.
            if (startShowEffect)
            {
                stopShowEffect = true;

                soundManager.PlaySound(CustomSoundMapping.Map.NosestripOffEffect, SoundLayer.Main);

                if (!isCategoryFinished)
                {
                    isCategoryFinished = true;
                    categoryOverSignal.Dispatch(targetCategoryType);
                }
            }
        }
        public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            transform.position = uiCamera.ScreenToWorldPoint(eventData.position);
            transform.position = transform.TransformPoint(toolPosOffSet);
        }
        public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Only a placed strip ends the step: its parent is hidden by zero scale and the drop
            // item is freed before the next category is chosen.
            if (startShowEffect)
            {
                gameData.spaDropItemInUse = false;
                transform.parent.localScale = Vector3.zero;

                ProcessCategoryOver();
            }
        }
        #endregion

        //============================================================================

        #region Methods
        private void InitPutToolsData()
        {
            // Every registered instance joins the shared list that ProcessSpecialTools walks;
            // OnUnRegister removes it.
            gameData.listNoseStripTrans.Add(transform);
        }

        /// <summary>
        /// Ignores both arguments: any plate signal frees the drop item and hides this strip by
        /// zero scale.
        /// </summary>
        private void ShowOrHideSpaPlateEvent(bool pIsShow, AssetCategoryType pCategoryType)
        {
            gameData.spaDropItemInUse = false;
            transform.localScale = Vector3.zero;
            requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, (int)SpaAnimType.StageFinished);
        }

        private void ProcessCleanMainMaskPaint()
        {
            cleanMainPaintSignal.Dispatch(targetCategoryType);
        }

        /// <summary>
        /// Hides every other strip by zeroing its parent's scale. After a one-frame wait it turns
        /// raycasts back on, which OnPointerDown turned off, and sets startShowEffect.
        /// </summary>
        private IEnumerator ProcessSpecialTools()
        {
            foreach (Transform pTrans in gameData.listNoseStripTrans)
            {
                if (transform != pTrans)
                {
                    pTrans.parent.localScale = Vector3.zero;
                }
            }

            soundManager.PlaySound(CustomSoundMapping.Map.NosestripOnEffect, SoundLayer.Main);
            yield return new WaitForEndOfFrame();
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            startShowEffect = true;

            // The image stays steady for 4 s, then its alpha alternates between 0 and 255,
            // starting with 0, every 0.5 s. For example, if the strip is placed at Time.time 10,
            // the first change comes on the first frame after 14 and the next after 14.5.
            // startShowEffect is never cleared, so only stopShowEffect ends the loop.
            float timeDuration = Time.time + 4f;
            bool colorStatus = false;
            while (startShowEffect && !stopShowEffect)
            {
                if (timeDuration < Time.time)
                {
                    timeDuration = Time.time + 0.5f;
                    Color pColor = selfImage.color;
                    pColor.a = colorStatus ? 255 : 0;
                    selfImage.color = pColor;
                    colorStatus = !colorStatus;
                }

                yield return new WaitForEndOfFrame();
            }

            // Leaves the image opaque white once the strip is pulled off.
            selfImage.color = Color.white;
        }

        /// <summary>
        /// Passing true deactivates every entry and false activates them. Only the press calls this
        /// here, so the objects stay hidden after release.
        /// </summary>
        private void HideTargetObjs(bool pStatus)
        {
            for (int i = 0; i < hideObjs.Length; i++)
            {
                hideObjs[i].SetActive(!pStatus);
            }
        }

        /// <summary>
        /// SetParent keeps the world position when switching between the drag parent and the
        /// original parent.
        /// </summary>
        private void SetDragToolParent(bool pStatus)
        {
            dragParentImage.enabled = pStatus;
            Transform pTargetTrans = pStatus ? dragParentImage.transform : recordParentTrans;
            transform.SetParent(pTargetTrans);
        }

        /// <summary>
        /// pPos is read only when pStatus is true, as a screen position; otherwise the saved local
        /// pose is restored.
        /// </summary>
        private void ChangeTransform(bool pStatus, Vector3 pPos)
        {
            transform.localScale = pStatus ? changeScale : recordScale;
            transform.localEulerAngles = pStatus ? changeAngle : recordEurAngle;

            if (pStatus)
            {
                transform.position = uiCamera.ScreenToWorldPoint(pPos);
                transform.position = transform.TransformPoint(toolPosOffSet);
            }
            else
            {
                transform.localPosition = recordPos;
            }
        }

        /// <summary>
        /// Unlike the drag tool's version, this needs only the category recorded as over in
        /// GameData; it then plays FinishDone and selects the next category by name.
        /// </summary>
        private void ProcessCategoryOver()
        {
            if (!gameData.listSpaOverCategory.Contains(targetCategoryType))
            {
                return;
            }
            requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, (int)SpaAnimType.FinishDone);
            buttonSelectByNameSignal.Dispatch(gameData.GetNextSpaCategoryName(targetCategoryType));
        }

        //新手提示
        private void InitTipData()
        {
            // FinishedTip adds the category to this list, so the tooltip shows only until the
            // first placement.
            if (!gameData.listTipCategoryDatas.Contains(targetCategoryType))
            {
                showToolTipSignal.Dispatch(targetCategoryType, true);
                gameData.isTipShow = true;
                requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, (int)SpaAnimType.PaintClean);
            }
        }

        private void HideTipData()
        {
            gameData.isTipShow = false;
            showToolTipSignal.Dispatch(targetCategoryType, false);
        }

        private void FinishedTip()
        {
            // Adds the category at most once and hides the tooltip only that first time.
            if (!gameData.listTipCategoryDatas.Contains(targetCategoryType))
            {
                gameData.listTipCategoryDatas.Add(targetCategoryType);
                HideTipData();
            }
        }
        #endregion

        //============================================================================
    }
}
