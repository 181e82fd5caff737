/*
 * A board candy that swaps its sprite for an explosion animation when it explodes, shakes in
 * endless loops while selected, and, for types above 4, flies off along a curve while shrinking,
 * then destroys itself. Awake caches the sprite renderer that Explode hides. Selected keeps its
 * two shake tweens in fields so that UnSelected can rewind and kill them.
 */
using UnityEngine;

using DG.Tweening;

public class BrarilinCrushElement : CrushCandyElement
{
    public GameObject explosionObject;
    public Animator explosionAnimation;
    public ExplosionEvent explosionEvent;
    private SpriteRenderer sRenderer;

    private Tweener shakePosition;
    private Tweener shakeRotation;

    private void Awake()
    {
        this.sRenderer = gameObject.GetComponent<SpriteRenderer>();        
    }

    public override void Explode()
    {
        matchable = false;
        isBlocking = true;

        // The sprite renderer is switched off rather than the GameObject, so this object and its
        // scripts stay active while the explosion object plays.
        this.sRenderer.enabled = false;
        explosionObject.SetActive(true);
        explosionAnimation.enabled = true;
    }

    public override void Selected()
    {
        // SetLoops(-1) repeats each shake without end, so both tweens are kept in fields, because
        // only UnSelected stops them.
        this.shakePosition = transform.DOShakePosition(0.5f, new Vector3(0, 0.08f), 1, 200, false, true).SetEase(Ease.Linear).SetLoops(-1);
        this.shakeRotation = transform.DOShakeRotation(0.2f, new Vector3(0, 0, 10), 1, 200).SetEase(Ease.Linear).SetLoops(-1);
    }

    public override void UnSelected()
    {
        if (this.shakePosition != null)
        {
            // Goto(0) rewinds the shake to its start, putting the transform back in its resting
            // pose before the tween is killed.
            this.shakePosition.Goto(0);
            this.shakePosition.Kill(true);
        }

        if (this.shakeRotation != null)
        {
            this.shakeRotation.Goto(0);
            this.shakeRotation.Kill(true);
        }


        // Clearing the fields lets UnSelected run again, or run before any Selected, without
        // touching dead tweens.
        this.shakePosition = null;
        this.shakeRotation = null;   
    }

    public override bool BottomedOut()
    {
        // Only types above 4 leave the board here; every other type returns false and nothing is
        // animated.
        if(type > 4)
        {
            // All eight paths hold the same three points, so every type from 5 to 12 follows one
            // curve; each array can be edited to give its type its own route.
            Vector3[] cat1Path = new Vector3[3] { new Vector3(-0.7458082f, -4.819166f, 0f), new Vector3(-4.991108f, -5.028747f, 0f), new Vector3(-7.89f, -3.87f, 0f) };
            Vector3[] cat2Path = new Vector3[3] { new Vector3(-0.7458082f, -4.819166f, 0f), new Vector3(-4.991108f, -5.028747f, 0f), new Vector3(-7.89f, -3.87f, 0f) };
            Vector3[] cat3Path = new Vector3[3] { new Vector3(-0.7458082f, -4.819166f, 0f), new Vector3(-4.991108f, -5.028747f, 0f), new Vector3(-7.89f, -3.87f, 0f) };
            Vector3[] cat4Path = new Vector3[3] { new Vector3(-0.7458082f, -4.819166f, 0f), new Vector3(-4.991108f, -5.028747f, 0f), new Vector3(-7.89f, -3.87f, 0f) };

            Vector3[] cat5Path = new Vector3[3] { new Vector3(-0.7458082f, -4.819166f, 0f), new Vector3(-4.991108f, -5.028747f, 0f), new Vector3(-7.89f, -3.87f, 0f) };
            Vector3[] cat6Path = new Vector3[3] { new Vector3(-0.7458082f, -4.819166f, 0f), new Vector3(-4.991108f, -5.028747f, 0f), new Vector3(-7.89f, -3.87f, 0f) };
            Vector3[] cat7Path = new Vector3[3] { new Vector3(-0.7458082f, -4.819166f, 0f), new Vector3(-4.991108f, -5.028747f, 0f), new Vector3(-7.89f, -3.87f, 0f) };
            Vector3[] cat8Path = new Vector3[3] { new Vector3(-0.7458082f, -4.819166f, 0f), new Vector3(-4.991108f, -5.028747f, 0f), new Vector3(-7.89f, -3.87f, 0f) };

            Vector3[][] catPaths = new Vector3[][] {cat1Path, cat2Path, cat3Path, cat4Path, cat5Path, cat6Path, cat7Path, cat8Path };

            // Detaching from the parent keeps any later movement of the old parent from dragging
            // the candy off its world-space path.
            this.transform.parent = null;

            // The 0.7 s move toward (0, -3.65) and the 2 s path tween both drive position and
            // overlap during the first 0.7 s.
            this.transform.DOMove(new Vector3(0, -3.65f), 0.7f);

            // type - 5 picks the path, so types 5 to 12 map onto the eight entries; a higher type
            // would fall outside the array.
            this.transform.DOPath(catPaths[type - 5], 2, PathType.CatmullRom, PathMode.TopDown2D, 10).OnComplete(doneMove);
            // Scaling to zero over the same 2 s as the path leaves the candy invisible by the time
            // doneMove destroys it.
            this.transform.DOScale(Vector3.zero, 2).SetEase(Ease.Linear);

            return true;
        }

        return false;
    }

    private void doneMove()
    {
        Destroy(gameObject);
    }
}
