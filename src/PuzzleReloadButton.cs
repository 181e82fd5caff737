/*
 * Reloads the current scene on mouse down, only once: a MouseEventSystem added at start routes
 * clicks here, and canClick plus the navigator's loading flag block repeats.
 */
using UnityEngine;
using SelbeRio.Events;
using SelbeRio.Interface.Navigation;

public class PuzzleReloadButton : MonoBehaviour {

    private bool canClick = true;

	// Use this for initialization
	void Start () {
        this.gameObject.AddComponent<MouseEventSystem>().MouseEvent += doReloadGame;
	}

    private void doReloadGame(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick && !Navigator.getInstance().isLoading)
        {
            canClick = false;
            Navigator.getInstance().LoadLevel(Navigator.getInstance().currentScene);
        }
    }
}
