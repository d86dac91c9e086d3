/*
 * Drives a spa tool the player presses and drags over the character's face. On press it moves the
 * tool into a shared drag parent, swaps its pose and optional sprite, and starts a particle effect
 * that Update keeps on a point of the tool each frame. While the tool is held, Update fills a
 * progress bar: perfume fills at a fixed rate, and the face categories fill only while a ray from
 * the tool hits the makeup target's MeshCollider. When the bar reaches 1, the category-over signal
 * is dispatched once. On release, OnPointerUp restores the tool, and if the category is both
 * finished and recorded as over in GameData, it plays the finish animation and moves on.
 */
using System;
using UnityEngine;
using strange.extensions.signal.impl;
using UnityEngine.UI;
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
    public class GameSpaDragItemView : GameView, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler, UnityEngine.EventSystems.IBeginDragHandler,
                                       UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IEndDragHandler
    {

        #region Params
        /// <summary>
        /// Chooses both the particle that InitDragDatas looks up and the progress rule that Update
        /// applies; any other category still plays its particles but never advances the bar.
        /// </summary>
        public AssetCategoryType targetCategoryType;
        /// <summary>
        /// These objects are deactivated while the tool is held and reactivated on release.
        /// </summary>
        public GameObject[] hideObjs;

        /// <summary>
        /// Rest pose captured in OnRegister. ChangeTransform(false, ...) writes it back as local
        /// values, so it is only valid under recordParentTrans.
        /// </summary>
        private Vector3 recordScale;
        private Vector3 recordPos;
        /// <summary>
        /// Offset in the tool's own local space, applied after the tool is placed under the
        /// pointer, so it scales and rotates with the tool.
        /// </summary>
        public Vector3 toolPosOffSet;
        /// <summary>
        /// Local point on the tool where the particle effect is anchored each frame.
        /// </summary>
        public Vector3 toolRayPos;

        private Vector3 recordEurAngle;
        public Vector3 changeScale = Vector3.one;
        public Vector3 changeAngle;

        private Image dragParentImage;
        private Transform recordParentTrans;

        public Image processBarImage;
        public ParticleSystem targetParticleEffect;
        /// <summary>
        /// Screen-space depth added before converting to the particle camera's world space; it sets
        /// how far in front of that camera the effect sits.
        /// </summary>
        public float targetWorldPosZ;

        private Camera particleCamera;
        private Camera uiCamera;
        /// <summary>
        /// Set once the bar reaches 1 and never cleared here, so the category-over signal fires at
        /// most once for this view, and ProcessCategoryOver can only proceed after it is set.
        /// </summary>
        private bool isCategoryFinished;

        public bool useNewSprite;
        private Sprite recordSprite;
        public Sprite changeSprite;
        /// <summary>
        /// True from press to release; Update does nothing while it is false.
        /// </summary>
        private bool startOperation;

        [Inject]
        public GameMakeupController makeupController { get; set; }
        [Inject]
        public GamePlayerDressController dressController { get; set; }
        [Inject]
        public RequestPlayAnimSignal requestAnimSignal { get; set; }
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public SoundManager soundManager { get; set; }
        [Inject]
        public SpaCleanMainPaintSignal cleanMainPaintSignal { get; set; }
        [Inject]
        public ShowOrHideSpaPlateSignal showSpaPlateSignal { get; set; }
        [Inject]
        public UICategoryButtonSelectByNameSignal buttonSelectByNameSignal { get; set; }
        [Inject]
        public SpaCategoryOverSignal spaCategoryOverSignal { get; set; }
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
            // Needs an Image on this object; the original sprite is saved so ChangeSprite can put
            // it back.
            recordSprite = GetComponent<Image>().sprite;
            particleCamera = GameObject.FindWithTag("Camera_Particel").GetComponent<Camera>();

            dragParentImage = GameObject.Find("Spa - ToolsDragParent").GetComponent<Image>();
            uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
            // For perfume and steam, this fills targetParticleEffect when it was left unassigned;
            // every other category relies on the assigned field.
            InitDragDatas();

            // A value of 0 deactivates the bar, so it starts hidden.
            SetProcessBarValue(0f);
        }

        protected override void OnUnRegister()
        {
            dragParentImage = null;
            recordParentTrans = null;

            // List.Remove does nothing when the transform was never added.
            gameData.listNoseStripTrans.Remove(transform);

            base.OnUnRegister();

        }

        private void Update()
        {
            if (startOperation)
            {
                // Projects the anchor point to the screen through the UI camera, then adds
                // targetWorldPosZ as depth so that ScreenToWorldPoint on the particle camera lands
                // at that distance. This keeps the effect on the tool across the two cameras.
                Vector3 pPosition = uiCamera.WorldToScreenPoint(transform.TransformPoint(toolRayPos)) + Vector3.forward * targetWorldPosZ;
                Vector3 pPtrPosition = particleCamera.ScreenToWorldPoint(pPosition);
                targetParticleEffect.transform.position = pPtrPosition;

                // Starts the effect and its sound only when it is not already playing, so holding
                // the tool does not restart them every frame.
                if (!targetParticleEffect.isPlaying)
                {
                    targetParticleEffect.Play();
                    PlaySoundEffect(true);
                }
                
                switch (targetCategoryType)
                {
                    case AssetCategoryType.Spa_Perfume:
                        // Perfume fills with no hit test at 0.4 per second, so from the 0.001 set
                        // on press it reaches 1 after about 2.5 s. The clamp lands the bar on
                        // exactly 1, which lets the inequality check stop the fill.
                        if (GetProcessBarValue != 1f)
                        {
                            float pValue = GetProcessBarValue + Time.deltaTime * 0.4f;
                            pValue = Mathf.Clamp(pValue, 0f, 1f);
                            SetProcessBarValue(pValue);
                        }
                        else if (!isCategoryFinished)
                        {
                            isCategoryFinished = true;
                             spaCategoryOverSignal.Dispatch(targetCategoryType);
                        }
                        break;
                    case AssetCategoryType.Spa_Cleanser:
                    case AssetCategoryType.Spa_Pimple:
                    case AssetCategoryType.Spa_PimpleSwab:
                    case AssetCategoryType.Spa_Mask:
                    case AssetCategoryType.Spa_Steam:
                        if (GetProcessBarValue != 1f)
                        {
                            // The probe point is 100 units above the tool's pivot in its local
                            // space. Its screen position through the UI camera becomes a ray cast
                            // from the main camera.
                            pPosition = new Vector3(0f, 100f, 0f);
                            Ray pRay = Camera.main.ScreenPointToRay(uiCamera.WorldToScreenPoint(transform.TransformPoint(pPosition)));
                            MeshCollider pCollider = makeupController.MakeupTargetTrans.GetComponent<MeshCollider>();
                            RaycastHit hitInfo;

                            // Only the makeup target's MeshCollider is tested, so other colliders
                            // never count. At 0.3 per second a full bar needs about 3.3 s of hits
                            // in total; time off the face pauses the fill but keeps the progress
                            // until release.
                            if (pCollider.Raycast(pRay, out hitInfo, float.PositiveInfinity))
                            {
                                float pValue = GetProcessBarValue + Time.deltaTime * 0.3f;
                                pValue = Mathf.Clamp(pValue, 0f, 1f);
                                SetProcessBarValue(pValue);
                            }
                        }
                        else if (!isCategoryFinished)
                        {
                            isCategoryFinished = true;
                            // The main paint is cleaned only while the category is not yet
                            // recorded as over in GameData; the category-over signal is sent
                            // either way.
                            if (!gameData.listSpaOverCategory.Contains(targetCategoryType))
                            {
                                cleanMainPaintSignal.Dispatch(targetCategoryType);
                            }
                            spaCategoryOverSignal.Dispatch(targetCategoryType);
                        }
                        break;
                    default:
                        break;
                }
            }
           
        }
        #endregion

        //============================================================================

        #region Drag&Down&Up&Begin&End
        public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Reparenting comes first, so the scale and angle that ChangeTransform sets are local
            // to the drag parent.
            SetDragToolParent(true);
            HideTargetObjs(true);
            ChangeSprite(true);
            ChangeTransform(true, eventData.position);

            // Lets UI raycasts pass through the held tool to whatever lies beneath it.
            GetComponent<CanvasGroup>().blocksRaycasts = false;
            dressController.mCurCharacterController.MakeCharacterFaceToCamera();

            startOperation = true;
            // A small non-zero value makes the bar visible, which GetProcessBarValue needs in
            // order to read fillAmount instead of 0.
            SetProcessBarValue(0.001f);

            requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, (int)SpaAnimType.Prepare);
        }
        public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // This must run before ChangeTransform(false, recordPos), because recordPos is a local
            // position under the original parent.
            SetDragToolParent(false);
            HideTargetObjs(false);
            ChangeSprite(false);
            GetComponent<CanvasGroup>().blocksRaycasts = true;

            startOperation = false;
            // Progress is always reset on release, so an unfinished category starts over on the
            // next press.
            SetProcessBarValue(0f);
            targetParticleEffect.Stop();
            PlaySoundEffect(false);

            ChangeTransform(false, recordPos);
            requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, (int)SpaAnimType.Finish);

            // Runs last, after the tool is restored and the Finish animation is requested.
            ProcessCategoryOver();
        }
        public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
        }
        public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Puts the tool at the pointer in world space, then shifts it by toolPosOffSet in its
            // own rotated and scaled frame, as ChangeTransform does on press.
            transform.position = uiCamera.ScreenToWorldPoint(eventData.position);
            transform.position = transform.TransformPoint(toolPosOffSet);
        }
        public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
        }
        #endregion

        //============================================================================

        #region Methods
        private void InitDragDatas()
        {
            // Only perfume and steam fall back to a scene lookup by name, and only when the field
            // is unassigned; Update and OnPointerUp use targetParticleEffect for every category.
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Perfume:
                    if (targetParticleEffect == null)
                    {
                        targetParticleEffect = GameObject.Find("particle_spa_perfume").GetComponent<ParticleSystem>();
                    }
                    break;
                case AssetCategoryType.Spa_Steam:
                    if (targetParticleEffect == null)
                    {
                        targetParticleEffect = GameObject.Find("particle_spa_steam").GetComponent<ParticleSystem>();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Passing true deactivates every entry; passing false reactivates them.
        /// </summary>
        private void HideTargetObjs(bool pStatus)
        {
            for (int i = 0; i < hideObjs.Length; i++)
            {
                hideObjs[i].SetActive(!pStatus);
            }
        }

        /// <summary>
        /// Enables the drag parent's Image only while a tool is held. SetParent keeps the world
        /// position, so the tool does not jump when it changes parent.
        /// </summary>
        private void SetDragToolParent(bool pStatus)
        {
            dragParentImage.enabled = pStatus;
            Transform pTargetTrans = pStatus ? dragParentImage.transform : recordParentTrans;
            transform.SetParent(pTargetTrans);
        }

        private void SetProcessBarValue(float pValue)
        {
            // Any value of 0 or below hides the bar; fillAmount is written either way.
            processBarImage.gameObject.SetActive(pValue > 0f);
            processBarImage.fillAmount = pValue;
        }

        private void ChangeSprite(bool pStatus)
        {
            // Without useNewSprite the sprite is never touched. SetNativeSize resizes the Image to
            // each sprite's own size.
            if (!useNewSprite)
            {
                return;
            }
            GetComponent<Image>().sprite = pStatus ? changeSprite : recordSprite;
            GetComponent<Image>().SetNativeSize();
        }

        private void ChangeTransform(bool pStatus, Vector3 pPos)
        {
            // pPos is read as a screen position only when pStatus is true; the restore branch
            // always uses recordPos.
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
        /// Reads 0 whenever the bar object is inactive, so a hidden bar counts as empty whatever
        /// fillAmount it still holds.
        /// </summary>
        private float GetProcessBarValue
        {
            get
            {
                return processBarImage.gameObject.activeSelf ? processBarImage.fillAmount : 0f;
            }
        }

        private void ProcessCategoryOver()
        {
            // Needs both the category recorded as over in GameData and this view's own finished
            // flag; releasing before the bar fills does nothing more.
            if (!gameData.listSpaOverCategory.Contains(targetCategoryType) || !isCategoryFinished)
            {
                return;
            }
           requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, (int)SpaAnimType.FinishDone);
            // Perfume closes the spa plate; every other category selects the next category button
            // by its name from GameData.
            if (targetCategoryType == AssetCategoryType.Spa_Perfume)
            {
                showSpaPlateSignal.Dispatch(false, targetCategoryType);
            }
            else
            {
                buttonSelectByNameSignal.Dispatch(gameData.GetNextSpaCategoryName(targetCategoryType));
            }
        }

        private void PlaySoundEffect(bool pStatus)
        {
            // Sound is skipped while the Music layer is muted, and also when the effect object has
            // no AudioSource.
            if (soundManager.IsLayerMuted(SoundLayer.Music))
            {
                return;
            }
            if (targetParticleEffect.GetComponent<AudioSource>() == null)
            {
                return;
            }

            if (pStatus)
            {
                targetParticleEffect.GetComponent<AudioSource>().Play();
            }
            else
            {
                targetParticleEffect.GetComponent<AudioSource>().Stop();
            }
        }
        #endregion

        //============================================================================
    }
}
