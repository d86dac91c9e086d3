namespace TabTale.Zenmenia
{
	/// <summary>
	/// Picks the required dress codes (a style and one that goes with it) when none are saved, keeps them in
	/// the dress codes state, sets the game data to the saved ones and tells listeners that they changed.
	/// </summary>
	public class RequestDressCodesCommand : strange.extensions.command.impl.Command
	{
		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public DressCodesStateModel dressCodesStateModel { get; set; }

		[Inject]
		public DressCodesChangeSignal dressCodesChangeSignal { get; set; }

		public override void Execute ()
		{
			// Kept by their plain names (master first, then deputy); the game data gives the localized ones.
			// Codes saved before are given back to the game data; new ones are picked only when none are saved.
			DressCodesStateData tState = dressCodesStateModel.GetState ();
			if (tState.dressCodes.Count > 0) {
				gameData.CurDefaultMasterProperty = tState.dressCodes [0].id;
				gameData.CurDefaultDeputyProperty = tState.dressCodes [1].id;
			} else {
				gameData.RandromPropertys ();
				tState.dressCodes.Add (NewDressCode (gameData.CurDefaultMasterProperty));
				tState.dressCodes.Add (NewDressCode (gameData.CurDefaultDeputyProperty));
				dressCodesStateModel.SetState (tState);
			}

			dressCodesChangeSignal.Dispatch ();
		}

		private GenericPropertyData NewDressCode (string pProperty)
		{
			GenericPropertyData tCode = new GenericPropertyData ();
			tCode.id = pProperty;
			return tCode;
		}
	}
}
