namespace TabTale.Zenmenia
{
	/// <summary>
	/// Local position of the single tap button in one dance step.
	/// </summary>
	public class TallenorDanceOneButtonClickData
	{
		public TallenorDanceOneButtonClickData(float pPosX, float pPosY)
		{
			ButtonPosX = pPosX;
			ButtonPosY = pPosY;
		}

		public float ButtonPosX { get; private set; }
		public float ButtonPosY { get; private set; }
	}
}
