/*
 * Shows the score carried by TShowScoreChangeSignal in this object's Text and plays its animation
 * on each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class TShowScoreView : TabTale.GameView
{
   private Text mScoreText;
   private Animation mScoreAni;
   [Inject]
   public TShowScoreChangeSignal tShowScoreChangeSignal { get; set; }

   protected override void Start()
   {
      base.Start();
      mScoreText = GetComponent<Text>();
      mScoreAni = GetComponent<Animation>();
      mScoreText.text = "0";
   }

   protected override void OnRegister()
   {
      base.OnRegister();
      tShowScoreChangeSignal.AddListener(ScoreChange);
   }

   protected override void OnUnRegister()
   {
      tShowScoreChangeSignal.RemoveListener(ScoreChange);
      base.OnUnRegister();
   }

   private void ScoreChange(int pScore)
   {
      // The signal carries the value to display, not an increment.
      mScoreText.text = pScore.ToString();
      mScoreAni.Play();
   }
}
