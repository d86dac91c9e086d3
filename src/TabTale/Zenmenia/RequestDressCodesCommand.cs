namespace TabTale.Zenmenia
{
	/// <summary>
	/// Picks the required dress codes (a style and one that goes with it), keeps them in the dress codes
	/// state and tells listeners that they changed.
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
			gameData.RandromPropertys ();

			// Kept by their plain names (master first, then deputy); the game data gives the localized ones.
			DressCodesStateData tState = dressCodesStateModel.GetState ();
			tState.dressCodes.Clear ();
			tState.dressCodes.Add (NewDressCode (gameData.CurDefaultMasterProperty));
			tState.dressCodes.Add (NewDressCode (gameData.CurDefaultDeputyProperty));
			dressCodesStateModel.SetState (tState);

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
