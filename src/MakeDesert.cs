/*
 * Runs a round-based desert-building game. putQ spawns moving recipes on a timer, and clicking one
 * stops the spawning and shows the form picker. The correct form (the recipe's first item) reveals
 * the matching desert and slides the shelves in, and then each remaining recipe item must be
 * picked from the shelves in order. Finishing a recipe spawns a particle effect; when it ends,
 * GoodEffectDone either resets the round and calls putQ or, once toAsk rounds are done, calls
 * die(1). Wrong picks cost a life, and die(0) is called at zero lives; canClick, alreadyClicked
 * and recipeItemIndex are the state all handlers share.
 */
using DG.Tweening;
using SelbeRio.GameUtil;
using SelbeRio.Events;
using System.Collections.Generic;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.Events;
using SelbeRio.Sound;
using SelbeRio;

public class MakeDesert : MainGameScript
{

    /// <summary>
    /// Seconds between recipe spawns, used as the InvokeRepeating period in putQ.
    /// </summary>
    public float recipeSpawnTime = 2f;
    /// <summary>
    /// Used as the tween duration in seconds for both shelf moves in FormClicked; clicks come back
    /// when it elapses.
    /// </summary>
    public float shelfMoveSpeed = 0.5f;
    /// <summary>
    /// Target local Y for the desert's left shelf and world Y for the right shelf; the starting
    /// positions are saved in FormClicked and restored in GoodEffectDone.
    /// </summary>
    public float leftShelfLocalY = -5.13f;
    public float rightShelfY = -1.09f;
    /// <summary>
    /// Number of recipes to complete, compared with asked, which putQ increments at the start of
    /// each round.
    /// </summary>
    public int toAsk = 5;

    public LifeHUD lifeHUD;

    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;

    public ParticleSystemCleaner goodEffectPrefab;

    public GameObject form;
    public GameObject[] formsToClick;
    public GameObject recipePrefab;
    public SimpleSpriteSequence desert;
    public Transform rightShelfTransform;
    public GameObject[] rightShelfItems;

    public Vector3 recipeSpawnPosition;
    /// <summary>
    /// Gate for every click handler; false while shelves move, while the finish effect plays and
    /// after the game ends.
    /// </summary>
    public bool canClick = false;

    #region PRIVATE FIELDS
    private int asked = 0;

    private List<GameObject> recipes;
    private RecipeController selectedRecipe;
    private DesertController currentDesert;

    /// <summary>
    /// Correct clicks so far on the current star or planet item; reset to 0 when that item is
    /// complete and between rounds.
    /// </summary>
    private int numberOfStarsOrPlanets = 0;

    private Vector3 currentDesertLeftShelfInitialPosition;
    private Vector3 rightShelfInitialPosition;

    /// <summary>
    /// Targets clicked wrongly for the current step, so the same wrong target costs only one life;
    /// replaced by a new list on each correct click and each round.
    /// </summary>
    private List<GameObject> alreadyClicked;
    #endregion


    #region PRIVATE SOUND FIELDS
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip clickFXClip;
    #endregion

    /// <summary>
    /// Index into selectedRecipe.recipeItems of the next item to pick on the shelves; starts at 1
    /// because item 0 is matched by the form click.
    /// </summary>
    private int recipeItemIndex = 1;

    private void Start()
    {
        
        //static object reset method is invoked here
        SoundManager.reset();
        // Each clip is registered under the SFX label once and later played through the returned
        // SoundClip handle.
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");

        foreach (GameObject f in formsToClick)
        {
            // GetOrAddComponent makes sure each clickable object has a MouseEventSystem, whose
            // event passes the clicked object and the event type.
            f.GetOrAddComponent<MouseEventSystem>().MouseEvent += FormClicked;
        }

        foreach (GameObject r in rightShelfItems)
        {
            r.GetOrAddComponent<MouseEventSystem>().MouseEvent += ShelfItemClicked;
        }

        // Starts the first round; asked becomes 1 here.
        putQ();

    }

    private void ShelfItemClicked(GameObject target, MouseEventType type)
    {
        // Ignores non-click events, clicks while disabled, and repeated clicks on a target already
        // marked wrong.
        if (type == MouseEventType.Clicked && canClick && !alreadyClicked.Contains(target))
        {
            string itemName = string.Empty;
            SimpleSpriteSequence itemSeq = null;
            try
            {
                itemSeq = selectedRecipe.recipeItems[recipeItemIndex].GetComponent<SimpleSpriteSequence>();
            }
            catch
            {

            }
            // Stars, planets and items without a sprite sequence are matched by object name; other
            // items by the name of their randomly shown sprite, so a shelf item must be named
            // after that sprite.
            if (itemSeq == null || selectedRecipe.recipeItems[recipeItemIndex].name == "star" || selectedRecipe.recipeItems[recipeItemIndex].name == "planet")
            {
                itemName = selectedRecipe.recipeItems[recipeItemIndex].name;
            }
            else
            {
                itemName = itemSeq.CurrentSprite.name;
            }

            if (target.name == itemName)
            {
                canClick = false;
                Debug.Log("GOOD CLICK");

                sManager.Play(goodFXClip);
                // A fresh list lets targets that were wrong for the previous item count again for
                // the next one.
                alreadyClicked = new List<GameObject>();
                // The desert child named like the recipe item is shown; if none is found,
                // recipeItemIndex does not advance.
                GameObject itemInDesert = currentDesert.GetItemByName(selectedRecipe.recipeItems[recipeItemIndex].name);
                if (itemInDesert != null)
                {
                    itemInDesert.SetActive(true);
                    SimpleSpriteSequence desertSeq = null;
                    try
                    {
                        desertSeq = itemInDesert.GetComponent<SimpleSpriteSequence>();
                    }
                    catch
                    {

                    }
                    if (desertSeq != null)
                    {
                        if (itemSeq != null)
                        {
                            // Copies the recipe item's sprite variant so the desert shows the same
                            // one.
                            desertSeq.setCurrentSpriteIndex((int)itemSeq.CurrentSpriteIndex);
                        }
                        recipeItemIndex++;
                    }
                    else if (itemName == "star" || itemName == "planet")
                    {
                        // Passes the number of earlier correct clicks on this item to
                        // SetActiveStarOrPlanet.
                        currentDesert.SetActiveStarOrPlanet(itemInDesert.transform, numberOfStarsOrPlanets);
                        numberOfStarsOrPlanets++;
                        // The item needs CurrentSpriteIndex + 2 correct clicks: sprite index 1
                        // needs 3 (counts 1, 2, 3), after which the counter resets and
                        // recipeItemIndex moves on.
                        if (numberOfStarsOrPlanets >= (itemSeq.CurrentSpriteIndex + 2))
                        {
                            numberOfStarsOrPlanets = 0;
                            recipeItemIndex++;
                        }
                    }
                    else
                    {
                        recipeItemIndex++;
                    }
                }

                // All items placed: clicks stay disabled and the finish effect is spawned; the
                // next step runs in GoodEffectDone when the particle system reports it is done.
                if (recipeItemIndex >= selectedRecipe.recipeItems.Count)
                {
                    Debug.Log("DESERT READY");

                    // The effect appears 2 units above the first child of the desert's second
                    // child, at z = 0.
                    Vector3 effectPos = currentDesert.transform.GetChild(1).GetChild(0).position;
                    Vector3 creationPos = new Vector3(effectPos.x, effectPos.y+2, 0);

                    ParticleSystemCleaner psc = Instantiate(goodEffectPrefab, creationPos, Quaternion.identity);
                    psc.ParticleSystemDone += GoodEffectDone;//delegate for particle system end
                    

                }
                else
                {
                    // Re-enables clicks for the next item, since the correct click disabled them.
                    canClick = true;//special case for this one
                }
            }
            else
            {
                Debug.Log("BAD CLICK");

                sManager.Play(badFXClip);
                alreadyClicked.Add(target);
                // When decreaseLifes returns 0, clicks are disabled and die(0) is called.
                if (lifeHUD.decreaseLifes() == 0)
                {
                    canClick = false;//dissable
                    Debug.Log("END GAME BAD");
                    die(0);
                }
            }

        }
        
    }

    /// <summary>
    /// Because asked counts rounds as they start, with toAsk = 5 asked is 5 when the fifth effect
    /// finishes and die(1) is called; otherwise the round is torn down before putQ starts the next.
    /// </summary>
    private void GoodEffectDone(ParticleSystemEvent target)
    {
            if (asked >= toAsk)
            {
                Debug.Log("END GAME GOOD");
                die(1);
            }
            else
            {
            // Unsubscribes the left shelf items hooked up in FormClicked, so handlers do not stack
            // if the same desert returns.
            foreach(GameObject itemOnleftShelf in currentDesert.leftShelfItems)
            {
                MouseEventSystem mES = itemOnleftShelf.GetComponent<MouseEventSystem>();
                mES.MouseEvent -= ShelfItemClicked;
            }
            foreach (GameObject itemOfDesert in currentDesert.items)//reset item and childs of items (star and planets)
            {
                // Stars and planets keep their shown copies as children, which are hidden along
                // with the item itself.
                if (itemOfDesert.name == "star" || itemOfDesert.name == "planet")
                {
                    foreach (Transform t in itemOfDesert.transform)
                    {
                        if (t.gameObject.activeSelf)
                        {
                            t.gameObject.SetActive(false);
                        }
                    }
                }
                if (itemOfDesert.activeSelf)
                {
                    itemOfDesert.SetActive(false);
                }
            }

            // Restores the positions saved before the slide-in so the next slide starts from the
            // same place.
            currentDesert.leftShelfTransform.localPosition = currentDesertLeftShelfInitialPosition;
            rightShelfTransform.position = rightShelfInitialPosition;

            // Only the chosen recipe survived RecipeControllerClicked; it is destroyed here.
            Destroy(selectedRecipe.gameObject);
            currentDesert = null;
            selectedRecipe = null;
            desert.gameObject.SetActive(false);
            numberOfStarsOrPlanets = 0;
            // Back to 1, since item 0 of the next recipe is matched by the form.
            recipeItemIndex = 1;
            foreach (GameObject g in formsToClick)
            {
                FormController fC = g.GetComponent<FormController>();
                if(fC.highlight.activeSelf)
                {
                    fC.highlight.SetActive(false);
                }
            }
            putQ();
        }
    }

    private void FormClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.Clicked && canClick && !alreadyClicked.Contains(target))
        {
            // The form must match the recipe's first item by object name.
            if (target.name == selectedRecipe.recipeItems[0].name)
            {
                canClick = false;
                Debug.Log("GOOD CLICK");

                sManager.Play(goodFXClip);
                alreadyClicked = new List<GameObject>();
                form.SetActive(false);
                // The desert variant follows the recipe's sprite index, and its DesertController
                // comes from the sprite now shown.
                desert.setCurrentSpriteIndex((int)selectedRecipe.thisSequence.CurrentSpriteIndex);
                desert.gameObject.SetActive(true);
                currentDesert = desert.CurrentSprite.GetComponent<DesertController>();
                // Left shelf items belong to this desert variant, so they are hooked up per round
                // and unhooked in GoodEffectDone.
                foreach(GameObject o in currentDesert.leftShelfItems)
                {
                    MouseEventSystem mES = o.GetOrAddComponent<MouseEventSystem>();
                    mES.MouseEvent += ShelfItemClicked;
                }

                // Start positions are saved before tweening so GoodEffectDone can put the shelves
                // back.
                currentDesertLeftShelfInitialPosition = currentDesert.leftShelfTransform.localPosition;
                rightShelfInitialPosition = rightShelfTransform.position;

                currentDesert.leftShelfTransform.DOLocalMoveY(leftShelfLocalY, shelfMoveSpeed).SetEase(Ease.Linear);
                // Both tweens share one duration, and clicks come back only when the right shelf
                // tween completes.
                rightShelfTransform.DOMoveY(rightShelfY, shelfMoveSpeed).SetEase(Ease.Linear).OnComplete(
                    delegate {
                        canClick = true;
                    }
                    );
            }
            else
            {
                Debug.Log("BAD CLICK");

                sManager.Play(badFXClip);
                alreadyClicked.Add(target);
                if (lifeHUD.decreaseLifes() == 0)
                {
                    canClick = false;//dissable
                    Debug.Log("END GAME BAD");
                    die(0);
                }
            }
        }
    }

    #region RECIPES

    void putQ()
    {
        asked++;
        recipes = new List<GameObject>();
        alreadyClicked = new List<GameObject>();
        // Spawns a recipe at once and then every recipeSpawnTime seconds until
        // RecipeControllerClicked calls CancelInvoke.
        InvokeRepeating("SpawnRecipe", 0, recipeSpawnTime);
    }

    void SpawnRecipe()
    {

        GameObject spawned = Instantiate(recipePrefab, recipeSpawnPosition, Quaternion.identity);
        RecipeController rc = spawned.GetComponent<RecipeController>();
        rc.RecipeControllerClicked += RecipeControllerClicked;
        rc.RecipeIsBeingDestroyed += RecipeIsBeingDestroyed;
        rc.DoClickSound += DoClickSound;
        recipes.Add(spawned);
    }

    void DoClickSound()
    {
        sManager.Play(clickFXClip);
    }

    /// <summary>
    /// Raised by a recipe that slid off without a click; it is dropped from the list and destroyed
    /// here, since RecipeController does not destroy itself.
    /// </summary>
    void RecipeIsBeingDestroyed(GameObject destroyedRecipe)
    {
        if (recipes.Contains(destroyedRecipe))
        {
            recipes.Remove(destroyedRecipe);
        }
        Destroy(destroyedRecipe);
    }

    void RecipeControllerClicked(GameObject clickedRecipe)
    {
        CancelInvoke();
        foreach (GameObject g in recipes)
        {
            // DOKill stops each recipe's tweens, so the chosen one stops sliding and none reaches
            // its off-screen completion callback; all the others are destroyed.
            g.transform.DOKill();
            if (g != clickedRecipe)
            {
                Destroy(g);
            }

        }
        // recipes stays null until the next putQ creates a new list.
        recipes = null;
        selectedRecipe = clickedRecipe.GetComponent<RecipeController>();
        form.SetActive(true);
        // Enables the form click for the chosen recipe.
        canClick = true;
    }
    #endregion

}
