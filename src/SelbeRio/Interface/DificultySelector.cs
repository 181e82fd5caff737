using UnityEngine;
using SelbeRio.GameUtil;
using SelbeRio.Interface.InterfacePlayList;

using SelbeRio.Events;
using SelbeRio.Sound;

namespace SelbeRio.Interface
{
    /// <summary>
    /// Sets the selected difficulty from one of two buttons and advances the current chapter's
    /// action list.
    /// </summary>
    public class DificultySelector : MonoBehaviour
    {
        #region VARIABLES

        private bool clicked = false;

        /// <summary>
        /// The Medie Button, select the medie dificulty level.
        /// </summary>
        public GameObject medieButton;
	
	    /// <summary>
	    /// The Mare button, select the mare dificulty level with a click on it.
	    /// </summary>
	    public GameObject mareButton;
	

        #endregion

        #region UNITY_METHODS

        // Use this for initialization
        public void Start()
        {
            medieButton.AddComponent<MouseEventSystem>().MouseEvent += dificultySelect;
            mareButton.AddComponent<MouseEventSystem>().MouseEvent += dificultySelect;
        }



        /// <summary>
        /// Only clicks count. A click is ignored while a scene load is pending or after a button
        /// was already clicked, so this instance advances the chapter at most once.
        /// </summary>
        private void dificultySelect(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                if (Navigation.Navigator.getInstance().sceneToLoad != string.Empty)
                    return;

                if (clicked)
                    return;

                clicked = true;

                // Any target other than medieButton maps to HIGH.
                DificultyLevel.SelectedDifficulty = target == medieButton ? DificultyTypes.MEDIUM : DificultyTypes.HIGH;
                ActionList.currentChapter.ProccessAction();
            
            }

        }

        #endregion
    }
}
