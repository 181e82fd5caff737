namespace SelbeRio.Standalone {
	/// <summary>
	/// Outcome of a VersionCheck.
	/// </summary>
	public enum VersionCheckState : int {
		DONT_CHECK,
		OK,
		NEWER_ON_SERVER
	}
}
