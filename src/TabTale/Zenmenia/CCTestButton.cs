/*
 * A button whose click runs the base click handling, then opens the test popup modal through the
 * injected modality manager.
 */
namespace TabTale.Zenmenia
{
    public class CCTestButton : CCButton
    {
        public CCTestButton(){}

        [Inject]
        public IModalityManager modalityManager { get; set; }

        protected override void OnButtonClick()
        {
            base.OnButtonClick();

            modalityManager.Add(new AppModalHandle("PhoneMessage/TestPopup"), true);
        }
    }
}
