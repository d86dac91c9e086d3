/*
 * Shows a live camera feed as the photo background, for the front or back camera chosen by
 * selfBgType. When the init signal selects this panel's type, it recreates and starts a
 * WebCamTexture; selecting the studio background destroys it. While the panel is active, Update
 * fits the feed with a cropped UV rect once the camera's size stops changing. It also mirrors the
 * panel's scale on landscape orientation changes, using factors from the plugin manager. The
 * texture field is static, so every instance of this view shares and may stop one camera texture.
 */
using UnityEngine;
using TabTale;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia{
    public class GamePhotoRealBgImageView : GameView{

        [Inject]
        public PhotoInitBgImageByTypeSignal initBgImageSignal { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        /// <summary>
        /// Set per instance, usually in the scene; picks both the device and the orientation
        /// handler used.
        /// </summary>
        public PhotoBgType selfBgType = PhotoBgType.RealBg_FrontCamera;

        /// <summary>
        /// Static: one texture across all instances, so any instance's OnUnRegister or init handler
        /// can stop and destroy the feed another one started.
        /// </summary>
        private static WebCamTexture webCamTexture = null;
        //webcamdevice name (use this not index)
        private string webCamDeviceName = string.Empty;

        private float imageWidth = 1366;
        private float imageHeight = 768;

        private bool initImageScale = false;
        private bool isSelfType = false;

        /// <summary>
        /// tempWebCamSize is the camera size seen on the previous frame; webCamScaled marks that
        /// the UV crop matches that size.
        /// </summary>
        private bool webCamScaled = false;

        private Vector2 tempWebCamSize = Vector2.zero;

        private bool isAdapting = false;

        /// <summary>
        /// Last orientation whose scale was applied; it starts at the enum default, so the first
        /// active frame normally applies a scale.
        /// </summary>
        private ScreenOrientation selfOrientation;
        private RawImage selfImage;

        protected override void OnRegister(){
            base.OnRegister ();
            selfImage = GetComponent<RawImage>();
            selfImage.color = Color.white;

            initBgImageSignal.AddListener (InitBgImageEvent);

            CheckWebCamDeviceAvailable ();
        }

        protected override void OnUnRegister(){
            if (webCamTexture != null) {
                webCamTexture.Stop ();
                Destroy (webCamTexture);
                webCamTexture = null;
            }

            initBgImageSignal.RemoveListener (InitBgImageEvent);
            base.OnUnRegister ();
        }

        /// <summary>
        /// If several devices match, the last one wins; if none match, the name stays empty and no
        /// texture is ever created.
        /// </summary>
        private void CheckWebCamDeviceAvailable(){
            foreach (var tCameraDevice in WebCamTexture.devices) {
                if (selfBgType == PhotoBgType.RealBg_FrontCamera && tCameraDevice.isFrontFacing) {
                    webCamDeviceName = tCameraDevice.name;
                } else if (selfBgType == PhotoBgType.RealBg_BackCamera && !tCameraDevice.isFrontFacing) {
                    webCamDeviceName = tCameraDevice.name;
                }
            }
        }

        /// <summary>
        /// Requests the screen resolution, halved on screens wider than 1024. Example: 2048x1536
        /// asks for 1024x768, while 1024x768 is asked for as is. The 12 is passed as the requested
        /// frame rate. Resetting the size tracking makes Update recompute the crop for the new
        /// feed.
        /// </summary>
        private void PrepareWebCamTexture(){
            if (string.IsNullOrEmpty (webCamDeviceName)) {
                return;
            }

            if (webCamTexture != null)
                return;

            int tCamTexWidth = Screen.width <= 1024 ? Screen.width : (int)(Screen.width * 0.5f);
            int tCamTexHeight = Screen.width <= 1024 ? Screen.height : (int)(Screen.height * 0.5f);

            int tFpsMin = 12;

            tempWebCamSize = Vector2.zero;
            webCamScaled = false;
            webCamTexture = new WebCamTexture (webCamDeviceName, tCamTexWidth, tCamTexHeight, tFpsMin);
        }

        /// <summary>
        /// Another real-camera type leaves the shared texture alone, because its own instance
        /// recreates it. The studio type destroys it. The matching type always tears down and
        /// recreates the feed before playing it.
        /// </summary>
        private void InitBgImageEvent(PhotoBgType pType, bool pNeedOrder){
            isSelfType = pType == selfBgType;

            Vector3 tTargetPos = transform.localPosition;
            tTargetPos.y = isSelfType ? 0 : 1000;
            transform.localPosition = tTargetPos;

            if (!isSelfType) {
                if (pType == PhotoBgType.StudioBg) {
                    if (webCamTexture != null) {
                        webCamTexture.Stop ();
                        Destroy (webCamTexture);
                        webCamTexture = null;
                    }
                }

                isAdapting = false;
            } else {
                isAdapting = true;

                if (webCamTexture != null) {
                    webCamTexture.Stop ();
                    Destroy (webCamTexture);
                    webCamTexture = null;
                }
                PrepareWebCamTexture ();
                if (webCamTexture != null) {
                    selfImage.texture = webCamTexture;
                    webCamTexture.Play();
                }
            }
        }

        /// <summary>
        /// Like the studio panel, it waits for the canvas aspect to match the screen, but it sizes
        /// itself to the whole canvas plus 1 unit on each side.
        /// </summary>
        private void InitImageScale(){
            if (initImageScale)
                return;

            CanvasScaler tCanvasScaler = GetComponentInParent<CanvasScaler> ();
            imageWidth = tCanvasScaler.GetComponent<RectTransform> ().GetWidth ();
            imageHeight = tCanvasScaler.GetComponent<RectTransform> ().GetHeight ();

            float tImageScaleRatio = imageHeight / imageWidth;
            float tScreenScaleRatio = (float)Screen.height / (float)Screen.width;

            if (Mathf.Abs(tImageScaleRatio - tScreenScaleRatio) > 0.001f)
                return;

            initImageScale = true;

            GetComponent<RectTransform> ().offsetMin = new Vector2 (-imageWidth / 2 - 1f, -imageHeight / 2 - 1f);
            GetComponent<RectTransform> ().offsetMax = new Vector2 (imageWidth / 2 + 1f, imageHeight / 2 + 1f);

            var tMyPos = transform.localPosition;
            tMyPos.y = isSelfType ? 0 : 1000;
            transform.localPosition = tMyPos;
        }

        void Update(){
            InitImageScale ();

            if (isAdapting) {
                if (webCamTexture != null) {
                    // A size change only records the new size, and the crop is computed on a later
                    // frame once the size has held steady. The crop uses the same cover-and-center
                    // math as the studio panel.
                    if (tempWebCamSize.x != webCamTexture.width || tempWebCamSize.y != webCamTexture.height) {
                        tempWebCamSize.x = webCamTexture.width;
                        tempWebCamSize.y = webCamTexture.height;

                        webCamScaled = false;
                    } else if (!webCamScaled) {
                        var tTextUv = new Rect (0, 0, 1, 1);

                        bool tRatioW = ((float)webCamTexture.height / (float)webCamTexture.width) > (imageHeight / imageWidth);
                        if (tRatioW) {
                            float tW = (imageWidth / webCamTexture.width) * webCamTexture.height;
                            tTextUv.height = (imageHeight / tW);
                            tTextUv.y = Mathf.Abs (1 - tTextUv.height) / 2;
                        } else {
                            float tH = (imageHeight / webCamTexture.height) * webCamTexture.width;
                            tTextUv.width = (imageWidth / tH);
                            tTextUv.x = Mathf.Abs (1 - tTextUv.width) / 2;
                        }

                        selfImage.uvRect = tTextUv;

                        webCamScaled = true;
                    }
                }

                // Returning here also skips nothing else, since orientation handling is the last
                // step.
                if (selfOrientation == Screen.orientation)
                    return;

                // Both are called, but each returns unless selfBgType matches, so only one
                // applies.
                CheckFrontCamOritentation ();
                CheckoutBackCamOrientation ();
            }
        }

        /// <summary>
        /// LandscapeLeft uses the plugin factors as they are, and LandscapeRight negates both axes,
        /// a 180° turn by scale. Other orientations are recorded but leave the scale unchanged.
        /// </summary>
        private void CheckFrontCamOritentation(){
            if (selfBgType != PhotoBgType.RealBg_FrontCamera)
                return;

            selfOrientation = Screen.orientation;

            Vector3 tTargetScale = transform.localScale;
            switch (selfOrientation) {
            case ScreenOrientation.LandscapeLeft:
                {
                    tTargetScale.x = 1 * pluginManager.FrontCamScaleXReverse;
                    tTargetScale.y = 1 * pluginManager.FrontCamScaleYReverse;
                    break;
                }
            case ScreenOrientation.LandscapeRight:
                {
                    tTargetScale.x = -1 * pluginManager.FrontCamScaleXReverse;
                    tTargetScale.y = -1 * pluginManager.FrontCamScaleYReverse;
                    break;
                }
            default:
                break;
            }

            transform.localScale = tTargetScale;
        }

        /// <summary>
        /// For the back camera the Y factor is negated in LandscapeLeft and the X factor in
        /// LandscapeRight.
        /// </summary>
        private void CheckoutBackCamOrientation(){
            if (selfBgType != PhotoBgType.RealBg_BackCamera)
                return;

            selfOrientation = Screen.orientation;

            Vector3 tTargetScale = transform.localScale;
            switch (selfOrientation) {
            case ScreenOrientation.LandscapeLeft:
                {
                    tTargetScale.x = 1 * pluginManager.BackCamScaleXReverse;
                    tTargetScale.y = -1 * pluginManager.BackCamScaleYReverse;
                    break;
                }
            case ScreenOrientation.LandscapeRight:
                {
                    tTargetScale.x = -1 * pluginManager.BackCamScaleXReverse;
                    tTargetScale.y = 1 * pluginManager.BackCamScaleYReverse;
                    break;
                }
            default:
                break;
            }

            transform.localScale = tTargetScale;
        }
    }
}
