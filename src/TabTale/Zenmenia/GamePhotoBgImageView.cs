/*
 * Runs one panel of a sliding carousel of studio background images taken from
 * gameData.listPhotoImageData. Each panel sits in a horizontal slot at imageWidth * (selfBgIndex -
 * 1) and follows drag deltas from the move signal. On release it snaps one slot over or back, and
 * Update animates the snap. A panel that drifts more than one width plus 30% of the screen off
 * center jumps three widths the other way. It then requests the image for its new index, and the
 * result signal delivers the texture to the panel whose transform name matches. Layout waits until
 * InitImageScale succeeds; that method is retried every frame until the canvas aspect matches the
 * screen.
 */
using UnityEngine;
using TabTale;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia{
    public class GamePhotoBgImageView : GameView{

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public PhotoStudioBgImageMoveSignal bgImageMoveSignal { get; set; }

        [Inject]
        public RequestAssetIconSignal requestAssetIconSignal { get; set; }

        [Inject]
        public ResultAssetIconSignal resultIAssetIconSignal { get; set; }

        [Inject]
        public PhotoInitBgImageByTypeSignal initBgImageSignal { get; set; }

        [Inject]
        public TallenorAssetData tallenorAssetData { get; set; }

        /// <summary>
        /// Index into listPhotoImageData, which also fixes the starting slot: with a width of 1366,
        /// index 0 sits at x = -1366, index 1 at 0 and index 2 at 1366.
        /// </summary>
        public int selfBgIndex = 0;

        private PhotoBgType selfBgType = PhotoBgType.StudioBg;

        /// <summary>
        /// Placeholder sizes, replaced by the canvas width and this rect's height in
        /// InitImageScale.
        /// </summary>
        private float imageWidth = 1366;
        private float imageHeight = 768;
        /// <summary>
        /// targetMovePos is where Update animates toward; recordPos is the slot the panel last
        /// settled in, the base for the next snap.
        /// </summary>
        private Vector3 targetMovePos = Vector3.zero;
        private Vector3 recordPos = Vector3.zero;

        private RawImage selfImage = null;

        private bool initImageScale = false;
        private bool isSelfType = false;

        /// <summary>
        /// True only while Update is animating a released drag; drag events clear it so the finger
        /// controls the position.
        /// </summary>
        private bool isAdapting = false;

        /// <summary>
        /// Set to -1 or 1 by CorrectPos, consumed by ChangeImageBgByIndex and reset to 0 by
        /// ChangeBgUIImage.
        /// </summary>
        private int changeTexDir = 0;

        private bool hasCorrectPos = false;

        private bool IsChangingTexture = false;

        /// <summary>
        /// Makes only the first end event after a drag take effect; any non-end drag event clears
        /// it.
        /// </summary>
        private bool isProcessEnd = false;

        /// <summary>
        /// Direction of the last snap, used by Update to detect wrapping while animating;
        /// CorrectPos clears it so a snap wraps at most once.
        /// </summary>
        private int moveDir = 0;

        protected override void OnRegister(){
            base.OnRegister ();
            selfImage = GetComponent<RawImage>();
            selfImage.color = Color.white;

            initBgImageSignal.AddListener (InitBgImageEvent);

            resultIAssetIconSignal.AddListener (ResultDownloadImage);

            if (selfBgType == PhotoBgType.StudioBg) {
                bgImageMoveSignal.AddListener (OnPosMoveEvent);
            }
        }

        protected override void OnUnRegister(){
            if (selfBgType == PhotoBgType.StudioBg) {
                bgImageMoveSignal.RemoveListener (OnPosMoveEvent);
            }
            resultIAssetIconSignal.RemoveListener (ResultDownloadImage);

            initBgImageSignal.RemoveListener (InitBgImageEvent);

            base.OnUnRegister ();
        }

        /// <summary>
        /// A matching type shows this panel at y = 0, and any other type parks it at y = 1000. With
        /// pNeedOrder the slot x is clamped to -1..1 as an offset from the center index. Example: x
        /// = 1366 with center 4 of 5 images gives 5, which wraps to 0. Only -1 and Count need
        /// wrapping because the offset is at most one.
        /// </summary>
        private void InitBgImageEvent(PhotoBgType pType, bool pNeedOrder){
            isSelfType = pType == selfBgType;

            var tTargetPos = transform.localPosition;
            tTargetPos.y = isSelfType ? 0 : 1000;
            transform.localPosition = tTargetPos;

            if (isSelfType) {
                if (pNeedOrder) {
                    int tOrder = Mathf.Clamp ((int)transform.localPosition.x, -1, 1);

                    Debug.LogWarning ("order " + tOrder);

                    selfBgIndex = gameData.PhotoStudioCenterImageIndex + tOrder;
                    if (selfBgIndex < 0) {
                        selfBgIndex = gameData.listPhotoImageData.Count - 1;
                    } else if (selfBgIndex == gameData.listPhotoImageData.Count) {
                        selfBgIndex = 0;
                    }
                }

                // changeTexDir is 0 here unless a jump is pending, so this loads the image for the
                // current index unchanged.
                ChangeImageBgByIndex ();
            }
        }

        /// <summary>
        /// Returns early while the canvas aspect differs from the screen by more than 0.001, so
        /// Update retries it each frame until the canvas scaler has settled. After that,
        /// initImageScale stops further work. imageHeight is read from this rect before its offsets
        /// are rewritten below.
        /// </summary>
        private void InitImageScale(){
            if (initImageScale)
                return;

            CanvasScaler tCanvasScaler = GetComponentInParent<CanvasScaler> ();
            imageWidth = tCanvasScaler.GetComponent<RectTransform> ().GetWidth ();
            float tHeight = tCanvasScaler.GetComponent<RectTransform> ().GetHeight ();

            imageHeight = GetComponent<RectTransform> ().GetHeight ();

            float tImageScaleRatio = tHeight / imageWidth;
            float tScreenScaleRatio = (float)Screen.height / (float)Screen.width;

            if (Mathf.Abs(tImageScaleRatio - tScreenScaleRatio) > 0.001f)
                return;

            initImageScale = true;

            GetComponent<RectTransform> ().offsetMin = new Vector2 (-imageWidth / 2, -tHeight / 2);
            GetComponent<RectTransform> ().offsetMax = new Vector2 (imageWidth / 2, tHeight / 2);

            // Lays the panels side by side one canvas width apart, then keeps y on- or off-screen
            // by type.
            Vector3 tTargetPos = new Vector3 (imageWidth * (selfBgIndex - 1), transform.localPosition.y, 0);
            transform.localPosition = tTargetPos;

            var tMyPos = transform.localPosition;
            tMyPos.y = isSelfType ? 0 : 1000;
            transform.localPosition = tMyPos;

            recordPos = transform.localPosition;
            targetMovePos = transform.localPosition;

            // The panel that starts at x = 0 records itself as the center image used by
            // InitBgImageEvent.
            if (transform.localPosition.x == 0) {
                gameData.PhotoStudioCenterImageIndex = selfBgIndex;
            }

            InitShowTexUv ();
        }

        /// <summary>
        /// Crops the texture to cover the panel without stretching, centering the cut on the longer
        /// axis. Example: a 1000x1000 texture in a 1366x768 panel has ratio 1 &gt; 0.562, so tW =
        /// 1366, the UV height is 768/1366 ≈ 0.562, and y ≈ 0.219.
        /// </summary>
        private void InitShowTexUv(){
            if (selfImage.texture == null)
                return;

            bool tRatioW = ((float)selfImage.texture.height / (float)selfImage.texture.width) > (imageHeight / imageWidth);

            var tTextUv = new Rect (0, 0, 1, 1);
            if (tRatioW) {
                float tW = (imageWidth / selfImage.texture.width) * selfImage.texture.height;
                tTextUv.height = (imageHeight / tW);
                tTextUv.y = Mathf.Abs (1 - tTextUv.height) / 2;
            } else {
                float tH = (imageHeight / selfImage.texture.height) * selfImage.texture.width;
                tTextUv.width = (imageWidth / tH);
                tTextUv.x = Mathf.Abs (1 - tTextUv.width) / 2;
            }

            selfImage.uvRect = tTextUv;
        }

        private void ChangeImageBgByIndex(){
            // changeTexDir is -1, 0 or 1; moving three slots matches the three-panel jump in
            // CorrectPos. Example: index 1 of 5 after a jump right (changeTexDir 1) becomes -2,
            // wrapped to 3.
            selfBgIndex -= changeTexDir * 3;
            if (selfBgIndex < 0) {
                selfBgIndex += gameData.listPhotoImageData.Count;
            } else if (selfBgIndex >= gameData.listPhotoImageData.Count) {
                selfBgIndex -= gameData.listPhotoImageData.Count;
            }

            // Tagging the request with this object's name lets ResultDownloadImage ignore results
            // meant for the other panels.
            tallenorAssetData = gameData.listPhotoImageData [selfBgIndex];
            tallenorAssetData.targetCharacterName = transform.name;

            IsChangingTexture = true;

            requestAssetIconSignal.Dispatch (tallenorAssetData);
        }

        void Update(){
            // Cheap after the first success because of the initImageScale flag.
            InitImageScale ();

            if (isAdapting) {
                Vector3 tTargetPos = transform.localPosition;
                // Finishes when |x| is within 1 unit of |target x|; it then snaps exactly and, if
                // the resting slot is the center, publishes this index.
                if (Mathf.Abs(Mathf.Abs (tTargetPos.x) - Mathf.Abs (targetMovePos.x)) < 1f) {
                    isAdapting = false;
                    transform.localPosition = targetMovePos;
                    recordPos = transform.localPosition;

                    if (targetMovePos.x == 0) {
                        gameData.PhotoStudioCenterImageIndex = selfBgIndex;
                    }
                } else {
                    // Wrap checks mirror the drag path so a panel carried past the edge by the
                    // snap animation also jumps and reloads.
                    if (moveDir > 0) {
                        if (transform.localPosition.x > (imageWidth + (Screen.width * 0.3f))) {
                            CorrectPos (false);
                        }
                    }
                    if (moveDir < 0) {
                        if (transform.localPosition.x < (-imageWidth - (Screen.width * 0.3f ))) {
                            CorrectPos (true);

                        }
                    }

                    // Moves 10 * deltaTime of the remaining distance each frame, an ease-out that
                    // needs the finishing check above to end.
                    transform.localPosition = 
                        Vector3.Lerp (transform.localPosition, targetMovePos, Time.deltaTime * 10f);
                }
            }

        }

        /// <summary>
        /// Drag events add pDeltaPos.x straight to the position. The end event picks the snap
        /// target: beyond 30% of the screen width it moves one slot in the drag direction,
        /// otherwise back to recordPos. Example: on a 1920-wide screen the threshold is 576, so x =
        /// 700 targets recordPos + 1366.
        /// </summary>
        private void OnPosMoveEvent(Vector3 pDeltaPos, bool isEnd){
            //check if need change Image Bg
            if (isEnd) {
                // Runs on every end event, before the duplicate-end check.
                Resources.UnloadUnusedAssets ();
                if (isProcessEnd)
                    return;

                isProcessEnd = true;

                isAdapting = true;

                if (Mathf.Abs (pDeltaPos.x) > Screen.width * 0.3f) {

                    int tTargetOrder = pDeltaPos.x > 0 ? 1 : -1;
                    moveDir = tTargetOrder;

                    targetMovePos = recordPos;

                    targetMovePos.x += imageWidth * tTargetOrder;

                    // Stores the new slot now, so a later drag snaps relative to it even if the
                    // animation is interrupted.
                    recordPos = targetMovePos;
                } else {
                    targetMovePos = recordPos;
                }
            } else {
                isProcessEnd = false;

                targetMovePos = transform.localPosition;
                targetMovePos.x += pDeltaPos.x;

                transform.localPosition = targetMovePos;

                if (pDeltaPos.x > 0) {
                    if (transform.localPosition.x > (imageWidth + (Screen.width * 0.3f))) {
                        CorrectPos (false);
                    }
                } 
                if (pDeltaPos.x < 0) {
                    if (transform.localPosition.x < (-imageWidth - (Screen.width * 0.3f ))) {
                        CorrectPos (true);
                    }
                }

                // Stops the Update animation so it does not fight the finger.
                isAdapting = false;
            }
        }

        /// <summary>
        /// Shifts the current, target and resting positions by three widths together, so the
        /// animation continues seamlessly from the far side. Example: a panel heading to -2732
        /// (width 1366) moving left ends up heading to 1366. changeTexDir becomes the opposite
        /// sign, so the index moves three images the same way the panel moved.
        /// </summary>
        private void CorrectPos(bool pIsMoveLeft){
            int tTargetOrder = pIsMoveLeft ? 1 : -1;
            moveDir = 0;
            transform.localPosition += (imageWidth * 3) * Vector3.right * tTargetOrder;
            targetMovePos += (imageWidth * 3) * Vector3.right * tTargetOrder;
            recordPos += (imageWidth * 3) * Vector3.right * tTargetOrder;

            changeTexDir = -tTargetOrder;

            ChangeBgUIImage ();
        }

        private void ChangeBgUIImage(){
            if (changeTexDir == 0)
                return;

            ChangeImageBgByIndex ();

            changeTexDir = 0;
        }

        /// <summary>
        /// Every panel receives every result; only the matching name applies it, and a null first
        /// icon keeps the old texture.
        /// </summary>
        private void ResultDownloadImage(TallenorAssetData pData){
            if (pData.targetCharacterName != transform.name)
                return;

            if (pData.targetIcons[0] != null && selfImage != null) {
                selfImage.texture = pData.targetIcons [0];
                InitShowTexUv ();
            }

            IsChangingTexture = false;
        }
    }
}
