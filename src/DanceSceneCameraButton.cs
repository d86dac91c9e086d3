/*
 * Runs one timed tap target in the dance show. SetButtonPosition places it and decides whether it
 * can be tapped. ButtonDown grades a tap by the current scale of its background image, and
 * onButtonShowEnd handles a target that ends untapped. A graded tap hides the button images, shows
 * a result label and particles, and sends a trail toward the score position; the score goes out on
 * TShowSendScoreSignal when the trail lands. The isClicked flag keeps a tapped target from also
 * being scored as a miss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DanceSceneCameraButton : TabTale.GameView
{
   /// <summary>
   /// Result labels for a graded tap; each one is activated and plays the same animation clip.
   /// </summary>
   public GameObject mScorePerfect = null;
   public GameObject mScoreGood = null;
   public GameObject mScoreCool = null;
   public GameObject mScoreMiss = null;
   public GameObject mButtonObj = null;
   public Sprite mNotCanClickSpr = null;
   /// <summary>
   /// Trail and burst effects that fly to mScoreWorldPos; ShowClickEffects leaves these two out
   /// when it plays the other child particles.
   /// </summary>
   public ParticleSystem mTralling = null;
   public ParticleSystem mBoom = null;

   /// <summary>
   /// Set as soon as a tap is graded, because the click coroutine runs up to its first wait inside
   /// ButtonDown. It is also set when a miss is recorded, so nothing is scored twice.
   /// </summary>
   private bool isClicked = false;
   private bool mIsCanClick;
   private int mOnceScore = 0;
   private Vector3 mScoreWorldPos;
   [Inject]
   public TShowSendScoreSignal mTShowSendScoreSignal { get; set; }
   [Inject]
   public TShowCameraEffectSignal mTShowCameraEffectSignal { get; set; }
   [Inject]
   public TabTale.SoundManager soundManager { get; set; }

   protected override void Start()
   {
      base.Start();
   }

   protected override void OnRegister()
   {
      base.OnRegister();
   }

   protected override void OnUnRegister()
   {
      base.OnUnRegister();
   }

   /// <summary>
   /// Must run before any tap can register, since it routes pointer-down on mButtonObj to
   /// ButtonDown.
   /// </summary>
   public void Init()
   {
      EventTriggerListener.Get(mButtonObj).onDown = ButtonDown;
   }

   public void SetButtonPosition(TabTale.Zenmenia.TallenorDanceOneButtonClickData pButtonData, bool canClick, Vector3 pScoreWorldPos)
   {
      // set button pos
      var pos = new Vector3(pButtonData.ButtonPosX, pButtonData.ButtonPosY, transform.localPosition.z);
      // The position is in parent-local space and keeps the current z.
      transform.localPosition = pos;
      mScoreWorldPos = pScoreWorldPos;

      mIsCanClick = canClick;
      // An untappable target stops receiving raycasts and shows mNotCanClickSpr; onButtonShowEnd
      // later scores it 0.
      if (!mIsCanClick)
      {
         mButtonObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
         mButtonObj.GetComponent<Image>().sprite = mNotCanClickSpr;
      }
   }

   /// <summary>
   /// When the target ends, an untappable one sends 0 and is destroyed at once. A tappable one that
   /// was never tapped sends 0, blocks input and plays the miss effect before removal.
   /// </summary>
   private void onButtonShowEnd()
   {
      if (!mIsCanClick)
      {
         mOnceScore = 0;
         mTShowSendScoreSignal.Dispatch(mOnceScore);
         Destroy(gameObject);
         return;
      }

      if (isClicked == false)
      {
         isClicked = true;
         mOnceScore = 0;
         mTShowSendScoreSignal.Dispatch(mOnceScore);
         mButtonObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
         StartCoroutine(ShowMissEffect());
      }
   }

   IEnumerator ShowMissEffect()
   {
      soundManager.PlaySound(TabTale.Zenmenia.CustomSoundMapping.Map.TShowButtonMiss);
      // Hides every child image so only the Miss label stays visible, then removes the object
      // after one second.
      var tSprites = transform.GetComponentsInChildren<Image>();
      foreach (var tSprite in tSprites)
      {
         tSprite.enabled = false;
      }

      mScoreMiss.SetActive(true);
      mScoreMiss.GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
      yield return new WaitForSeconds(1);
      Destroy(gameObject);
   }

   // button down
   void ButtonDown(GameObject pObj)
   {
      // Taps are ignored on an untappable target, from any other object, or after grading.
      if (!mIsCanClick)
      {
         return;
      }
      if (pObj != mButtonObj)
      {
         return;
      }
      if (isClicked == true)
      {
         return;
      }
      soundManager.PlaySound(TabTale.Zenmenia.CustomSoundMapping.Map.TShowButtonBlast);
      mButtonObj.GetComponent<CanvasGroup>().blocksRaycasts = false;

      var btn = transform.FindChild("Image - Button - BG").gameObject;
      var btnRect = btn.GetComponent<RectTransform>();
      // The score peaks in the middle band of scales. For example, 0.5 gives 80, 0.8 or 0.25 gives
      // 70, 1.2 or 0.1 gives 60, and a negative scale gives 0. Exactly 0.3 falls through to 70.
      if (btnRect.localScale.x >= 1)
      {
         mOnceScore = 60;
      }
      else if (btnRect.localScale.x >= 0.7f)
      {
         mOnceScore = 70;
      }
      else if (btnRect.localScale.x > 0.3f)
      {
         mOnceScore = 80;
      }
      else if (btnRect.localScale.x >= 0.2f)
      {
         mOnceScore = 70;
      }
      else if (btnRect.localScale.x >= 0)
      {
         mOnceScore = 60;
      }
      else
      {
         mOnceScore = 0;
      }

      mTShowCameraEffectSignal.Dispatch();

      StartCoroutine(ShowClickEffects());
   }

   IEnumerator ShowClickEffects()
   {
      isClicked = true;
      var tSprites = transform.GetComponentsInChildren<Image>();
      foreach (var tSprite in tSprites)
      {
         tSprite.enabled = false;
      }

      // 80, 70 and 60 map to the Perfect, Cool and Good labels; any other score shows Miss.
      if (mOnceScore == 80)
      {
         mScorePerfect.SetActive(true);
         mScorePerfect.GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
      }
      else if (mOnceScore == 70)
      {
         mScoreCool.SetActive(true);
         mScoreCool.GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
      }
      else if (mOnceScore == 60)
      {
         mScoreGood.SetActive(true);
         mScoreGood.GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
      }
      else
      {
         mScoreMiss.SetActive(true);
         mScoreMiss.GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
      }

      ParticleSystem[] tParticles = GetComponentsInChildren<ParticleSystem>();
      foreach (var tParticle in tParticles)
      {
         if (tParticle != mTralling && tParticle != mBoom)
         {
            tParticle.Play();
         }
      }

      // The trail runs in its own coroutine. Its score dispatch at 0.5 s comes before this object
      // is destroyed at 1 s.
      StartCoroutine(showTrailingBoom());

      yield return new WaitForSeconds(1f);

      isClicked = false;
      Destroy(gameObject);
   }

   IEnumerator showTrailingBoom()
   {
      mTralling.Play();

      // Both effects start together and reach mScoreWorldPos after 0.5 s, matching the wait below,
      // so the burst plays where the trail ends.
      LeanTween.move(mTralling.gameObject, mScoreWorldPos, 0.5f);
      LeanTween.move(mBoom.gameObject, mScoreWorldPos, 0.5f);

      yield return new WaitForSeconds(0.5f);

      mTralling.Stop();
      mBoom.Play();

      // The score is sent only on arrival, so the score bar fills as the effect lands.
      mTShowSendScoreSignal.Dispatch(mOnceScore);
   }
}
