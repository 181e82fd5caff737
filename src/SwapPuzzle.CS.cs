/*
 * Runs a picture-swap round game. Each round shows one grid, moves six of its pictures to side
 * spots and fills their slots with pictures borrowed from other grids, and the player swaps
 * pictures by clicking them in pairs. A send passes when every picture of the shown grid is back
 * where putQ recorded it. NextRound then restores everything and calls putQ, or ends with die(1)
 * when the grid rule has no numbers left. A failed send costs a life, ends with die(0) at zero
 * lives, and blocks sending until another swap.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;

using SelbeRio.GameUtil;
using SelbeRio.Events;
using SelbeRio.Sound;
using SelbeRio.Visual;

public class SwapPuzzle : MainGameScript
{
    public LifeHUD lifeHud;

    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;

    public float clickAnimTime = 0.5f;

    public GridRep[] grids;
    public GameObject sendButton;

    /// <summary>
    /// Gates every picture click and every send; putQ and BadClickAnimDone set it, and any send
    /// clears it while its animation plays.
    /// </summary>
    public bool canClick;
    /// <summary>
    /// Cleared by a failed send and set again by any completed swap in PictureClicked, so the same
    /// arrangement cannot be sent twice in a row.
    /// </summary>
    public bool canSendButtonClick = true;
    /// <summary>
    /// Side spots for the six pictures putQ lifts out of the grid, indexed through
    /// rndPicturePosition.
    /// </summary>
    public Transform[] goodPicturePositions;
    public Transform rightDownCorner;

    private Randomizer rndPicturePosition;
    private Randomizer rndGrid;
    /// <summary>
    /// Index into grids of the round's shown grid, drawn in putQ; the send check and the NextRound
    /// loops walk only this grid.
    /// </summary>
    private int goodGridIndex;
    /// <summary>
    /// Pictures putQ has lifted to the side; its do-while skips any already listed, and NextRound
    /// does not clear it.
    /// </summary>
    private List<SimpleSpriteSequence> goodPicturesRemoved = new List<SimpleSpriteSequence>();
    /// <summary>
    /// Pictures borrowed from other grids to fill the lifted slots this round; NextRound sends each
    /// one back and empties the list.
    /// </summary>
    private List<SimpleSpriteSequence> badPictures = new List<SimpleSpriteSequence>();

    /// <summary>
    /// At most one of these two is set at a time, because PictureClicked swaps as soon as a picture
    /// of the other kind is clicked; a selected picture is drawn at half alpha.
    /// </summary>
    private SimpleSpriteSequence sidePictureSelected;
    private SimpleSpriteSequence normalPictureSelected;

    //SOUND
    SoundManager sManager;

    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip clickFXClip;
    //END_SOUND

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        //SOUND
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        //END_SOUND

        sendButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += SendButtonClicked;

        // Both randomizers must exist before putQ, which draws from both of them.
        rndGrid = new Randomizer(grids);
        rndPicturePosition = new Randomizer(goodPicturePositions);

        putQ();
    }
    #region Send
    private void SendButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_CLICK && canClick && canSendButtonClick)
        {
            // Closing canClick first stops picture clicks and repeat sends while the result
            // animates.
            canClick = false;
            
            bool goodGrid = true;
            
            // The outer condition and the inner break end the scan at the first picture away from
            // its recorded position, so one misplaced picture fails the send.
            for (int i = 0; i < grids[goodGridIndex].Length && goodGrid; i++)
            {
                for (int j = 0; j < grids[goodGridIndex][i].elements.Length; j++)
                {
                    if (grids[goodGridIndex][i][j].transform.position != grids[goodGridIndex][i][j].GetComponent<PictureController>().originalPosition)
                    {
                        goodGrid = false;
                        break;
                    }
                }
            }

            if (goodGrid)
            {
                Debug.Log("GRID IS GOOD");

                //SOUND
                sManager.Play(goodFXClip);
                //END_SOUND

                for (int i = 0; i < grids[goodGridIndex].Length; i++)
                {
                    for (int j = 0; j < grids[goodGridIndex][i].elements.Length; j++)
                    {
                        // Each grid picture slides to rightDownCorner and shrinks to nothing over
                        // clickAnimTime; the borrowed pictures, now at side spots, go the same
                        // way.
                        grids[goodGridIndex][i][j].transform.DOMove(rightDownCorner.position, clickAnimTime).SetEase(Ease.Linear);
                        grids[goodGridIndex][i][j].transform.DOScale(Vector3.zero, clickAnimTime).SetEase(Ease.Linear);
                    }
                }

                foreach (SimpleSpriteSequence s in badPictures)
                {
                    s.transform.DOMove(rightDownCorner.position, clickAnimTime).SetEase(Ease.Linear);
                    s.transform.DOScale(Vector3.zero, clickAnimTime).SetEase(Ease.Linear);
                }

                // With the default clickAnimTime of 0.5 s, NextRound runs at 1.01 s, just after
                // the move and scale tweens finish.
                Invoke("NextRound", clickAnimTime + 0.51f);
            }
            else
            {
                // Sending stays blocked until PictureClicked completes a swap.
                canSendButtonClick = false;
                Debug.Log("GRID IS BAD");

                //SOUND
                sManager.Play(badFXClip);
                //END_SOUND

                if (lifeHud.decreaseLifes() == 0)
                {
                    // The life is taken before this check; when decreaseLifes returns 0 the game
                    // ends with die(0), canClick stays false and no shake plays.
                    canClick = false;
                    Debug.Log("END GAME BAD");
                    die(0);
                    return;
                }

                for (int i = 0; i < grids[goodGridIndex].Length; i++)
                {
                    for (int j = 0; j < grids[goodGridIndex][i].elements.Length; j++)
                    {
                        SimpleSpriteSequence current = grids[goodGridIndex][i][j].GetComponent<SimpleSpriteSequence>();

                        current.transform.DOShakePosition(clickAnimTime, 1).SetEase(Ease.Linear);
                        current.transform.DOShakeRotation(clickAnimTime, 90, fadeOut:true).SetEase(Ease.Linear);
                        current.transform.DOShakeScale(clickAnimTime, fadeOut:true).SetEase(Ease.Linear);
                    }
                }

                foreach (SimpleSpriteSequence s in badPictures)
                {
                    s.transform.DOShakePosition(clickAnimTime, 1).SetEase(Ease.Linear);
                    s.transform.DOShakeRotation(clickAnimTime, 90, fadeOut: true).SetEase(Ease.Linear);
                    s.transform.DOShakeScale(clickAnimTime, fadeOut: true).SetEase(Ease.Linear);
                }

                // canClick returns once the shakes end, after clickAnimTime; canSendButtonClick
                // stays false, so only picture clicks work until a swap.
                Invoke("BadClickAnimDone", clickAnimTime);
            }
        }
    }

    private void NextRound()
    {
        // Checked before any restore, so the last grid's pictures stay where they are when die(1)
        // ends the game.
        if (!rndGrid.randomRule.hasNumbersLeft())
        {
            Debug.Log("END GAME GOOD");
            die(1);
            return;
        }

        grids[goodGridIndex].gameObject.SetActive(false);

        for (int i = 0; i < grids[goodGridIndex].Length; i++)
        {
            for (int j = 0; j < grids[goodGridIndex][i].elements.Length; j++)
            {
                // The handler is removed here because putQ adds it with += each time it picks a
                // grid, and it would stack if this grid were drawn again.
                grids[goodGridIndex][i][j].GetOrAddComponent<SequenceMouseEvent>().MouseEvent -= PictureClicked;

                PictureController current = grids[goodGridIndex][i][j].GetComponent<PictureController>();

                // Position, scale and both flags are reset, undoing the send tween and the swaps,
                // so the grid starts clean if it is drawn again.
                grids[goodGridIndex][i][j].transform.position = current.originalPosition;
                current.isSidePicture = false;
                current.isBadPicture = false;

                grids[goodGridIndex][i][j].transform.localScale = Vector3.one;
            }
        }

        foreach (SimpleSpriteSequence s in badPictures)
        {
            s.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent -= PictureClicked;

            PictureController pc = s.GetComponent<PictureController>();

            // Each borrowed picture returns to the world position and parent saved in putQ, and
            // the saved parent is then dropped.
            s.transform.position = pc.originalPosition;
            s.transform.parent = pc.originalParent;
            pc.isSidePicture = false;
            pc.isBadPicture = false;

            s.transform.localScale = Vector3.one;
            pc.originalParent = null;
        }
        // Emptying the list keeps old pictures out of the next round's Contains check and send
        // loops.
        badPictures.Clear();
        // A picture still selected at the submit belongs to the old round: it is shown unselected
        // again and the next round starts with none.
        SimpleSpriteSequence selected = sidePictureSelected != null ? sidePictureSelected : normalPictureSelected;
        if (selected != null)
        {
            SpriteRenderer sr = selected.CurrentSprite.GetComponent<SpriteRenderer>();
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1.0f);
        }
        sidePictureSelected = null;
        normalPictureSelected = null;

        // The side-position rule is reset before putQ draws six spots for the new round.
        rndPicturePosition.randomRule.Reset();
        putQ();
    }
    #endregion

    private void BadClickAnimDone()
    {
        canClick = true;
    }

    private void putQ()
    {
        // Draws the round's grid and shows it; NextRound hides it again at the end of the round.
        goodGridIndex = rndGrid.getRandom();
        grids[goodGridIndex].gameObject.SetActive(true);

        for (int i = 0; i < grids[goodGridIndex].Length; i++)
        {
            for (int j = 0; j < grids[goodGridIndex][i].elements.Length; j++)
            {
                // Every picture gets the click handler and records its current spot before any
                // picture moves, so the send check compares against the unshuffled layout.
                grids[goodGridIndex][i][j].GetOrAddComponent<SequenceMouseEvent>().MouseEvent += PictureClicked;
                PictureController controller = grids[goodGridIndex][i][j].GetOrAddComponent<PictureController>();
                controller.originalPosition = grids[goodGridIndex][i][j].transform.position;
            }
        }

        SimpleSpriteSequence goodSequence = null;
        SimpleSpriteSequence badSequence = null;


        // Each of the six iterations lifts one good picture and fills its slot with one borrowed
        // picture. The do-while loops need at least two grids and at least six pictures in the
        // shown grid, or they never end. Columns are drawn from row 0's width, so rows are taken
        // as equally wide.
        for (int i = 0; i < 6; i++)
        {
            int goodLine;
            int goodColumn;
            int badLine;
            int badColumn;
            int badGridIndex;

            do
            {
                goodLine = Random.Range(0, grids[goodGridIndex].Length);
                goodColumn = Random.Range(0, grids[goodGridIndex][0].elements.Length);

                goodSequence = grids[goodGridIndex][goodLine][goodColumn].GetComponent<SimpleSpriteSequence>();
            } while (goodPicturesRemoved.Contains(goodSequence));

            goodPicturesRemoved.Add(goodSequence);

            do
            {
                do
                {
                    // Redraws until the grid index differs from the shown grid.
                    badGridIndex = Random.Range(0, grids.Length);
                } while (badGridIndex == goodGridIndex);

                badLine = Random.Range(0, grids[badGridIndex].Length);
                badColumn = Random.Range(0, grids[badGridIndex][0].elements.Length);

                badSequence = grids[badGridIndex][badLine][badColumn].GetComponent<SimpleSpriteSequence>();
            } while (badPictures.Contains(badSequence));

            badPictures.Add(badSequence);

            PictureController pc = badSequence.GetComponent<PictureController>();

            // The borrowed picture's home parent and position are saved before it moves, so
            // NextRound can restore them.
            pc.isBadPicture = true;

            pc.originalParent = badSequence.transform.parent;
            pc.originalPosition = badSequence.transform.position;

            // Detached from its own grid, which putQ does not activate, so it can show in the
            // shown grid's slot.
            badSequence.transform.parent = null;

            // The borrowed picture takes the lifted picture's slot, and the lifted picture then
            // moves to a drawn side spot and is marked as a side picture.
            badSequence.transform.position = goodSequence.transform.position;
            badSequence.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += PictureClicked;

            goodSequence.transform.position = goodPicturePositions[rndPicturePosition.getRandom()].position;
            PictureController pcSide = goodSequence.GetComponent<PictureController>();
            pcSide.isSidePicture = true;
        }


        goodSequence = null;
        badSequence = null;

        // Clicks open only after all six pairs are placed.
        canClick = true;
    }

    private void PictureClicked(SimpleSpriteSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_CLICK && canClick)
        {
            //SOUND
            sManager.Play(clickFXClip);
            //END_SOUND

            if (target.gameObject.GetComponent<PictureController>().isSidePicture)
            {
                // A side picture clicked while a grid picture is selected trades places with it.
                // For example, with grid picture A selected, clicking side picture B puts B in A's
                // slot and A at B's spot; the side flag follows, A returns to full alpha and
                // sending opens.
                if (normalPictureSelected != null)
                {
                    Vector3 aux = target.transform.position;
                    target.transform.position = normalPictureSelected.transform.position;
                    target.GetComponent<PictureController>().isSidePicture = false;
                    normalPictureSelected.transform.position = aux;
                    normalPictureSelected.GetComponent<PictureController>().isSidePicture = true;

                    SpriteRenderer sr = normalPictureSelected.CurrentSprite.GetComponent<SpriteRenderer>();
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1.0f);
                    normalPictureSelected = null;

                    canSendButtonClick = true;
                }
                else if (sidePictureSelected == null)
                {
                    // With nothing selected, the side picture becomes the selection and is drawn
                    // at half alpha.
                    sidePictureSelected = target;

                    SpriteRenderer sr = sidePictureSelected.CurrentSprite.GetComponent<SpriteRenderer>();
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.5f);
                }
                else if (sidePictureSelected == target)
                {
                    // Clicking the selected picture again deselects it and restores full alpha.
                    SpriteRenderer sr = sidePictureSelected.CurrentSprite.GetComponent<SpriteRenderer>();
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1.0f);
                    sidePictureSelected = null;
                }
                else
                {
                    // Clicking another side picture moves the selection to it; two side pictures
                    // never swap with each other.
                    SpriteRenderer sr1 = sidePictureSelected.CurrentSprite.GetComponent<SpriteRenderer>();
                    sr1.color = new Color(sr1.color.r, sr1.color.g, sr1.color.b, 1.0f);


                    sidePictureSelected = target;

                    SpriteRenderer sr2 = target.CurrentSprite.GetComponent<SpriteRenderer>();
                    sr2.color = new Color(sr2.color.r, sr2.color.g, sr2.color.b, 0.5f);

                }
            }
            else
            {
                // Mirrors the side case: a grid picture clicked while a side picture is selected
                // swaps with it and takes over its side flag.
                if (sidePictureSelected != null)
                {
                    Vector3 aux = target.transform.position;
                    target.transform.position = sidePictureSelected.transform.position;
                    target.GetComponent<PictureController>().isSidePicture = true;
                    sidePictureSelected.transform.position = aux;
                    sidePictureSelected.GetComponent<PictureController>().isSidePicture = false;

                    SpriteRenderer sr = sidePictureSelected.CurrentSprite.GetComponent<SpriteRenderer>();
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1.0f);
                    sidePictureSelected = null;

                    canSendButtonClick = true;
                }
                else if (normalPictureSelected == null)
                {
                    // With nothing selected, the grid picture becomes the selection and is drawn
                    // at half alpha.
                    normalPictureSelected = target;

                    SpriteRenderer sr = normalPictureSelected.CurrentSprite.GetComponent<SpriteRenderer>();
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.5f);
                }
                else if (normalPictureSelected == target)
                {
                    SpriteRenderer sr = normalPictureSelected.CurrentSprite.GetComponent<SpriteRenderer>();
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1.0f);
                    normalPictureSelected = null;
                }
                else
                {
                    // Two grid pictures swap places; neither side flag changes because both stay
                    // in the grid, and sending opens.
                    Vector3 aux = target.transform.position;
                    target.transform.position = normalPictureSelected.transform.position;
                    normalPictureSelected.transform.position = aux;

                    SpriteRenderer sr = normalPictureSelected.CurrentSprite.GetComponent<SpriteRenderer>();
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1.0f);
                    normalPictureSelected = null;

                    canSendButtonClick = true;
                }
            }
        }
    }
}
