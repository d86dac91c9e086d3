/*
 * Drives one character on the role-selection screen. It plays random idle blend animations until
 * any role button is clicked. Each frame it compares gameData.curRole with the last value it saw.
 * When the role becomes this character, it plays the click animation, adds the selection effect,
 * waits for the clip and then saves the design and dispatches the role signal. When the role moves
 * away, it removes the effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using System.Linq;

namespace TabTale.Zenmenia{

    public class GameRoleAnimControllerView : GameView {
    
        private GameCharacterController gameCharacterController;
        private Animator characterAnimator;
        public GameCharacterTypes gameCharacterTypes;

        [Inject]
        public GameData gameData{ get; set;}

        //用于post信号
        [Inject]
        public GameRoleUiSwitchButtonSignal buttonSignal {get;set;}

        //设计角色时用来和表格中的数据传递角色信号
        [Inject]
        public GameRoleSignal roleSignal {get;set;}

        [Inject]
        public GamePlayerDressController mainGameCharacterController {get;set;}

        [Inject]
        public GameRecordStateModel recordStateModel{ get; set; }

        public GameObject roleSelectEffect = null;

        private GameCharacterTypes lastGameCharacterTypes;

        private bool mHadSelectRole = false;
        /// <summary>
        /// Starts at 5 so an idle blend can be tried on the first frame.
        /// </summary>
        private float mTimer = 5f;

        protected override void OnRegister(){
            base.OnRegister ();
            buttonSignal.AddListener (OnButtonClicked);
            gameCharacterController = transform.GetComponent<GameCharacterController> ();
            characterAnimator = transform.GetComponent<Animator> ();
        }

        protected override void OnUnRegister(){
            buttonSignal.RemoveListener (OnButtonClicked);
            base.OnUnRegister ();
        }

        protected override void Start(){
            base.Start ();
            lastGameCharacterTypes = gameData.curRole;

            if (gameCharacterTypes == gameData.curRole) {
                //在start那里开启效果的好处是，在角色选择的时候已经实例话了对应的人物，这时候直接开启效果即可
                Add3DSelectEffect ();
            }
        }

        /// <summary>
        /// Until a role is clicked the timer runs. Above 5 there is a 40% chance to play blend 0..3
        /// and drop the timer by 10, so the next try comes about 10 seconds later. Otherwise it
        /// drops by 2 and retries after about 2 seconds. After a click, the idle flags are forced
        /// every frame.
        /// </summary>
        void Update(){
            if (!mHadSelectRole) {
                mTimer += Time.deltaTime;
            } else {
                characterAnimator.SetBool ("toIdle", true);
                characterAnimator.SetBool ("IdleToBlend", false);
            }

            if (mTimer > 5f) {
                if (Random.Range (0f, 1f) > 0.6f) {
                    mTimer = mTimer - 10f;
                    characterAnimator.SetFloat ("Blend", Random.Range (0, 4));
                    characterAnimator.SetBool ("IdleToBlend", true);
                } else {
                    mTimer = mTimer - 2f;
                }
            }

            if (lastGameCharacterTypes != gameData.curRole) {
                lastGameCharacterTypes = gameData.curRole;
                if (lastGameCharacterTypes == gameCharacterTypes) {
                    StartCoroutine (LoadLevelMap ());
                } else {
                    Delate3DSelectEffect ();
                }
            }

            AnimatorStateInfo tAnimatorInfo = characterAnimator.GetCurrentAnimatorStateInfo(0);
            // Clears the flag once the animator has entered the tagged state, so these bools work
            // as one-shot triggers.
            if (tAnimatorInfo.IsTag ("blend")) {
                characterAnimator.SetBool ("IdleToBlend", false);
            }
            if (characterAnimator.GetCurrentAnimatorStateInfo (0).IsTag ("click")) {
                characterAnimator.SetBool ("Click", false);
            }

        }

        private void OnButtonClicked(GameHomeCharacterView pView){
            mHadSelectRole = true;
        }

        /// <summary>
        /// Waiting to the end of the frame lets the animator enter the click state, so the clip
        /// read next is the click clip whose length sets the delay before saving and dispatching.
        /// </summary>
        private IEnumerator LoadLevelMap(){
            characterAnimator.SetBool ("Click", true);
            yield return new WaitForEndOfFrame ();
            Add3DSelectEffect ();
            AnimationClip tAnimClip = characterAnimator.GetCurrentAnimatorClipInfo (0) [0].clip;
            yield return new WaitForSeconds (tAnimClip.length);
            recordStateModel.SetCharacterRecord(gameData.curRole, gameData.GameDesignDressInfos (gameData.curRole).ToList());
            roleSignal.Dispatch (gameData.curRole, mainGameCharacterController.mCurCharacterController, true);
        }

        //添加角色被选中之后被粉色粉末包围的效果
        private void Add3DSelectEffect(){
            // A new copy per selection, named so Delate3DSelectEffect can find it and placed at
            // the character's parent origin.
            GameObject tEffectObj = GameObject.Instantiate (roleSelectEffect);
            tEffectObj.name = "CharacterEffect";
            tEffectObj.transform.SetParent (characterAnimator.transform.parent);
            tEffectObj.transform.localPosition = Vector3.zero;
            tEffectObj.transform.localScale = Vector3.one;
            tEffectObj.transform.localEulerAngles = Vector3.zero;
        }

        //删除角色选中后的效果
        private void Delate3DSelectEffect(){
            // Finds the effect by the name given in Add3DSelectEffect and destroys it, so the
            // next selection's copy is the one found when it is deselected.
            Transform tChildTrans = characterAnimator.transform.parent.FindChild ("CharacterEffect");
            if (tChildTrans != null) {
                Destroy (tChildTrans.gameObject);
            }
        }
    }
}
