/*
 * Shows one digit on a port and slides its two doors open or shut with DOTween. The upper door
 * moves to a positive local Y and the lower door to the same height below zero, each over a
 * duration that TimeCalculator computes from the current and target positions. Doors open on
 * Start, and closeDoor reports how long the close takes.
 */
using UnityEngine;
using SelbeRio.Visual;
using DG.Tweening;

public class NumberPort : MonoBehaviour
{
    public SimpleSpriteSequence sprite;
    public GameObject upperDoor;
    public GameObject lowerDoor;

    private TimeCalculator tCalc = new TimeCalculator(1, 1f);
    private float closedY = 0.479f;
    private float openY = 1.14f;

    private void Start()
    {
        openDoor();
    }

    public void setNumber(int number)
    {
        sprite.setCurrentSpriteIndex(number);
    }

    public int getNumber()
    {
        return (int)sprite.CurrentSpriteIndex;
    }

    public void openDoor()
    {
        // Killing running tweens first lets a close interrupt an open, or the reverse, starting
        // from where the doors are now.
        upperDoor.transform.DOKill();
        lowerDoor.transform.DOKill();
        Vector3 upperOpen = new Vector3(upperDoor.transform.localPosition.x, openY, 0);
        float upperTime = tCalc.calcTime(upperDoor.transform.localPosition, upperOpen);
        Vector3 lowerOpen = new Vector3(lowerDoor.transform.localPosition.x, -1 * openY, 0);
        float lowerTime = tCalc.calcTime(lowerDoor.transform.localPosition, lowerOpen);

        upperDoor.transform.DOLocalMove(upperOpen, upperTime).SetEase(Ease.Linear);
        lowerDoor.transform.DOLocalMove(lowerOpen, lowerTime).SetEase(Ease.Linear);
    }

    public float closeDoor()
    {
        upperDoor.transform.DOKill();
        lowerDoor.transform.DOKill();
        Vector3 upperClose = new Vector3(upperDoor.transform.localPosition.x, closedY, 0);
        float upperTime = tCalc.calcTime(upperDoor.transform.localPosition, upperClose);
        // Returns the longer of the two durations, so a caller waiting that long sees both doors
        // shut.
        float time = upperTime;
        Vector3 lowerClose = new Vector3(lowerDoor.transform.localPosition.x, -1 * closedY, 0);
        float lowerTime = tCalc.calcTime(lowerDoor.transform.localPosition, lowerClose);
        if (lowerTime > time)
            time = lowerTime;

        upperDoor.transform.DOLocalMove(upperClose, upperTime).SetEase(Ease.Linear);
        lowerDoor.transform.DOLocalMove(lowerClose, lowerTime).SetEase(Ease.Linear);

        return time;
    }
}
