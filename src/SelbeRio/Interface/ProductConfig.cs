namespace SelbeRio.Interface {
	/// <summary>
	/// The product's fixed settings: version, addresses and the name of its save folder.
	/// </summary>
	public class ProductConfig {

		private static ProductConfig instance;

		public string VERSION_STRING = "1.0.0";
		public string UPDATE_URL = "http://updates.example/";
		public string PACKAGE_NAME = "ro.selberio.learning";
		public string SAVEFILE_FOLDER_NAME = "SelbeRioLearning";
		public string STREAMING_URL_BASE = "http://streaming.example/videos";

		public static ProductConfig getInstance() {
			if (instance == null) {
				instance = new ProductConfig();
			}
			return instance;
		}
	}
}
