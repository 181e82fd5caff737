/*
 * A recipe spawned by MakeDesert picks a random variant from its sprite sequence and builds
 * recipeItems from that variant's RecipeItems. Every needed item is kept and each optional item is
 * kept with a 50% chance. The recipe slides to x = -13 over moveSpeed seconds. A click raises
 * DoClickSound and RecipeControllerClicked and animates it to the origin at unit scale. Reaching
 * the end unclicked raises RecipeIsBeingDestroyed, and the listener destroys it.
 */
using DG.Tweening;
using SelbeRio.Events;
using SelbeRio.Visual;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RecipeController : MonoBehaviour
{

    public event UnityAction<GameObject> RecipeControllerClicked;
    public event UnityAction<GameObject> RecipeIsBeingDestroyed;
    public event UnityAction DoClickSound;

    [ReadOnly]
    public List<GameObject> recipeItems;

    public float moveSpeed = 6f;
    public Vector3[] itemPositions;

    [ReadOnly]
    public SimpleSpriteSequence thisSequence;
    private Transform thisTransform;

    private void Start()
    {
        // The list is only filled in Start, so readers must run after it.
        recipeItems = new List<GameObject>();

        thisTransform = transform;
        try
        {
            thisSequence = gameObject.GetComponent<SimpleSpriteSequence>();
        }
        catch
        {
            Debug.Log("Recipe spawned has NO SimpleSpriteSequence attached");
            Destroy(gameObject);
            return;
        }

        // Random.Range with ints excludes the upper bound, so any sprite index can be chosen.
        thisSequence.setCurrentSpriteIndex(Random.Range(0, thisSequence.sprites.Length));

        SetupRecipe();

        gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += RecipeClicked;

        // Moves to the absolute x of -13, with moveSpeed as the duration in seconds, and raises
        // RecipeIsBeingDestroyed on arrival.
        thisTransform.DOMoveX(-13, moveSpeed).SetEase(Ease.Linear).OnComplete(DestroyRecipe);

    }

    private void SetupRecipe()
    {
        RecipeItems items = thisSequence.CurrentSprite.GetComponent<RecipeItems>();
        for (int i = 0; i < items.neededItems.Length; i++)
        {
            SimpleSpriteSequence seqItem = null;
            try
            {
                seqItem = items.neededItems[i].GetComponent<SimpleSpriteSequence>();
            }
            catch
            {

            }

            if(seqItem != null)
            {
                // Picks a random variant for the item; the name of the sprite shown is what a
                // shelf item must match in MakeDesert.
                seqItem.setCurrentSpriteIndex(Random.Range(0, seqItem.sprites.Length));
            }

            recipeItems.Add(items.neededItems[i]);

        }

        // Kept optional items are placed at itemPositions after the needed count: with 3 needed
        // items and two optional ones kept, they go to positions 3 and 4.
        int itemPositionsIndex = items.neededItems.Length;

        for (int i = 0; i < items.optionalItems.Length; i++)
        {
            if (Random.value < .5)
            {
                SimpleSpriteSequence seqItem = null;
                try
                {
                    seqItem = items.optionalItems[i].GetComponent<SimpleSpriteSequence>();
                }
                catch
                {

                }

                if (seqItem != null)
                {
                    seqItem.setCurrentSpriteIndex(Random.Range(0, seqItem.sprites.Length));
                }

                recipeItems.Add(items.optionalItems[i]);
                items.optionalItems[i].transform.localPosition = itemPositions[itemPositionsIndex];
                itemPositionsIndex++;
            }
            else
            {
                // Optional items not chosen are destroyed so they are not shown.
                Destroy(items.optionalItems[i]);
            }

        }


    }

    private void RecipeClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.Clicked)
        {
            if (RecipeControllerClicked != null)
            {

                if(DoClickSound != null)
                {
                    DoClickSound();
                }

                // Unsubscribing means a recipe can be chosen only once.
                gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent -= RecipeClicked;

                // The listener runs before these tweens start, so the DOKill in MakeDesert does
                // not cancel them.
                RecipeControllerClicked(gameObject);

                target.transform.DOScale(Vector3.one, .5f).SetEase(Ease.Linear);
                target.transform.DOMove(Vector3.zero, .5f).SetEase(Ease.Linear);
            }
        }

    }

    private void DestroyRecipe()
    {
        if (RecipeIsBeingDestroyed != null)
        {
            RecipeIsBeingDestroyed(gameObject);
        }
    }
}
