/*
 * A fallback download list for non-mobile platforms: both getters return null and parse only logs
 * a warning.
 */
using UnityEngine;


namespace SelbeRio.Android {
    public class GenericDownloadList : IDownloadList {
        public override int[] getFileSizez() {
            return null;
        }

        public override string[] getFileNames() {
            return null;
        }

        public override void parse(string json) {
            Debug.LogWarning("This method should not be called if not runing on a mobile platform!");
        }
    }



}
