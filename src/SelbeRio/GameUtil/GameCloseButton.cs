/*
 * Turns a clicked object into an exit button: on mouse down it steps the current chapter's action
 * index back past NONE actions and dispatches a navigation start event targeting CAPITOL. A click
 * while the navigator is loading does nothing and is not used up. Otherwise the exit runs once per
 * component.
 */
using UnityEngine;
using SelbeRio.Events;
using SelbeRio.Interface.Events;
using UnityEngine.SceneManagement;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Interface.Navigation;

namespace SelbeRio.GameUtil
{
    public class GameCloseButton : MonoBehaviour
    {
		/// <summary>
		/// Cleared on the first accepted exit, so repeated clicks dispatch only one navigation.
		/// </summary>
		protected bool canExit = true;
		
		public void Start()
		{
            MouseEventSystem mouseEventSystem = gameObject.GetOrAddComponent<MouseEventSystem>();
            mouseEventSystem.MouseEvent += handleCloseGame;
        }
				
		protected void handleCloseGame(GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.DOWN)
			{
				doExit();
			}
		}

		protected virtual void doExit()
		{
			if (canExit)
			{
				if (Navigator.getInstance().isLoading)
					return;

				canExit = false;

                ActionList.currentChapter.currentIndex--;
                while (ActionList.currentChapter.CurrentAction.type == ActionType.NONE)
                {
                    ActionList.currentChapter.currentIndex--;
                }

                NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.CAPITOL, string.Empty));
            }
	    }
		
		protected void Update()
		{
		}
	}
}
