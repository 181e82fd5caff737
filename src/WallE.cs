/*
 * Runs one level of a trash-sorting game. At Start, each trash object gets a random sprite and a
 * trigger listener. When a collider named "robot" touches a trash object while nothing is carried,
 * that item is picked up: the carried sprite takes its sprite index, and the item is hidden under
 * it. Clicking the trash can whose name matches the carried sprite throws the item into that can.
 * When the last item lands, WallELevelDone fires. Sounds go out through DoSound with codes 1 for a
 * correct can, 0 for a wrong can and 3 for a pickup.
 */
using UnityEngine;
using System.Collections.Generic;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using DG.Tweening;
using SelbeRio;

public class WallE : MonoBehaviour {
    public ParticleSystemCleaner goodEffectPrefab;
    public SimpleSpriteSequence[] trashObjects;
    public GameObject[] trashCans;
    public SimpleSpriteSequence[] trashCanCovers;
    public SimpleSpriteSequence wallECarryingTrash;
    public event UnityEngine.Events.UnityAction<int> DoSound;
    public event UnityEngine.Events.UnityAction WallELevelDone;
    public bool canClick = false;
    private Randomizer rndTrashObject;
    /// <summary>
    /// True while nothing is carried. Pickups need it true, and can clicks need it false.
    /// </summary>
    private bool canPickupTrash = true;
    private GameObject pickedUpItem;

    private int numberOfTrashObjectsRemaining;
    private List<GameObject> alreadyClicked;
    
	// Use this for initialization
	void Start () {
        rndTrashObject = new Randomizer(trashObjects[0].sprites);
        foreach(SimpleSpriteSequence trash in trashObjects)
        {
            if (!rndTrashObject.randomRule.hasNumbersLeft())
                rndTrashObject.randomRule.Reset();
            trash.setCurrentSpriteIndex(rndTrashObject.getRandom(false));
            trash.gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += TrashObjectTriggerEntered;
        }
        
        foreach(GameObject trashCan in trashCans)
        {
            trashCan.GetOrAddComponent<MouseEventSystem>().MouseEvent += TrashCanClicked;
        }
        numberOfTrashObjectsRemaining = trashObjects.Length;
        putQ();
	}

    void TrashCanClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.Clicked && canClick && !alreadyClicked.Contains(target))
        {
            int currentIndex = System.Array.IndexOf(trashCans, target);
            // A can whose cover shows sprite 0 ignores clicks.
            if (trashCanCovers[currentIndex].CurrentSpriteIndex == 0)
                return;
            if (canPickupTrash)
                return;
            // A can named x_y matches when the carried sprite's name contains y, the part after
            // the first underscore.
            if (wallECarryingTrash.CurrentSprite.name.Contains(target.name.Split('_')[1]))
            {
                //click good
                canClick = false;
                Debug.Log("GOOD CLICK");
                if(DoSound != null)
                    DoSound(1);
                // Resets the wrong-can list so every can can be tried again for the next item.
                alreadyClicked = new List<GameObject>();
                numberOfTrashObjectsRemaining--;
                wallECarryingTrash.gameObject.SetActive(false);
                pickedUpItem.SetActive(true);
                // The item is unparented from the carried sprite so the jump runs in world space.
                pickedUpItem.transform.parent = null;
                pickedUpItem.transform.DOJump(target.transform.position, 3f, 1, 1f).SetEase(Ease.Linear).OnComplete(delegate
                {
                    Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
                    Destroy(pickedUpItem);
                    pickedUpItem = null;
                    // After the last item, pickups and clicks stay disabled and the level reports
                    // done.
                    if(numberOfTrashObjectsRemaining <= 0)
                    {
                        if(WallELevelDone != null)
                            WallELevelDone();
                        return;
                    }
                    canPickupTrash = true;
                    canClick = true;
                });
            }
            else
            {
                //click bad
                Debug.Log("BAD CLICK");
                alreadyClicked.Add(target);
                //play sound
                if (DoSound != null)
                    DoSound(0);
            }
        }
    }

    void TrashObjectTriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.name == "robot")
        {
            if (!canPickupTrash)
                return;
            canPickupTrash = false;
            // Unsubscribing stops the same trash from being picked up again.
            eventTarget.TriggerEntered -= TrashObjectTriggerEntered;
            if (DoSound != null)
                DoSound(3);

            // Copying the sprite index makes the carried sprite's name reflect this trash's type,
            // which the can match relies on.
            wallECarryingTrash.setCurrentSpriteIndex((int)eventTarget.gameObject.GetComponent<SimpleSpriteSequence>().CurrentSpriteIndex);
            wallECarryingTrash.gameObject.SetActive(true);
            pickedUpItem = eventTarget.gameObject;
            pickedUpItem.transform.parent = wallECarryingTrash.CurrentSprite.transform;
            pickedUpItem.transform.localPosition = Vector3.zero;
            // The item stays hidden while carried and is shown again when it is thrown into a can.
            pickedUpItem.SetActive(false);
            
        }
    }

    void putQ()
    {
        alreadyClicked = new List<GameObject>();
        canClick = true;
    }
}
