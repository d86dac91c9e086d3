namespace TabTale.Zenmenia
{
	/// <summary>
	/// Local positions of the two tap buttons in one dance step.
	/// </summary>
	public class TallenorDanceTwoButtonClickData
	{
		public TallenorDanceTwoButtonClickData(float pPos1X, float pPos1Y, float pPos2X, float pPos2Y)
		{
			Button1PosX = pPos1X;
			Button1PosY = pPos1Y;
			Button2PosX = pPos2X;
			Button2PosY = pPos2Y;
		}

		public float Button1PosX { get; private set; }
		public float Button1PosY { get; private set; }
		public float Button2PosX { get; private set; }
		public float Button2PosY { get; private set; }
	}
}
