/*
 * Keeps a static registry of chapters. Each chapter is an ordered list of actions with its own
 * cursor, and currentChapterIndex picks the active one. ProccessAction moves the cursor and
 * handles the action it lands on: a CHAPTER or JUMPER sends a navigation START event, and any
 * other action sets up a movie. Progress is saved to ActionListSave for MOVIE and JUMPER actions.
 * getActionFromElement and setCurrentActionFromElement go the other way, mapping an interface
 * element back to its action through the action name parser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using SelbeRio.GameUtil;
using SelbeRio.Interface;
using SelbeRio.Interface.Events;
using SelbeRio.Interface.Navigation;
using SelbeRio.Interface.Video;
using SelbeRio.Interface.CapitolInterface;
using SelbeRio.Data;
using SelbeRio.Sound;

namespace SelbeRio.Interface.InterfacePlayList
{
    public class ActionList
    {
        #region VARIABLES

        /// <summary>
        /// The list is held by reference, so whatever the caller passed to AddCapitol is the list
        /// this chapter reads.
        /// </summary>
        private List<InterfaceAction> actions;
        public int currentIndex = 0;

        /// <summary>
        /// This value is -1 until a chapter is chosen, and currentChapter returns null while it
        /// stays there.
        /// </summary>
        public static int currentChapterIndex = -1;

        /// <summary>
        /// Chapters are stored in registration order, so a chapter's position in this list is its
        /// index.
        /// </summary>
        public static List<ActionList> chapters = new List<ActionList>();

        public static bool trialEnd = false;

        #endregion

        #region CONSTRUCTORS
        private ActionList(List<InterfaceAction> actions)
        {
            this.actions = actions;
        }

        #endregion

        #region BEHAVIOUR

        /// <summary>
        /// Returns null while no chapter is active and once the index runs past the registered
        /// chapters.
        /// </summary>
        public static ActionList currentChapter
        {
            get
            {
                if (currentChapterIndex >= 0 && currentChapterIndex < chapters.Count)
                {
                    return chapters[currentChapterIndex];
                }
                else
                {
                    return null;
                }

            }
        }

        public static int AddCapitol(List<InterfaceAction> tempActions)
        {
            chapters.Add(new ActionList(tempActions));
            // Returns the new chapter's index. For example, adding to three existing chapters
            // returns 3.
            return chapters.Count - 1;
        }

        public InterfaceAction CurrentAction
        {
            get
            {
                // An index past the end returns the last action instead of throwing. An empty list
                // still throws, because it reads index -1.
                if (currentIndex < actions.Count)
                {
                    return actions[currentIndex];
                }
                else
                {
                    return actions[actions.Count - 1];
                }
            }
        }

        /// <summary>
        /// jumpForward=false handles the action at the current index without advancing first. The
        /// chapter hand-off below uses this to start a chapter at index 0.
        /// </summary>
        public void ProccessAction(bool jumpForward = true)
        {
            Debug.Log("Action list processing called!");

            if (jumpForward == true)
            {
                currentIndex++;
            }

            // Running past the end clamps the cursor to the last action, then steps back over
            // trailing NONE actions. For example, with 5 actions at index 4, a jump gives 5, which
            // clamps to 4.
            if (currentIndex >= actions.Count)
            {
                currentIndex = actions.Count - 1;
                while (CurrentAction.type == ActionType.NONE)
                {
                    currentIndex--;
                }

                // This branch runs for any currentChapterIndex of 0 or more. It sends progress
                // back to chapter 0, action 0, saves that, and loads the "Interface" scene.
                if (currentChapterIndex + 1 >= 1)
                {
                    Debug.Log("end reached, resetting progress!");
                    currentChapterIndex = 0;
                    currentIndex = 0;
                    //write to save
                    ActionListSave.getInstance().currentChapterIndex = 0;
                    ActionListSave.getInstance().currentActionIndex = 0;
                    ActionListSave.getInstance().applySettingsChange();

                    Navigator.getInstance().LoadLevel("Interface");
                }
                else
                {
                    // This path is reached only when currentChapterIndex is below 0. It moves to
                    // the next chapter and handles that chapter's first action without advancing.
                    currentChapterIndex++;
                    currentChapter.currentIndex = 0;
					currentChapter.ProccessAction(false);
					return;
                }
            }
            else
            {
                // NONE actions take up a slot but do nothing, and the cursor still moves past
                // them.
                if (CurrentAction.type != ActionType.NONE)
                {
                    Proccess(CurrentAction);
                }
            }

            // Progress is only saved when the cursor is on a MOVIE or JUMPER action. This also
            // runs after the end-of-list reset, using the reset cursor.
            if (CurrentAction.type == ActionType.MOVIE || CurrentAction.type == ActionType.JUMPER)
            {
                ActionListSave.getInstance().currentChapterIndex = currentChapterIndex;
                ActionListSave.getInstance().currentActionIndex = currentIndex;
                ActionListSave.getInstance().applySettingsChange();
            }
        }

        public InterfaceAction getActionAt(int index)
        {
            try
            {
                return actions[index];
            }
            catch
            {
                // Any index out of range returns null instead of throwing.
                return null; //ignore the exception and suppose we have a * element char
            }
        }

        public InterfaceAction getActionFromElement(IElement activeELement)
        {
            // A linear scan that returns the first action whose parsed element matches the
            // element's type and ID. Actions that parse to null (NONE or NON_VISUAL) are skipped.
            for (int index = 0; index < actions.Count; index++)
            {
                InterfaceAction currentInterfaceAction = actions[index];
                VirtualElement actionElement = (VirtualElement)currentInterfaceAction.parseName();
                if (actionElement != null)
                {
                    if (actionElement.isSameElementMetadata(activeELement) == true)
                    {
                        return currentInterfaceAction;
                    }
                }

            }

            // When no action matches, this throws rather than returning null, unlike getActionAt.
            throw new Exception("Could not find action with same definition as element!");
        }

        public void setCurrentActionFromElement(IElement activeELement)
        {
            // IndexOf finds the position of the returned object itself, so the cursor lands on the
            // first matching action.
            int index = actions.IndexOf(getActionFromElement(activeELement));

            currentIndex = index;
        }

        private void Proccess(InterfaceAction targetAction)
        {
            Debug.Log("Processing:" + targetAction.ToString());
            // CHAPTER and JUMPER actions only send a navigation START event with the action's
            // target. Their subtype picks GAME_DIFICULTY or GAME as the target type.
            if (targetAction.type == ActionType.CHAPTER || targetAction.type == ActionType.JUMPER)
            {
                if (targetAction.subType == ActionSubType.GAME_DIFICULTY)
                {
                    NavigationEventParams eventParams = new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.GAME_DIFICULTY, targetAction.target);
                    NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(eventParams);    
                }
                else
                {
                    NavigationEventParams eventParams = new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.GAME, targetAction.target);
                    NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(eventParams);
                }
                return;
            }

            //lesson part
            if (targetAction.subType == ActionSubType.PART)
            {
                
                MovieConfig.Create(targetAction.target + ".mp4", string.Empty, string.Empty, true, true, true, false, false, MovieConfig.MovieType.NORMAL);
                // Outside the two video player scenes, a MOVIE navigation event loads the player.
                // Inside one, the existing player rereads the config that was just created.
                if (SceneManager.GetActiveScene().name != "VideoPlayer" && SceneManager.GetActiveScene().name != "AndroidVideoPlayer")
                {
                   
                    NavigationEventParams eventParams = new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.MOVIE, string.Empty);
                    NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(eventParams);
                }
                else
                {
                    GameObject.FindObjectOfType<FullscreenPlayer>().GetConfig();
                }
                return;
            }
            else
            {
                
                // Non-PART movies use the same steps as PART movies. The only difference is that
                // the sixth argument to MovieConfig.Create is false here.
                MovieConfig.Create(targetAction.target + ".mp4", string.Empty, string.Empty, true, true, false, false, false, MovieConfig.MovieType.NORMAL);
                if (SceneManager.GetActiveScene().name != "VideoPlayer" && SceneManager.GetActiveScene().name != "AndroidVideoPlayer")
                {

                    NavigationEventParams eventParams = new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.MOVIE, string.Empty);
                    NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(eventParams);

                }
                else
                {
                    GameObject.FindObjectOfType<FullscreenPlayer>().GetConfig();
                }
                return;
            }
        }

        public void Reset()
        {
            currentIndex = 0;
            // The saved action index is restored only when the active chapter index equals the
            // saved chapter index. Otherwise the cursor starts at 0.
            if (ActionList.currentChapterIndex == ActionListSave.getInstance().currentChapterIndex)
            {
                currentIndex = ActionListSave.getInstance().currentActionIndex;
            }
        }

        #endregion

    }
}
