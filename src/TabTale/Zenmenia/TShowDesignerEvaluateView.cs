/*
 * Picks a localized end-of-show message from the total score when the view starts and writes it to
 * this object's Text.
 */
using UnityEngine;
using TabTale;

namespace TabTale.Zenmenia
{
   public class TShowDesignerEvaluateView : GameView
   {
      #region Injection

      [Inject]
      public GameData gameData { get; set; }

      #endregion

      protected override void Start()
      {
         base.Start();
         var score = gameData.TotalScore;
         var tStr = "txt_showend_Congratulations";

         // Random.Range with int bounds excludes the upper one, so (0, 2) yields 0 or 1. At 7000
         // or more, nicework and Congratulations are equally likely.
         if (score >= 7000)
         {
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
               tStr = "txt_showend_nicework";
            }
            else
            {
               tStr = "txt_showend_Congratulations";
            }
         }
         else
         {
            tStr = "txt_showend_nicetry";
            // Below 7000, (0, 3) yields 0, 1 or 2, keeping nicetry or choosing notbad or
            // do_better, each a third of the time.
            var tRand = UnityEngine.Random.Range(0, 3);
            if (tRand == 1)
            {
               tStr = "txt_showend_notbad";
            }
            else if (tRand == 2)
            {
               tStr = "txt_show_do_better";
            }
         }

         transform.GetComponent<UnityEngine.UI.Text>().text = GameLocalization.Get(tStr);
      }
   }

}
