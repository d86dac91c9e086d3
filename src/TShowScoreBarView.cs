/*
 * Fills a UI image as scores arrive. Each value on TShowSendScoreSignal adds value / 100 to the
 * fill amount, and ScoreValueResetSignal empties it. Reaching a full bar dispatches
 * ScoreBarFullSignal. Listeners are added on register and removed on unregister.
 */
using UnityEngine;
using UnityEngine.UI;

public class TShowScoreBarView : TabTale.GameView
{
   /// <summary>
   /// Score that fills the bar from empty; a single-target perfect of 80 adds 0.8.
   /// </summary>
   public static int ScoreValueCount = 100; //! One hundred
   private Image mScoreBarImage = null;

   [Inject]
   public TShowSendScoreSignal mTShowSendScoreSignal { get; set; }
   [Inject]
   public ScoreValueResetSignal mScoreValueResetSignal { get; set; }
   [Inject]
   public ScoreBarFullSignal mScoreBarFullSignal { get; set; }

   protected override void Start()
   {
      base.Start();

      mScoreBarImage = GetComponent<Image>();
      mScoreBarImage.fillAmount = 0;
   }

   protected override void OnRegister()
   {
      base.OnRegister();
      mTShowSendScoreSignal.AddListener(addScore);
      mScoreValueResetSignal.AddListener(resetValue);
   }

   protected override void OnUnRegister()
   {
      mTShowSendScoreSignal.RemoveListener(addScore);
      mScoreValueResetSignal.RemoveListener(resetValue);
      base.OnUnRegister();
   }

   void resetValue()
   {
      mScoreBarImage.fillAmount = 0;
   }

   private void addScore(int pScore)
   {
      // A full bar ignores further scores, so the full signal fires once until a reset.
      if (mScoreBarImage.fillAmount >= 1f)
      {
         return;
      }
      float tAddValue = (float)pScore / ScoreValueCount;
      // Overflow is clamped. At 0.5 fill, adding 70 reaches 1.2, so the fill becomes 1 and the
      // full signal is dispatched.
      if (mScoreBarImage.fillAmount + tAddValue >= 1)
      {
         mScoreBarImage.fillAmount = 1;
         mScoreBarFullSignal.Dispatch();
      }
      else
      {
         mScoreBarImage.fillAmount += tAddValue;
      }
   }

   private void ScoreChange(int pScore)
   {
      // Sets the fill directly from a total, capped at 1; a total of 150 gives 1.
      float tValue = (float)pScore / ScoreValueCount;
      if (tValue > 1)
      {
         tValue = 1;
      }
      mScoreBarImage.fillAmount = tValue;
   }
}
