/*
 * Runs a word puzzle on a letter grid: the player toggles cell backgrounds between indices 0 and
 * 1, and when the lit, readable cells spell a word that a book image names, with no other lit
 * cell, the book images pulse and clicking the matching one accepts the word. GetAllGridWords
 * rebuilds every run along columns and rows on each check, and both click handlers compare those
 * runs with the book image words. Accepted words dim their image and lock their cells. Four
 * accepted words lead to die(1) after a particle effect, and losing all lives leads to die(0).
 */
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class RebusLitere : MainGameScript
{
    public LifeHUD lifeHud;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;
    public ParticleSystemCleaner goodEffectPrefab;


    public GridRep[] grids;    // contine grid-urile posibile, fiecare grid contine un set de coloane, fiecare coloana contine grafica pentru o litera
    public SimpleSpriteSequence[] bookImages;  // contine un second sprite pentru fiecare grid, care este afisat in dreptul lui;
    public MultiDimensionalSpriteArray[] bookImageParts;

    public Color letterBackgroundColor;
    public Color letterColor;

    /// <summary>
    /// Set by putQ and cleared when the game ends either way, so no grid or book image input is
    /// taken during the win effect.
    /// </summary>
    public bool canClick;

    /// <summary>
    /// Minimum run length that GetAllGridWords counts as a word; it also limits where a run may
    /// start.
    /// </summary>
    public int smallestWordLettersCount = 5;

    /// <summary>
    /// Alpha given to a solved book image and its light sprite; AnimateBookImages and
    /// ResetBookImages skip images whose alpha is not 1, so a solved image stops pulsing.
    /// </summary>
    public float usedAlphaValue = 0.58f;

    public float bookImagesScaleTime = 0.3f;
    public float bookImagesScaleValue = 0.8f;

    /// <summary>
    /// Index into grids of the grid chosen by putQ; every grid lookup goes through it.
    /// </summary>
    private int currentGridIndex;

    private Randomizer rndGrid;
    private Randomizer rndImage;

    /// <summary>
    /// Count of accepted words; the fourth one ends the round.
    /// </summary>
    private int wordsFound = 0;


    /// <summary>
    /// True while the grid state matches a book image word; it stops the search in GridCellClicked
    /// and is the loop condition of AnimateBookImages.
    /// </summary>
    private bool isWordFormed = false;
    /// <summary>
    /// Book images already rejected for the current grid state; cleared on every grid cell click,
    /// so a wrong image can be tried again, for another life, only after the grid changes.
    /// </summary>
    private List<SimpleSpriteSequence> alreadyClicked;

    /// <summary>
    /// Set by AnimateBookImages when a word is formed and cleared only when a word is accepted.
    /// </summary>
    private bool canBookImageClick = false;


    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip clickFXClip;

    // Use this for initialization
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        foreach (SimpleSpriteSequence img in bookImages)
        {
            // Book images are hooked once here; grid cells are hooked per grid in putQ.
            img.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += BookImageClicked;
        }
        rndGrid = new Randomizer(grids);
        // Image indices are drawn over the first book image's sprites, so every book image needs
        // at least that many sprites.
        rndImage = new Randomizer(bookImages[0].sprites);
        putQ();
    }



    /// <summary>
    /// Handles a click on a book image: reads the word that image names, then looks for a current
    /// grid run with exactly that text. A match with no stray lit cell is accepted; a match with
    /// stray cells, or no match at all, costs a life and blocks that image until the grid changes.
    /// </summary>
    private void BookImageClicked(SimpleSpriteSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick && canBookImageClick && !alreadyClicked.Contains(target))
        {
            int imageIndex = System.Array.IndexOf(bookImages, target);
            int spriteIndex = (int)target.CurrentSpriteIndex;
            // The word is the sprite name before the first underscore, e.g. "WORD_2" gives "WORD";
            // bookImageParts is indexed by image and then by its current sprite, and putQ set that
            // part to the current grid's sprite.
            string word = bookImageParts[imageIndex][spriteIndex].CurrentSprite.name.Split('_')[0];
            // Rebuilt on each click, so it reflects every toggle made since the word was formed.
            Dictionary<string, List<Point>> clickedWords = GetAllGridWords();

            foreach (KeyValuePair<string, List<Point>> wordPoints in clickedWords)
            {
                if (wordPoints.Key == word)
                {
                    bool goodClick = true;
                    // Any cell outside the word that is lit, readable and not flagged
                    // dontChangeReadProperty makes the answer wrong; the inner break leaves one
                    // column and goodClick stops the outer loop.
                    for (int i = 0; i < grids[currentGridIndex].Length && goodClick ; i++)
                    {
                        for (int j = 0; j < grids[currentGridIndex][i].elements.Length; j++)
                        {
                            if (!wordPoints.Value.Contains(new Point(i, j)))
                            {
                                GameObject go = grids[currentGridIndex][i][j];
                                LetterController lc = go.GetComponent<LetterController>();
                                SimpleSpriteSequence sss = go.GetComponent<SimpleSpriteSequence>();
                                if (sss.CurrentSpriteIndex == 1 && lc.canBeRead && !lc.dontChangeReadProperty)
                                {                                    
                                    goodClick = false;
                                    break;
                                }
                            }
                        }
                    }
                    if (!goodClick)
                    {
                        Debug.Log("BAD CLICK");
                        sManager.Play(badFXClip);
                        // Remembered so this image cannot cost another life for the same grid
                        // state.
                        alreadyClicked.Add(target);
                        if (lifeHud.decreaseLifes() == 0)
                        {
                            canClick = false;
                            Debug.Log("END GAME BAD");
                            die(0);
                        }
                        return;
                    }

                    // Stops the pulse and restores full scale before the image is dimmed below, so
                    // it is not left shrunk.
                    ResetBookImages();
                    Debug.Log("GOOD CLICK");
                    sManager.Play(goodFXClip);
                    // Further book clicks wait until GridCellClicked forms the next word.
                    canBookImageClick = false;

                    wordsFound++;

                    // Unhooking makes the solved image unclickable for the rest of the game.
                    target.gameObject.GetComponent<SequenceMouseEvent>().MouseEvent -= BookImageClicked;

                    SpriteRenderer currentSprite = target.CurrentSprite.GetComponent<SpriteRenderer>();
                    currentSprite.color = new Color(currentSprite.color.r, currentSprite.color.g, currentSprite.color.b, usedAlphaValue);
                    // The first child of the image's parent is dimmed to the same alpha as the
                    // image.
                    SpriteRenderer currentLightSprite = target.transform.parent.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
                    currentLightSprite.color = new Color(currentLightSprite.color.r, currentLightSprite.color.g, currentLightSprite.color.b, usedAlphaValue);

                    // Locks each cell of the accepted run: canBeRead false keeps it out of later
                    // runs and out of the stray cell check, while cells flagged
                    // dontChangeReadProperty stay readable and can still join a crossing word.
                    for (int i = 0; i < word.Length; i++)
                    {
                        GameObject go = grids[currentGridIndex][wordPoints.Value[i].x][wordPoints.Value[i].y];
                        LetterController lc = go.GetComponent<LetterController>();
                        if (!lc.dontChangeReadProperty)
                            lc.canBeRead = false;
                        SimpleSpriteSequence sss = go.GetComponent<SimpleSpriteSequence>();
                        SpriteRenderer bg = sss.CurrentSprite.GetComponent<SpriteRenderer>();
                        bg.color = letterBackgroundColor;
                        SimpleSpriteSequence lightsss = sss.CurrentSprite.transform.GetChild(0).gameObject.GetComponent<SimpleSpriteSequence>();
                        SpriteRenderer light = lightsss.CurrentSprite.GetComponent<SpriteRenderer>();
                        light.color = letterColor;                        
                    }

                    // Four accepted words win; input stops at once and die(1) waits for the
                    // effect's done event in GoodEffectDone.
                    if (wordsFound >= 4)
                    {
                        canClick = false;
                        Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
                    }
                    return;
                }
            }
            // Reached when no grid run spells the image's word at all, with the same penalty as a
            // stray cell.
            Debug.Log("BAD CLICK");
            sManager.Play(badFXClip);
            alreadyClicked.Add(target);
            if (lifeHud.decreaseLifes() == 0)
            {
                canClick = false;
                Debug.Log("END GAME BAD");
                die(0);
            }
        }
    }

    private void GoodEffectDone(ParticleSystemEvent target)
    {
        Debug.Log("END GAME GOOD");
        die(1);
    }

    /// <summary>
    /// Collects every run of lit, readable cells along columns and then along rows, keyed by the
    /// letters it spells. In each line only the first lit readable cell among starts 0 to length
    /// minus smallestWordLettersCount is tried; the run continues until a cell is unlit or
    /// unreadable and is kept only with at least smallestWordLettersCount cells. Example with 8
    /// cells and a minimum of 5: starts 0 to 3 are scanned, so lit cells 2 to 6 give a 5-letter
    /// run, but lit cells 5 to 7 alone give none.
    /// </summary>
    private Dictionary<string, List<Point>> GetAllGridWords()
    {
        Dictionary<string, List<Point>> result = new Dictionary<string, List<Point>>();
        // cauta literele valide (backgroundul de sub ele)
        for (int i = 0; i < grids[currentGridIndex].Length; i++)
        {
            int collumnStart = -1;
            for (int j = 0; j <= grids[currentGridIndex][i].elements.Length - smallestWordLettersCount; j++)
            {
                GameObject go = grids[currentGridIndex][i][j];
                SimpleSpriteSequence sss = go.GetComponent<SimpleSpriteSequence>();
                if (sss.CurrentSpriteIndex == 1 && go.GetComponent<LetterController>().canBeRead)
                {
                    collumnStart = j;
                    break;
                }
            }

            if (collumnStart >= 0)
            {
                List<Point> validLetters = new List<Point>();
                string word = string.Empty;
                for (int j = collumnStart; j < grids[currentGridIndex][i].elements.Length; j++)
                {
                    GameObject go = grids[currentGridIndex][i][j];
                    SimpleSpriteSequence sss = go.GetComponent<SimpleSpriteSequence>();

                    if (!go.GetComponent<LetterController>().canBeRead || sss.CurrentSpriteIndex == 0)
                    {
                        // STOP WE FOUND BLACK OR A RED BGROUND
                        break;
                    }
                    else
                    {
                        validLetters.Add(new Point(i, j));

                        string letterName = sss.CurrentSprite.transform.GetChild(0).gameObject.GetComponent<SimpleSpriteSequence>().CurrentSprite.name;
                        // Letter sprites named TA and AA count as T and A, so their runs compare
                        // equal to the book image text.
                        if (letterName == "TA")
                            letterName = "T";
                        if (letterName == "AA")
                            letterName = "A";
                        word += letterName;
                    }
                }
                if (validLetters.Count >= smallestWordLettersCount)
                {
                    // Value holds the cells as Point(column, row) in reading order, which
                    // BookImageClicked uses for the stray check and to lock the word.
                    result.Add(word, validLetters);
                }
            }
        }

        // The row count comes from column 0, so every column must be at least that long.
        for (int i = 0; i < grids[currentGridIndex][0].elements.Length; i++)
        {
            int collumnStart = -1;
            for (int j = 0; j <= grids[currentGridIndex].Length - smallestWordLettersCount; j++)
            {
                GameObject go = grids[currentGridIndex][j][i];
                SimpleSpriteSequence sss = go.GetComponent<SimpleSpriteSequence>();
                if (sss.CurrentSpriteIndex == 1 && go.GetComponent<LetterController>().canBeRead)
                {
                    collumnStart = j;
                    break;
                }
            }

            if (collumnStart >= 0)
            {
                List<Point> validLetters = new List<Point>();
                string word = string.Empty;
                for (int j = collumnStart; j < grids[currentGridIndex].Length; j++)
                {
                    GameObject go = grids[currentGridIndex][j][i];
                    SimpleSpriteSequence sss = go.GetComponent<SimpleSpriteSequence>();

                    if (!go.GetComponent<LetterController>().canBeRead || sss.CurrentSpriteIndex == 0)
                    {
                        // STOP WE FOUND BLACK OR A RED BGROUND
                        break;
                    }
                    else
                    {
                        // Points keep (column, row) order although the loop variables are swapped
                        // here, so both passes give comparable coordinates.
                        validLetters.Add(new Point(j, i));

                        string letterName = sss.CurrentSprite.transform.GetChild(0).gameObject.GetComponent<SimpleSpriteSequence>().CurrentSprite.name;
                        if (letterName == "TA")
                            letterName = "T";
                        if (letterName == "AA")
                            letterName = "A";
                        word += letterName;
                    }
                }
                if (validLetters.Count >= smallestWordLettersCount)
                {
                    result.Add(word, validLetters);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Prepares the round: picks a grid, shows it, hooks each cell and copies the index of each
    /// cell's first letter sequence onto its second one, then gives every book image a random
    /// sprite.
    /// </summary>
    private void putQ()
    {

        alreadyClicked = new List<SimpleSpriteSequence>();
        currentGridIndex = rndGrid.getRandom(false);
        grids[currentGridIndex].gameObject.SetActive(true); // activate the grid
        for (int i = 0; i < grids[currentGridIndex].Length; i++)
        {
            for (int j = 0; j < grids[currentGridIndex][i].elements.Length; j++)
            {
                // Cell clicks are hooked here per grid, unlike book images, which are hooked once
                // in Start.
                grids[currentGridIndex][i][j].GetOrAddComponent<SequenceMouseEvent>().MouseEvent += GridCellClicked;

                SimpleSpriteSequence lttr = grids[currentGridIndex][i][j].transform.GetChild(0).GetChild(0).gameObject.GetComponent<SimpleSpriteSequence>();
                SimpleSpriteSequence lght = grids[currentGridIndex][i][j].transform.GetChild(1).GetChild(0).gameObject.GetComponent<SimpleSpriteSequence>();
                lght.setCurrentSpriteIndex((int)lttr.CurrentSpriteIndex);
            }
        }


        // Each image gets a random sprite index, and the matching bookImageParts entry is switched
        // to the current grid's sprite, so the word read in the click handlers depends on both.
        for (int i = 0; i < bookImages.Length; i++)
        {
            int index = rndImage.getRandom(false);
            bookImages[i].setCurrentSpriteIndex(index);
            bookImageParts[i][index].setCurrentSpriteIndex(currentGridIndex);
        }

        canClick = true;
    }

    /// <summary>
    /// Handles a grid cell click: a cell still colored by an accepted word only turns white;
    /// otherwise its background index flips between 0 and 1 and the grid is checked for a run
    /// matching any book image.
    /// </summary>
    private void GridCellClicked(SimpleSpriteSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick)
        {
            sManager.Play(clickFXClip);
            // Any grid change clears the list of rejected images.
            alreadyClicked = new List<SimpleSpriteSequence>();
            SpriteRenderer sr = target.CurrentSprite.GetComponent<SpriteRenderer>();
            // The color reset leaves the index and canBeRead unchanged, so a locked cell stays out
            // of runs.
            if (sr.color != Color.white)
            {
                sr.color = Color.white;
                SpriteRenderer lsr = target.CurrentSprite.transform.GetChild(0).gameObject.GetComponent<SimpleSpriteSequence>().CurrentSprite.GetComponent<SpriteRenderer>();
                lsr.color = Color.white;
                return;
            }

            uint newIndex;
            if (target.CurrentSpriteIndex == 0)
                newIndex = 1;
            else
                newIndex = 0;

            target.setCurrentSpriteIndex((int)newIndex);

            // RESET OLD ANIMATION
            ResetBookImages();

            // Cleared before the check; it stops the image loop below once a word is found and
            // keeps the new pulse running while true.
            isWordFormed = false;

            Dictionary<string, List<Point>> clickedLetters = GetAllGridWords();
            for (int imgIndex = 0; imgIndex < bookImages.Length && !isWordFormed; imgIndex++)
            {                
                int spriteIndex = (int)bookImages[imgIndex].CurrentSpriteIndex;
                string word = bookImageParts[imgIndex][spriteIndex].CurrentSprite.name.Split('_')[0];

                foreach (KeyValuePair<string, List<Point>> letterPoints in clickedLetters)
                {
                    if (letterPoints.Key == word)
                    {
                        bool goodClick = true;
                        for (int i = 0; i < grids[currentGridIndex].Length && goodClick; i++)
                        {
                            for (int j = 0; j < grids[currentGridIndex][i].elements.Length; j++)
                            {
                                if (!letterPoints.Value.Contains(new Point(i, j)))
                                {
                                    GameObject go = grids[currentGridIndex][i][j];
                                    LetterController lc = go.GetComponent<LetterController>();
                                    SimpleSpriteSequence sss = go.GetComponent<SimpleSpriteSequence>();
                                    // Same stray cell rule as in BookImageClicked, so images only
                                    // pulse when clicking the matching one would be accepted.
                                    if (sss.CurrentSpriteIndex == 1 && lc.canBeRead && !lc.dontChangeReadProperty)
                                    {
                                        goodClick = false;
                                        break;
                                    }
                                }
                            }
                        }
                        if (goodClick)
                        {
                            isWordFormed = true;
                            StartCoroutine(AnimateBookImages());
                            // Only this image's word search ends; the outer loop also stops
                            // because isWordFormed is now true, so one pulse covers all images.
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stops every coroutine on this object, including AnimateBookImages, kills tweens on each
    /// image's parent and restores full scale only for images still at alpha 1; solved images keep
    /// their scale.
    /// </summary>
    private void ResetBookImages()
    {
        StopAllCoroutines();
        foreach (SimpleSpriteSequence bookImage in bookImages)
        {
            bookImage.transform.parent.DOKill();
            SpriteRenderer bookImageSprite = bookImage.CurrentSprite.GetComponent<SpriteRenderer>();
            if (bookImageSprite.color.a == 1)
            {
                bookImage.transform.parent.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Pulses each unsolved image's parent between bookImagesScaleValue and full size. Example with
    /// 0.8 and 0.3 s: scale to 0.8, wait 0.3 s, scale to 1, wait, and so on until isWordFormed is
    /// false or the coroutine is stopped.
    /// </summary>
    private IEnumerator AnimateBookImages()
    {
        // Book image clicks open as soon as a word is formed.
        canBookImageClick = true;
        float scaleValue = bookImagesScaleValue;
        while (isWordFormed)
        {
            foreach (SimpleSpriteSequence bookImage in bookImages)
            {
                SpriteRenderer bookImageSprite = bookImage.CurrentSprite.GetComponent<SpriteRenderer>();
                if (bookImageSprite.color.a == 1)
                {
                    bookImage.transform.parent.DOScale(new Vector3(scaleValue, scaleValue, scaleValue), bookImagesScaleTime).SetEase(Ease.Linear);
                }
            }
            // Exact float comparison holds because scaleValue only ever holds one of the two
            // values.
            scaleValue = scaleValue == bookImagesScaleValue ? 1f : bookImagesScaleValue;
            yield return new WaitForSeconds(bookImagesScaleTime);
        }
    }
}
