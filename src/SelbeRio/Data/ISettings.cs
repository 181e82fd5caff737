namespace SelbeRio.Data {

	public delegate void SettingsChangedDelegate(SettingsType type);

	/// <summary>
	/// The user settings that the sound manager and the video players read and write.
	/// </summary>
	public interface ISettings {
		event SettingsChangedDelegate SettingsChanged;

		float backgroundVolume { get; set; }
		float sfxVolume { get; set; }
		float voiceVolume { get; set; }
		float MovieVolume { get; set; }
		bool OfflineVideoStorage { get; set; }
	}
}
