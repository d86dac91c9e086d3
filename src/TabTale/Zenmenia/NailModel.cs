namespace TabTale.Zenmenia
{
	/// <summary>
	/// The nail model to load for one nail shape item on one finger.
	/// </summary>
	public class NailModel
	{
		public string NailAssetItemId { get; private set; }
		public string NailFingerId { get; private set; }
		public string NailModelPath { get; private set; }

		public void init(string pAssetItemId, string pFingerId, string pModelPath)
		{
			NailAssetItemId = pAssetItemId;
			NailFingerId = pFingerId;
			NailModelPath = pModelPath;
		}
	}
}
