////JSON Wrapper

using UnityEngine;
using SelbeRio.Interface;
using SimpleJSON;
using SelbeRio.Android;

namespace SelbeRio.Data {
    /// <summary>
    /// A lazy singleton keeping the current chapter and action indices in "progress.sav" under the
    /// product's save folder. Setters change only memory until something flushes.
    /// </summary>
    public class ActionListSave {

        private static ActionListSave instance;

        private JSONSaveFile saveFile;

        /// <summary>
        /// A newly created save file, or one recreated after failing to load, is zeroed and written
        /// to disk straight away.
        /// </summary>
        private ActionListSave() {

            instance = this;
            saveFile = new JSONSaveFile(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME, "progress.sav");

            if (saveFile.newSaveFile) {
                ResetData();
            }
        }

        public static ActionListSave getInstance() {
            if (instance == null) {
                new ActionListSave();
            }
            return instance;
        }



        #region SaveValues
        public int currentChapterIndex {
            get {
                // If reading the key throws, 0 is returned instead.
                try {
                    return saveFile["CURRENT_CHAPTER"].AsInt;
                } catch {
                    return 0;
                }
            }
            set {
                saveFile["CURRENT_CHAPTER"].AsInt = value;
            }
        }

        public int currentActionIndex {
            get {
                try {
                    return saveFile["ACTION_INDEX"].AsInt;
                } catch {
                    return 0;
                }
            }
            set {
                saveFile["ACTION_INDEX"].AsInt = value;
            }
        }

        #endregion

        #region Saving
        /// <summary>
        /// Persists whatever the setters changed, since they never write to disk themselves.
        /// </summary>
        public void applySettingsChange() {
            saveFile.flush();
        }
        #endregion

        public void ResetData() {
            saveFile["CURRENT_CHAPTER"].AsInt   = 0;
            saveFile["ACTION_INDEX"].AsInt      = 0;

            saveFile.flush();
         }
    }
}
