/*
 * Handles a spa tool that is picked up, dragged and dropped into a slot rather than worked over
 * the face. Pressing moves it into the shared drag parent in its held pose, and releasing returns
 * it to its original parent. For Spa_Mask, the release then tweens it to the nearest free slot in
 * GameData.listSpaPutPos and marks a drop item as in use. The nozzle and plate signals, subscribed
 * in OnRegister and removed in OnUnRegister, free the tool again. It returns to its rest pose
 * while slots remain, or is hidden by zero scale once none are left.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    public class GameSpaDropItemView : GameView, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler, UnityEngine.EventSystems.IBeginDragHandler,
                                       UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IEndDragHandler
    {

        #region Params
        public AssetCategoryType targetCategoryType;
        public GameObject[] hideObjs;

        private Vector3 recordScale;
        /// <summary>
        /// Local position under recordParentTrans, restored by ChangeTransform(false, ...).
        /// </summary>
        private Vector3 recordPos;
        public Vector3 toolPosOffSet;
        public Vector3 toolRayPos;

        private Vector3 recordEurAngle;
        public Vector3 changeScale = Vector3.one;
        public Vector3 changeAngle;

        private Image dragParentImage;
        private Transform recordParentTrans;
        private Camera uiCamera;

        [Inject]
        public GameMakeupController makeupController { get; set; }
        [Inject]
        public GamePlayerDressController dressController { get; set; }
        [Inject]
        public RequestPlayAnimSignal requestAnimSignal { get; set; }
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public SpaNozzleStatusSignal nozzleStatusSignal { get; set; }
        [Inject]
        public ShowOrHideSpaPlateSignal showOrHideSpaPlateSignal { get; set; }
        [Inject]
        public SoundManager soundManager { get; set; }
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
            // For Spa_Mask this replaces the shared slot list in GameData with a fresh list of two
            // slots.
            InitPutToolsData();

            dragParentImage = GameObject.Find("Spa - ToolsDragParent").GetComponent<Image>();
            uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
            // Listeners are added here and removed in OnUnRegister, so the view reacts to these
            // signals only while it is registered.
            nozzleStatusSignal.AddListener(SpaNozzleStatusEvent);
            showOrHideSpaPlateSignal.AddListener(ShowOrHideSpaPlateEvent);
        }

        protected override void OnUnRegister()
        {
            dragParentImage = null;
            recordParentTrans = null;
            nozzleStatusSignal.RemoveListener(SpaNozzleStatusEvent);
            showOrHideSpaPlateSignal.RemoveListener(ShowOrHideSpaPlateEvent);

            gameData.listNoseStripTrans.Remove(transform);

            base.OnUnRegister();
        }
        #endregion

        //============================================================================

        #region Drag&Down&Up&Begin&End
        public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main);

            SetDragToolParent(true);
            // In this class HideTargetObjs passes its argument straight to SetActive, so false
            // hides the objects on press and true shows them on release.
            HideTargetObjs(false);
            ChangeTransform(true, eventData.position);

            GetComponent<CanvasGroup>().blocksRaycasts = false;
            dressController.mCurCharacterController.MakeCharacterFaceToCamera();
        }
        public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            SetDragToolParent(false);
            HideTargetObjs(true);
            // Called after reparenting back, so the slot positions it tweens to are local to the
            // original parent.
            ProsscessPutTools();
        }
        public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Only Spa_Mask requests the Prepare animation when a drag starts.
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Mask:
                    requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, (int)SpaAnimType.Prepare);
                    break;
            }
        }
        public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Follows the pointer through the UI camera, then applies toolPosOffSet in the tool's
            // own frame.
            transform.position = uiCamera.ScreenToWorldPoint(eventData.position);
            transform.position = transform.TransformPoint(toolPosOffSet);
        }
        public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {

        }
        #endregion

        //============================================================================

        #region Methods
        private void InitPutToolsData()
        {
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Mask:
                    // Each call discards the previous list, so both slots become free again.
                    gameData.listSpaPutPos = new System.Collections.Generic.List<Vector3>();
                    gameData.listSpaPutPos.Add(new Vector3(-240f, 358f, 0f));
                    gameData.listSpaPutPos.Add(new Vector3(-400f, 358f, 0f));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Picks the slot whose x is closest to the tool's current local x; y is ignored. For
        /// example, a tool released at x = -300 is 60 from -240 and 100 from -400, so it goes to
        /// -240. If no slot lies within 1000 on x, or none is left, the result stays at zero.
        /// </summary>
        private void ProsscessPutTools()
        {
            Vector3 pResultPos = Vector3.zero;

            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Mask:
                    float pDistance = 1000f;
                    foreach (Vector3 pSlotPos in gameData.listSpaPutPos)
                    {
                        float pValue = Mathf.Abs(pSlotPos.x - transform.localPosition.x);
                        if (pValue < pDistance)
                        {
                            pResultPos = pSlotPos;
                            pDistance = pValue;
                        }
                    }
                    // The chosen slot is taken out so the next drop cannot land there; removing a
                    // zero result that was never in the list changes nothing.
                    gameData.listSpaPutPos.Remove(pResultPos);

                    // Tweens only the local position, over 0.2 s; scale and angle keep the held
                    // pose set on press.
                    LeanTween.moveLocal(gameObject, pResultPos, 0.2f);
                    gameData.spaDropItemInUse = true;
                    requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, (int)SpaAnimType.Prepare);

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reacts only to a true status; false is ignored.
        /// </summary>
        private void SpaNozzleStatusEvent(bool pStatus)
        {
            if (pStatus)
            {
                gameData.spaDropItemInUse = false;

                switch (targetCategoryType)
                {
                    case AssetCategoryType.Spa_Mask:
                        // While a slot remains, the list is refilled to both slots and the tool
                        // goes back to its rest pose with raycasts on again. Once the list is
                        // empty, zero scale hides the tool instead.
                        if (gameData.listSpaPutPos.Count > 0)
                        {
                            InitPutToolsData();
                            ChangeTransform(false, recordPos);
                            GetComponent<CanvasGroup>().blocksRaycasts = true;
                        }
                        else
                        {
                            transform.localScale = Vector3.zero;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Ignores both arguments: any plate signal frees the tool just as a true nozzle status
        /// does, then requests the Finish animation.
        /// </summary>
        private void ShowOrHideSpaPlateEvent(bool pIsShow, AssetCategoryType pCategoryType)
        {
            SpaNozzleStatusEvent(true);
            requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName,(int)SpaAnimType.Finish);
        }

        /// <summary>
        /// Passing true activates every entry; passing false deactivates them.
        /// </summary>
        private void HideTargetObjs(bool pStatus)
        {
            for (int i = 0; i < hideObjs.Length; i++)
            {
                hideObjs[i].SetActive(pStatus);
            }
        }

        /// <summary>
        /// SetParent keeps the world position, so reparenting does not move the tool on screen.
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
        #endregion

        //============================================================================
    }
}
