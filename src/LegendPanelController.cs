/*
 * Toggles a panel between its starting height and YPositionToMove on each click, tweening the Y
 * position and playing FindTheTreasure's click sound.
 */
using DG.Tweening;
using SelbeRio.Events;
using UnityEngine;

public class LegendPanelController : MonoBehaviour
{
    public FindTheTreasure mainScript;
    public Transform thisTransform;
    public float YPositionToMove;
    /// <summary>
    /// Passed to DOMoveY as the tween's duration in seconds, so a larger value moves slower.
    /// </summary>
    public float moveSpeed = 0.5f;
    public bool canClick = true;

    private bool isPanelShowing = false;
    private float originalPositionY;

    void Start()
    {
        gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += LegendPanelClicked;

        // Stored once so closing returns the panel to the height it had at start.
        originalPositionY = thisTransform.position.y;
    }

    private void LegendPanelClicked(GameObject target, MouseEventType type)
    {
        // Relies on mainScript's sManager and clickFXClip, which that script sets in its Start.
        if (type == MouseEventType.CLICK)
            if (canClick)
            {
                //play a click sound
                mainScript.sManager.Play(mainScript.clickFXClip);

                if (isPanelShowing) //Panel is showing, move the panel to it's initial position
                {
                    // canClick stays false until the tween's OnComplete, so clicks during a move
                    // are ignored and a toggle can't be reversed midway.
                    canClick = false;
                    isPanelShowing = false;
                    thisTransform.DOMoveY(originalPositionY, moveSpeed).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        canClick = true;
                    });
                }
                else //Panel is not showing, initiate a show panel movement
                {
                    canClick = false;
                    isPanelShowing = true;
                    thisTransform.DOMoveY(YPositionToMove, moveSpeed).SetEase(Ease.Linear).OnComplete(() =>
                   {
                       canClick = true;
                   });
                }
            }
    }
}
