/*
 * Runs a paired tap target: two buttons joined by a flash bar, each graded on its own and each
 * sending its own score on TShowSendScoreSignal. Init finds the child buttons and the flash, and
 * setButtonPosition then places them. A tap grades its button in onButtonPress and starts
 * showClickEffects. One second later that coroutine moves the button from its in-progress flag to
 * its done flag, and the object is destroyed once both buttons are done. onButtonShowEnd scores
 * any untapped button as a miss and schedules removal. The shared fields mCurClickButton and
 * mOnceScore hold the latest tap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DanceSceneDoubleButton : TabTale.GameView
{
   /// <summary>
   /// Per-button arrays: index 0 belongs to the first button and index 1 to the second, so every
   /// array needs both entries.
   /// </summary>
   public GameObject[] mScorePerfect;
   public GameObject[] mScoreGood;
   public GameObject[] mScoreCool;
   public GameObject[] mScoreMiss;
   public ParticleSystem[] mTralling;
   public ParticleSystem[] mBoom;

   private Vector3 mScoreWorldPos;
   public GameObject mButton1Obj = null;
   public GameObject mButton2Obj = null;
   public Sprite mNotCanClickSpr = null;

   private bool isClicked = false;
   private bool mIsCanClick;
   private int mOnceScore = 0;

   private GameObject mDanceButton1 = null;
   private GameObject mDanceButton2 = null;
   private GameObject mCurClickButton = null;
   private GameObject mFlash = null;
   /// <summary>
   /// Flash width at scale 1; setButtonPosition divides the distance between the buttons by it.
   /// </summary>
   private float mFlashWidth = 0;
   private GameObject mBtnScoreObj = null;
   /// <summary>
   /// Button1Down and Button2Down refuse a tap when either flag of that button is set, so a button
   /// is graded at most once.
   /// </summary>
   private bool isButton1Clicked;
   private bool isButton2Clicked;
   private bool button1Clicked;
   private bool button2Clicked;
   /// <summary>
   /// Set when onButtonShowEnd finds both buttons already tapped; it then blocks any further tap.
   /// </summary>
   private bool mDanceEffectOver;

   [Inject]
   public TShowSendScoreSignal mTShowSendScoreSignal { get; set; }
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
   /// Must run before setButtonPosition, which moves the three children found here, and before any
   /// tap, which needs these listeners.
   /// </summary>
   public void Init()
   {
      mDanceButton1 = transform.FindChild("Obj - Button - Dance - DoubleClick1").gameObject;
      mDanceButton2 = transform.FindChild("Obj - Button - Dance - DoubleClick2").gameObject;
      mFlash = transform.FindChild("Obj - Flash").gameObject;

      mFlashWidth = 479;

      EventTriggerListener.Get(mButton1Obj).onDown = Button1Down;
      EventTriggerListener.Get(mButton2Obj).onDown = Button2Down;
   }

   public void setButtonPosition(TabTale.Zenmenia.TallenorDanceTwoButtonClickData pButtonData, bool canClick, Vector3 pScoreWorldPos)
   {
      // set button pos
      var pos = new Vector3(pButtonData.Button1PosX, pButtonData.Button1PosY, mDanceButton1.transform.localPosition.z);
      mDanceButton1.transform.localPosition = pos;

      pos = new Vector3(pButtonData.Button2PosX, pButtonData.Button2PosY, mDanceButton2.transform.localPosition.z);
      mDanceButton2.transform.localPosition = pos;

      mScoreWorldPos = pScoreWorldPos;

      Vector2 pos1 = new Vector2(mDanceButton1.transform.localPosition.x, mDanceButton1.transform.localPosition.y);
      Vector2 pos2 = new Vector2(mDanceButton2.transform.localPosition.x, mDanceButton2.transform.localPosition.y);
      // Euclidean distance between the buttons. For (0,0) and (300,400) it is 500, so the flash
      // gets an x scale of 500 / 479, about 1.04.
      float dis = Mathf.Sqrt(Mathf.Abs(pos1.x - pos2.x) * Mathf.Abs(pos1.x - pos2.x) + Mathf.Abs(pos1.y - pos2.y) * Mathf.Abs(pos1.y - pos2.y));
      float arcTan;
      // A vertical pair would divide by zero, so it takes 90 degrees directly.
      if (pos2.x - pos1.x == 0)
      {
         arcTan = 90f;
      }
      else
      {
         // The slope's arctangent in degrees.
         arcTan = Mathf.Rad2Deg * Mathf.Atan((pos2.y - pos1.y) / (pos2.x - pos1.x));
      }

      // The flash sits at the midpoint, (150, 200) for the pair above, and turns about z by the
      // angle, about 53.13 degrees there. Rotate adds to the current rotation rather than setting
      // it.
      mFlash.transform.localPosition = new Vector3((pos1.x + pos2.x) / 2, (pos1.y + pos2.y) / 2, mFlash.transform.localPosition.z);
      mFlash.transform.Rotate(new Vector3(0f, 0f, arcTan));
      mFlash.transform.localScale = new Vector3(dis / mFlashWidth, mFlash.transform.localScale.y, mFlash.transform.localScale.z);

      mIsCanClick = canClick;
      // Both buttons of an untappable pair stop receiving raycasts and show mNotCanClickSpr.
      if (!mIsCanClick)
      {
         mButton1Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
         mButton1Obj.GetComponent<Image>().sprite = mNotCanClickSpr;
         mButton2Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
         mButton2Obj.GetComponent<Image>().sprite = mNotCanClickSpr;
      }
   }

   /// <summary>
   /// Called when the target ends. An untappable pair sends two zeros, one per button, and is
   /// destroyed at once.
   /// </summary>
   private void onButtonShowEnd()
   {
      if (!mIsCanClick)
      {
         mOnceScore = 0;
         mTShowSendScoreSignal.Dispatch(mOnceScore);
         mTShowSendScoreSignal.Dispatch(mOnceScore);
         Destroy(gameObject);
         return;
      }

      // A button is tapped while its effect plays (isButtonNClicked) and once it is done (buttonNClicked).
      // Neither button was tapped, so both are marked as misses and two zeros are sent.
      if (isButton1Clicked == false && button1Clicked == false && isButton2Clicked == false && button2Clicked == false)
      {
         isButton1Clicked = true;
         isButton2Clicked = true;
         mOnceScore = 0;
         mTShowSendScoreSignal.Dispatch(mOnceScore);
         mTShowSendScoreSignal.Dispatch(mOnceScore);
         soundManager.PlaySound(TabTale.Zenmenia.CustomSoundMapping.Map.TShowButtonMiss);
         soundManager.PlaySound(TabTale.Zenmenia.CustomSoundMapping.Map.TShowButtonMiss);
         mButton1Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
         mButton2Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
         var tSprites = transform.GetComponentsInChildren<Image>();
         foreach (var tSprite in tSprites)
         {
            tSprite.enabled = false;
         }
         mFlash.SetActive(false);
         foreach (var tMiss in mScoreMiss)
         {
            tMiss.SetActive(true);
            tMiss.GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
         }
         StartCoroutine(showMissEffect());
      }
      else if (isButton2Clicked == false && button2Clicked == false)
      {
         // Only the second button is untouched, so only it is scored 0, hidden and labelled Miss.
         // The first button's own effect may still be running.
         isButton2Clicked = true;
         mOnceScore = 0;
         soundManager.PlaySound(TabTale.Zenmenia.CustomSoundMapping.Map.TShowButtonMiss);
         mTShowSendScoreSignal.Dispatch(mOnceScore);
         mButton2Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;

         var tSprites = mDanceButton2.transform.GetComponentsInChildren<Image>();
         foreach (var tSprite in tSprites)
         {
            tSprite.enabled = false;
         }

         mFlash.SetActive(false);
         mScoreMiss[1].SetActive(true);
         mScoreMiss[1].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");

         StartCoroutine(showMissEffect());
      }
      else if (isButton1Clicked == false && button1Clicked == false)
      {
         // Mirror case: the second button was tapped, so only the first is scored 0, hidden and
         // labelled Miss.
         isButton1Clicked = true;
         mOnceScore = 0;
         soundManager.PlaySound(TabTale.Zenmenia.CustomSoundMapping.Map.TShowButtonMiss);
         mTShowSendScoreSignal.Dispatch(mOnceScore);
         mButton1Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;

         var tSprites = mDanceButton1.transform.GetComponentsInChildren<Image>();
         foreach (var tSprite in tSprites)
         {
            tSprite.enabled = false;
         }

         mFlash.SetActive(false);
         mScoreMiss[0].SetActive(true);
         mScoreMiss[0].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");

         StartCoroutine(showMissEffect());
      }
      else
      {
         // Both buttons were tapped, so their click coroutines will destroy the object.
         mDanceEffectOver = true;
      }
   }

   IEnumerator showMissEffect()
   {
      // Gives the Miss labels one second to play. Destroy then also ends any coroutine this object
      // is still running.
      yield return new WaitForSeconds(1);
      Destroy(gameObject);
   }

   // button 1 down
   void Button1Down(GameObject pObj)
   {
      // A tap is refused on an untappable pair, on a button that is in progress or done, or after
      // both were tapped.
      if (!mIsCanClick)
      {
         return;
      }
      if (button1Clicked == true)
      {
         return;
      }
      if (isButton1Clicked == true)
      {
         return;
      }
      if (mDanceEffectOver == true)
      {
         return;
      }
      soundManager.PlaySound(TabTale.Zenmenia.CustomSoundMapping.Map.TShowButtonBlast);
      mButton1Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
      isButton1Clicked = true;
      // mCurClickButton and mBtnScoreObj tell onButtonPress and the coroutines which button to
      // grade and animate.
      mCurClickButton = mDanceButton1;
      mBtnScoreObj = mDanceButton1.transform.FindChild("Image - Button - BG").gameObject;

      onButtonPress();
   }

   void Button2Down(GameObject pObj)
   {
      if (!mIsCanClick)
      {
         return;
      }
      if (button2Clicked == true)
      {
         return;
      }
      if (isButton2Clicked == true)
      {
         return;
      }
      if (mDanceEffectOver == true)
      {
         return;
      }
      soundManager.PlaySound(TabTale.Zenmenia.CustomSoundMapping.Map.TShowButtonBlast);
      mButton2Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
      isButton2Clicked = true;
      mCurClickButton = mDanceButton2;
      mBtnScoreObj = mDanceButton2.transform.FindChild("Image - Button - BG").gameObject;
      onButtonPress();
   }

   private void onButtonPress()
   {
      // Same bands as the single target, at lower values, since a pair sends two scores. For
      // example, 0.5 gives 50, 0.8 or 0.25 gives 45, 1.2 or 0.1 gives 40, and a negative scale
      // gives 0. Here exactly 0.3 gives 50.
      if (mBtnScoreObj.transform.localScale.x >= 1)
      {
         mOnceScore = 40;
      }
      else if (mBtnScoreObj.transform.localScale.x >= 0.7f)
      {
         mOnceScore = 45;
      }
      else if (mBtnScoreObj.transform.localScale.x >= 0.3f)
      {
         mOnceScore = 50;
      }
      else if (mBtnScoreObj.transform.localScale.x >= 0.2f)
      {
         mOnceScore = 45;
      }
      else if (mBtnScoreObj.transform.localScale.x >= 0)
      {
         mOnceScore = 40;
      }
      else
      {
         mOnceScore = 0;
      }

      // The score is passed by value. The dispatch half a second later then keeps this tap's
      // grade, even if the other button is tapped meanwhile and overwrites mOnceScore.
      StartCoroutine(showClickEffects(mOnceScore));
   }

   IEnumerator showClickEffects(int pScore)
   {
      // Only the tapped button's images are hidden; the other button stays visible and can still
      // be tapped.
      var tSprites = mCurClickButton.transform.GetComponentsInChildren<Image>();
      foreach (var tSprite in tSprites)
      {
         tSprite.enabled = false;
      }

      mFlash.SetActive(false);

      // mOnceScore is read before the first wait, so it still holds this tap's grade. 50, 45 and
      // 40 give Perfect, Cool and Good; anything else gives Miss. The label is taken at index 0 or
      // 1 by button.
      if (mOnceScore == 50)
      {
         if (mCurClickButton == mDanceButton1)
         {
            mScorePerfect[0].SetActive(true);
            mScorePerfect[0].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
         }
         else
         {
            mScorePerfect[1].SetActive(true);
            mScorePerfect[1].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
         }

      }
      else if (mOnceScore == 45)
      {
         if (mCurClickButton == mDanceButton1)
         {
            mScoreCool[0].SetActive(true);
            mScoreCool[0].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
         }
         else
         {
            mScoreCool[1].SetActive(true);
            mScoreCool[1].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
         }
      }
      else if (mOnceScore == 40)
      {
         if (mCurClickButton == mDanceButton1)
         {
            mScoreGood[0].SetActive(true);
            mScoreGood[0].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
         }
         else
         {
            mScoreGood[1].SetActive(true);
            mScoreGood[1].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
         }
      }
      else
      {
         if (mCurClickButton == mDanceButton1)
         {
            mScoreMiss[0].SetActive(true);
            mScoreMiss[0].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
         }
         else
         {
            mScoreMiss[1].SetActive(true);
            mScoreMiss[1].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
         }
      }

      // Plays the tapped button's child particles, leaving out the four trail and burst systems.
      ParticleSystem[] tParticles = mCurClickButton.transform.GetComponentsInChildren<ParticleSystem>();
      foreach (var tParticle in tParticles)
      {
         if (tParticle != mTralling[0]
            && tParticle != mBoom[0]
            && tParticle != mTralling[1]
            && tParticle != mBoom[1])
         {
            tParticle.Play();
         }
      }

      StartCoroutine(showTrailingBoom(pScore));

      yield return new WaitForSeconds(1f);

      // After the wait, mCurClickButton holds the most recent tap, so with two overlapping taps
      // the earlier coroutine finishes the earlier button. For example, with tap 1 at 0 s and tap
      // 2 at 0.3 s, the coroutine ending at 1 s finishes button 1. The coroutine ending at 1.3 s
      // finishes button 2.
      if (isButton1Clicked && isButton2Clicked)
      {
         if (mCurClickButton == mDanceButton1)
         {
            isButton2Clicked = false;
            button2Clicked = true;
         }
         else
         {
            isButton1Clicked = false;
            button1Clicked = true;
         }
      }
      else if (mCurClickButton == mDanceButton1)
      {
         isButton1Clicked = false;
         button1Clicked = true;
      }
      else
      {
         isButton2Clicked = false;
         button2Clicked = true;
      }

      // With only one button done, the object stays until the other button is tapped or
      // onButtonShowEnd scores it as a miss.
      if (button1Clicked && button2Clicked)
      {
         Destroy(gameObject);
      }
   }

   IEnumerator showTrailingBoom(int pScore)
   {
      // mCurClickButton is read before the wait, so each call keeps the button it started with.
      if (mCurClickButton == mDanceButton1)
      {
         mTralling[0].Play();

         // That button's trail and burst reach mScoreWorldPos together after 0.5 s, and the score
         // is sent on arrival.
         LeanTween.move(mTralling[0].gameObject, mScoreWorldPos, 0.5f);
         LeanTween.move(mBoom[0].gameObject, mScoreWorldPos, 0.5f);

         yield return new WaitForSeconds(0.5f);

         mTralling[0].Stop();
         mBoom[0].Play();

         mTShowSendScoreSignal.Dispatch(pScore);
      }
      else
      {
         mTralling[1].Play();

         LeanTween.move(mTralling[1].gameObject, mScoreWorldPos, 0.5f);
         LeanTween.move(mBoom[1].gameObject, mScoreWorldPos, 0.5f);

         yield return new WaitForSeconds(0.5f);

         mTralling[1].Stop();
         mBoom[1].Play();

         mTShowSendScoreSignal.Dispatch(pScore);
      }
   }
}
