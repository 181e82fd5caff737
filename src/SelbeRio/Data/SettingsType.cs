namespace SelbeRio.Data {
	/// <summary>
	/// Which setting changed, as raised by ISettings.SettingsChanged.
	/// </summary>
	public enum SettingsType : int {
		BACKGROUND_VOLUME,
		SFX_VOLUME,
		VOICE_VOLUME,
		MOVIE_VOLUME,
		QUALITY_LEVEL,
		OFFLINE_VIDEO_STORAGE,
		OWNS_FULL_VERSION
	}
}
