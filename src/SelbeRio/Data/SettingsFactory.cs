namespace SelbeRio.Data {
	/// <summary>
	/// Holds the settings object that the rest of the code reads; null until one is set.
	/// </summary>
	public class SettingsFactory {

		private static ISettings settings;

		public static ISettings Settings {
			get {
				return settings;
			}
		}

		public static void setSettingsReference(ISettings reference) {
			settings = reference;
		}
	}
}
