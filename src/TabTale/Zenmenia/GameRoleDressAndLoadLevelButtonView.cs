/*
 * Scene-load button on the role dressing screen that dispatches targetSceneId at most once from a
 * click, scaling up while pressed. If the current role changes after the button registers, the
 * button counts as already clicked. The load then comes from the design-finished signal instead.
 */
using UnityEngine;
using TabTale;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia{
    public class GameRoleDressAndLoadLevelButtonView : GameView,IPointerDownHandler
    ,IPointerUpHandler,IPointerClickHandler{

        public bool useScale = true;
        public Vector3 scaleTo = Vector3.one * 1.1f;

        public GameSceneID targetSceneId;

        [Inject]
        public GameLoadLevelSignal loadLevelSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set;}

        [Inject]
        public GamePlayerDressController dressController{ get; set; }

        [Inject]
        public GameData gameData{ get; set; }

        [Inject]
        public GameDesignCharacterFinishedSignal gameDesignSkinColorFinishedSignal{ get; set; }

        private Vector3 recordScale;

        private GameCharacterTypes mOrignCharacterTypes;
        private GameCharacterTypes mRecordRole;

        /// <summary>
        /// Set by a click or by a role change; it blocks later clicks and the press scaling.
        /// </summary>
        private bool _HadClicked = false;

        protected override void OnRegister(){
            base.OnRegister ();
            recordScale = transform.localScale;
            mOrignCharacterTypes = gameData.curRole;

            gameDesignSkinColorFinishedSignal.AddListener (RoleSignalCallBack);
            mRecordRole = gameData.curRole;
        }

        protected override void OnUnRegister(){
            gameDesignSkinColorFinishedSignal.RemoveListener (RoleSignalCallBack);
            base.OnUnRegister ();
        }

        /// <summary>
        /// Compares against the role seen at registration, so switching characters defers loading
        /// to RoleSignalCallBack.
        /// </summary>
        void Update(){
            if (mRecordRole != gameData.curRole) {
                _HadClicked = true;
            }
        }

        /// <summary>
        /// When false, pointer clicks are ignored, but OnButtonClick can still be called directly.
        /// </summary>
        public bool handleButtonClick = true;

        public void OnPointerClick(PointerEventData eventData){
            if (handleButtonClick) {
                OnButtonClick ();
            }
        }

        public void OnButtonClick(){
            if (_HadClicked)
                return;
            _HadClicked = true;
            soundManager.PlaySound (CustomSoundMapping.Map.CommonButtonClick,SoundLayer.Main,false);
            loadLevelSignal.Dispatch (targetSceneId);
        }

        public void OnPointerDown (PointerEventData eventData){
            if (!useScale)
                return;
            if (_HadClicked)
                return;
            transform.localScale = scaleTo;
        }

        public void OnPointerUp (PointerEventData eventData){
            if (!useScale)
                return;
            if (_HadClicked)
                return;
            transform.localScale = recordScale;
        }

        /// <summary>
        /// Dispatches only after a click or a role change; after a plain click it dispatches the
        /// load again.
        /// </summary>
        private void RoleSignalCallBack(){
            if (_HadClicked) {
                loadLevelSignal.Dispatch (targetSceneId);
            }
        }
    }
}
