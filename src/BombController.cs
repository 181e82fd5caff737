using SelbeRio.Events;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A bomb that explodes and raises BombControllerTakeLife when the pointer enters it, and removes
/// itself once it falls below y = -20.
/// </summary>
public class BombController : MonoBehaviour
{
    public ParticleSystemCleaner bombEffectPrefab;

    public event UnityAction BombControllerTakeLife;

    bool isEnd;
    Transform thisTransform;

    void Start()
    {
        //Get a reference for the transform of the bomb for performance purposes - at Update, we need to move the fruit off screen and remove
        thisTransform = this.transform;

        // Enter events are needed to slice by moving the pointer, so move capture is switched on
        // globally.
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        this.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += BombController_MouseEvent;
    }

    private void BombController_MouseEvent(GameObject target, MouseEventType type)
    {
        //If the bottom of the mouse is over the bomb, just explode, take life and delete the fruit
        if (type == MouseEventType.ENTER)
        {
            //remove event handler and mark bomb controller as "ended"
            this.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent -= BombController_MouseEvent;
            // Set before Destroy, because the object lives until the frame ends and Update must
            // not destroy it a second time.
            isEnd = true;
            Instantiate(bombEffectPrefab, this.transform.position, Quaternion.identity);
            if (BombControllerTakeLife != null)
                BombControllerTakeLife();
            Destroy(this.gameObject);
        }
    }

    void Update()
    {
        if (isEnd)
            return;

        //If the fruit goes off screen, also remove it
        if (thisTransform.position.y < -20)
        {
            isEnd = true;
            Destroy(this.gameObject);
        }
    }
}
