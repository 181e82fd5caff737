/*
 * Publishes the most recently awakened manager through a static field. When that object is
 * destroyed, it resets the shared navigation event system.
 */
using UnityEngine;
using UnityEngine.UI;
using SelbeRio.Interface;
using SelbeRio.Interface.Navigation;
using SelbeRio.Interface.Events;
using SelbeRio.Events;
using DG.Tweening;

namespace SelbeRio.Interface.Events
{
    public class NavigationEventManager : MonoBehaviour
    {
        /// <summary>
        /// Each Awake overwrites this field, so the last manager created wins.
        /// </summary>
        public static NavigationEventManager Instance;
        private void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            // Resetting here ties the static event system's lifetime to this scene object.
            NavigationEventSystem.reset();
        }
    }
}
