/*
 * Moves an animal out when it is clicked and brings it back later. On release it blocks further
 * clicks, raises AnimalMoved, tweens to movePosition and sets canBePhotoBombed once it arrives.
 * After stayUncoveredTime it clears that flag and tweens back, and clicks are enabled again only
 * when it is home.
 */
using DG.Tweening;
using SelbeRio.Events;
using UnityEngine;
using UnityEngine.Events;

public class PhotoBombAnimalController : MonoBehaviour
{
    /// <summary>
    /// Used as the duration in seconds of each move tween.
    /// </summary>
    public float animalMoveSpeed = 0.5f;
    public int spawnPosition;
    public float stayUncoveredTime = 5f;
    public Transform movePosition;
    public Transform exclamationMarkTransform;
    public bool canClick = true;
    public bool canBePhotoBombed = false;

    public event UnityAction AnimalMoved;

    private Transform thisTransfrom;
    private Vector3 originalPosition;

    private void Start()
    {
        this.thisTransfrom = base.transform;
        // The start position is kept as the point ResetPosition returns to.
        this.originalPosition = this.thisTransfrom.position;

        this.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += this.PhotoBombAnimalController_MouseEvent;
    }

    private void PhotoBombAnimalController_MouseEvent(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_RELEASED && this.canClick)
        {
            this.canClick = false;

            if (this.AnimalMoved != null)
            {
                this.AnimalMoved();
            }

            target.transform.DOMove(this.movePosition.position, this.animalMoveSpeed).SetEase(Ease.Linear).OnComplete(() => {
                this.canBePhotoBombed = true;
            });
            // The timer starts at the click, not on arrival. With a 0.5 move time and a stay time
            // of 5, the animal waits 4.5 seconds at movePosition.
            base.StartCoroutine(ResetPosition());
        }
    }

    System.Collections.IEnumerator ResetPosition()
    {
        yield return new WaitForSeconds(this.stayUncoveredTime);
        this.canBePhotoBombed = false;
        this.thisTransfrom.DOMove(this.originalPosition, this.animalMoveSpeed).SetEase(Ease.Linear).OnComplete(() => {
            this.canClick = true;
        });
    }

    /// <summary>
    /// Detaches the mark, names it after this object with "_mark" added, resets its scale to one
    /// and shows it.
    /// </summary>
    public void UnParentExclamationMark()
    {
        this.exclamationMarkTransform.parent = null;
        this.exclamationMarkTransform.name = this.gameObject.name + "_mark";
        this.exclamationMarkTransform.localScale = Vector3.one;
        this.exclamationMarkTransform.gameObject.SetActive(true);
    }
}
