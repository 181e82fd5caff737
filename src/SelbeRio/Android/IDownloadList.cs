/*
 * An abstract component base for download lists: file names, file sizes and parsing from JSON.
 */
using UnityEngine;

namespace SelbeRio.Android {
    [System.Serializable]
    public abstract class IDownloadList : MonoBehaviour {
        public abstract string[] getFileNames();
        public abstract int[] getFileSizez();
        public abstract void parse(string json);
        
    }


}
