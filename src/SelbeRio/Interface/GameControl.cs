/*
 * Handles the two buttons shown after a game. Both set the navigator's current parameter target
 * type to CAPITOL before loading a scene. Continue loads the chapter interface scene. Restart
 * reloads the game scene named from two static indexes.
 */
using UnityEngine;

using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Events;
using SelbeRio.Interface.Events;
using SelbeRio.Data;

using UnityEngine.UI;
using SelbeRio.Interface.Navigation;

namespace SelbeRio.Interface
{
    public class GameControl : MonoBehaviour
    {
        /// <summary>
        /// Restart reads these indexes to rebuild a scene name, so they must be set before that
        /// button is clicked.
        /// </summary>
        public static int lastOutroGameIndex;
        public static int lastOutroCapIndex;

        public GameObject continueButton;
        public GameObject restartButton;

        public void Awake()
        {
            continueButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += doContinueClick;
            restartButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += doRestartClick;
        }


        private void doContinueClick(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                Navigation.Navigator.getInstance().currentNavParam.targetType = Events.NavigationEventParams.NavigationTargetType.CAPITOL;
                Navigation.Navigator.getInstance().LoadLevel("Interface_Capitol");
            }

        }

        private void doRestartClick(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                Navigation.Navigator.getInstance().currentNavParam.targetType = Events.NavigationEventParams.NavigationTargetType.CAPITOL;
                // The scene name is built from the two indexes. For example, chapter index 2 and
                // game index 1 load "cap2game1".
                Navigation.Navigator.getInstance().LoadLevel("cap" + lastOutroCapIndex + "game" + lastOutroGameIndex);
            }

        }

    }
}
