/*
 * Keeps the user settings as one JSON object in settings.sav under the product's save folder, with
 * DEFAULT_VALUES holding all seven keys. getInstance makes the single instance on first use. Each
 * setter writes its key, then goes through applySettingsChange, which writes the file and then
 * raises SettingsChanged. QualityLevel and OwnsFullVersion are reached only through this class,
 * not through ISettings.
 */
using SelbeRio.Interface;
using SimpleJSON;

namespace SelbeRio.Data {
	/// <summary>
	/// The user settings, kept in their own save file the way ActionListSave keeps progress.
	/// Every change is written at once and raises SettingsChanged with what changed.
	/// </summary>
	public class SaveDataManager : ISettings {

		private static SaveDataManager instance;

		private JSONSaveFile saveFile;

		public event SettingsChangedDelegate SettingsChanged;

		private SaveDataManager() {
			// The instance is set first, so getInstance can discard the result of new and still
			// find it.
			instance = this;
			saveFile = new JSONSaveFile(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME, "settings.sav");
			saveFile.DEFAULT_VALUES = (JSONClass)JSON.Parse("{\"BACKGROUND_VOLUME\": 0.126, \"SFX_VOLUME\": 0.7, \"VOICE_VOLUME\": 1, " +
				"\"MOVIE_VOLUME\": 1, \"QUALITY_LEVEL\": 5, \"OFFLINE_VIDEO_STORAGE\": false, \"OWNS_FULL_VERSION\": false}");
			// A new file is flushed at once rather than at the first change.
			if (saveFile.newSaveFile) {
				saveFile.flush();
			}
		}

		public static SaveDataManager getInstance() {
			if (instance == null) {
				new SaveDataManager();
			}
			return instance;
		}

		#region SaveValues
		public float backgroundVolume {
			get { return saveFile["BACKGROUND_VOLUME"].AsFloat; }
			set { saveFile["BACKGROUND_VOLUME"].AsFloat = value; applySettingsChange(SettingsType.BACKGROUND_VOLUME); }
		}

		public float sfxVolume {
			get { return saveFile["SFX_VOLUME"].AsFloat; }
			set { saveFile["SFX_VOLUME"].AsFloat = value; applySettingsChange(SettingsType.SFX_VOLUME); }
		}

		public float voiceVolume {
			get { return saveFile["VOICE_VOLUME"].AsFloat; }
			set { saveFile["VOICE_VOLUME"].AsFloat = value; applySettingsChange(SettingsType.VOICE_VOLUME); }
		}

		public float MovieVolume {
			get { return saveFile["MOVIE_VOLUME"].AsFloat; }
			set { saveFile["MOVIE_VOLUME"].AsFloat = value; applySettingsChange(SettingsType.MOVIE_VOLUME); }
		}

		public int QualityLevel {
			get { return saveFile["QUALITY_LEVEL"].AsInt; }
			set { saveFile["QUALITY_LEVEL"].AsInt = value; applySettingsChange(SettingsType.QUALITY_LEVEL); }
		}

		public bool OfflineVideoStorage {
			get { return saveFile["OFFLINE_VIDEO_STORAGE"].AsBool; }
			set { saveFile["OFFLINE_VIDEO_STORAGE"].AsBool = value; applySettingsChange(SettingsType.OFFLINE_VIDEO_STORAGE); }
		}

		public bool OwnsFullVersion {
			get { return saveFile["OWNS_FULL_VERSION"].AsBool; }
			set { saveFile["OWNS_FULL_VERSION"].AsBool = value; applySettingsChange(SettingsType.OWNS_FULL_VERSION); }
		}
		#endregion

		#region Saving
		private void applySettingsChange(SettingsType type) {
			// The file is written before the event is raised, so the value is on disk even if a
			// handler throws.
			saveFile.flush();
			if (SettingsChanged != null) {
				SettingsChanged(type);
			}
		}
		#endregion
	}
}
