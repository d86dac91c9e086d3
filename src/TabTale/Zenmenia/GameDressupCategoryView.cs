namespace TabTale.Zenmenia
{
    /// <summary>
    /// Dress-up and make-up category tab: the nail tab's view, asking for its category's items through the
    /// dress-up and make-up command instead of the nail one.
    /// </summary>
    public class GameDressupCategoryView : GameNailCategoryView
    {
        [Inject]
        public CreateUICategoryItemsSignal createDressupItemsSignal { get; set; }

        public new void OnClick()
        {
            // Clicks are ignored while new category items are still being created.
            if (gameData.processNewCategoryItem) return;
            soundManager.PlaySound(CustomSoundMapping.Map.CategoryButtonClick, SoundLayer.Main);
            createDressupItemsSignal.Dispatch(selfCategoryData);
        }
    }
}
