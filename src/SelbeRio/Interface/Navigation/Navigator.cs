using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using SelbeRio.Interface.Events;

namespace SelbeRio.Interface.Navigation
{
    /// <summary>
    /// Loads scenes behind a loading screen, one at a time, and turns navigation requests into
    /// the scene of their target. When a load is done and the new scene has started, it raises
    /// the navigation complete event. Kept across scenes.
    /// </summary>
    public class Navigator : MonoBehaviour
    {
        private static Navigator instance;

        private GameObject loadingScreenPrefab;

        public NavigationEventParams currentNavParam = new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.MAIN);

        /// <summary>
        /// The scene being loaded, or empty when no load is running.
        /// </summary>
        public string sceneToLoad = string.Empty;

        public bool isLoading
        {
            get { return sceneToLoad != string.Empty; }
        }

        public string currentScene
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        public static Navigator getInstance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("NAVIGATOR");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Navigator>();
            }
            return instance;
        }

        public void setLoadingScreenPrefab<T>(GameObject prefab) where T : LoadingScreen
        {
            loadingScreenPrefab = prefab;
        }

        /// <summary>
        /// Maps a navigation request to its scene: the chapter screen, a game (the request's
        /// target), the difficulty choice, the video player or the main menu.
        /// </summary>
        public void navigate(NavigationEventParams eventParams)
        {
            currentNavParam = eventParams;
            switch (eventParams.targetType)
            {
                case NavigationEventParams.NavigationTargetType.CAPITOL:
                    LoadLevel("Interface_Capitol");
                    break;
                case NavigationEventParams.NavigationTargetType.GAME:
                    LoadLevel(eventParams.navigationTarget);
                    break;
                case NavigationEventParams.NavigationTargetType.GAME_DIFICULTY:
                    LoadLevel("Dificulty");
                    break;
                case NavigationEventParams.NavigationTargetType.MOVIE:
                    LoadLevel("VideoPlayer");
                    break;
                default:
                    LoadLevel("Interface");
                    break;
            }
        }

        public void LoadLevel(string levelName)
        {
            if (isLoading)
            {
                Debug.LogWarning("Already loading " + sceneToLoad + ", " + levelName + " is not loaded.");
                return;
            }
            sceneToLoad = levelName;
            StartCoroutine(load(levelName));
        }

        private IEnumerator load(string levelName)
        {
            GameObject loadingScreen = null;
            if (loadingScreenPrefab != null)
            {
                loadingScreen = Instantiate(loadingScreenPrefab);
                DontDestroyOnLoad(loadingScreen);
            }

            AsyncOperation operation = SceneManager.LoadSceneAsync(levelName);
            if (operation != null)
            {
                yield return operation;
                // One frame more, so that the new scene's objects have started and listen.
                yield return null;
            }

            if (loadingScreen != null)
                Destroy(loadingScreen);
            sceneToLoad = string.Empty;
            NavigationEventSystem.getInstance().dispatchNavigationCompleteEvent(
                new NavigationEventParams(NavigationEventParams.EventType.COMPLETE, currentNavParam.targetType, levelName));
        }
    }
}
