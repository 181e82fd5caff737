/*
 * Closes the application when clicked. If the process was started with the "-useForceClose"
 * argument, it kills its own process at once. Otherwise it asks Unity to quit. It also inherits
 * the base class's hover behaviour.
 */
using UnityEngine;
using SelbeRio.Interface;
using UnityEngine.UI;

using SelbeRio.Events;

namespace SelbeRio.Interface
{
    public class InterfaceCloseButton : InterfaceButton
    {

        #region VARIABLES

        public SpriteRenderer spriteRenderer;

        private MouseEventSystem mouseEventSystem;

        #endregion



        /// <summary>
        /// This handler is subscribed in Start, after the base Awake, so a click and a hover are
        /// handled by separate subscriptions.
        /// </summary>
        void Start()
        {
            //add the mouse event system
            mouseEventSystem = this.gameObject.GetOrAddComponent<MouseEventSystem>();
            MouseEventProccessor.Instance.captureMouseMouveEvents = true;
            mouseEventSystem.MouseEvent += HandleMouseEvent;
        }

        private void HandleMouseEvent(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                string[] commandLineArgs = System.Environment.GetCommandLineArgs();
                System.Collections.Generic.List<string> argsList = new System.Collections.Generic.List<string>(commandLineArgs);
                // The flag must match a whole command-line argument exactly. Killing the process
                // skips Application.Quit and its normal shutdown.
                if (argsList.Contains("-useForceClose"))
                {
                    Debug.Log("Using force close exit method return value should be -1!");
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
                else
                {
                    Application.Quit();
                }
            }
        }


        // Update is called once per frame
        void Update()
        {

        }


    }
}
