namespace TabTale.Zenmenia
{
	/// <summary>
	/// Version of this build; a saved record with a lower version means a new install or update.
	/// </summary>
	public static class TallenorCurrentBundleVersion
	{
		public const string version = "1.0.0";
	}
}
