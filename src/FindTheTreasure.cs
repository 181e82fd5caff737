using DG.Tweening;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a required item and asks the player to click the one image drawn with it. The game is won
/// after toAsk rounds, and each wrong image costs one heart.
/// </summary>
public class FindTheTreasure : MainGameScript
{
    public LifeHUD lifeHud;

    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;

    public ParticleSystemCleaner goodEffectPrefab;

    public SimpleSpriteSequence requirement;
    public SimpleSpriteSequence[] images;
    public MultiDimensionalSpriteArray[] imageSequences;

    public int toAsk = 5;
    public bool canClick = false;

    [HideInInspector]
    public SoundManager sManager;

    int asked = 0;
    int currentRequirementIndex;
    Vector3 legendPanelOriginalPosition;

    Randomizer rndRequirement;
    Randomizer rndImage;
    Randomizer rndImageSequence;

    SoundClip goodFXClip;
    SoundClip badFXClip;
    [HideInInspector]
    public SoundClip clickFXClip;

    int goodImageIndex;
    int goodImageSequenceIndex;

    List<SimpleSpriteSequence> alreadyClicked;

    Vector3[] imageInitialPositions;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");

        imageInitialPositions = new Vector3[images.Length];
        for (int i = 0; i < images.Length; i++)
        {
            images[i].gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += ImageClicked;
            //save original positions of the images, so we can restore them at the end game
            imageInitialPositions[i] = images[i].transform.position;
        }

        rndRequirement = new Randomizer(requirement.sprites);
        rndImage = new Randomizer(images);
        // The sprite count of imageSequences[0][0] sets the range used for every good image's
        // sequence.
        rndImageSequence = new Randomizer(imageSequences[0][0].sprites); //images and imageSequences must have same number of sprites inside

        putQ();
    }

    private void ImageClicked(SimpleSpriteSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
            if (canClick)
                if (!alreadyClicked.Contains(target))
                {
                    // The image is right when its sprite index equals the requirement index, which
                    // putQ sets on exactly one image.
                    if (target.CurrentSpriteIndex == currentRequirementIndex)
                    {
                        // Clicks are locked until the particle effect ends and the next round
                        // starts.
                        canClick = false;
                        Debug.Log("GOOD CLICK");
                        sManager.Play(goodFXClip);
                        //hide all images except the clicked one
                        int clickedIndex = System.Array.IndexOf(images, target);
                        for (int i = 0; i < images.Length; i++)
                        {
                            if (i == clickedIndex)
                                images[clickedIndex].transform.DOMove(Vector3.zero, 1).SetEase(Ease.Linear);
                            else
                                images[i].gameObject.SetActive(false);
                        }

                        //wait and play a good effect on top of the good image
                        ParticleSystemCleaner goodEffect = Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity) as ParticleSystemCleaner;
                        goodEffect.ParticleSystemDone += GoodEffectDone;
                    }
                    else
                    {
                        Debug.Log("BAD CLICK");
                        sManager.Play(badFXClip);
                        // A wrong image is remembered, so clicking it again costs no further heart
                        // this round.
                        alreadyClicked.Add(target);
                        if (lifeHud.decreaseLifes() == 0)
                        {
                            canClick = false;
                            Debug.Log("END GAME BAD");
                            die(0);
                        }
                    }
                }
    }

    private void GoodEffectDone(ParticleSystemEvent target)
    {
        // asked is counted up in putQ, so this is true after the toAsk-th correct answer. With
        // toAsk = 5, the fifth correct click wins.
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD");
            die(1);
        }
        else
        {
            //restore game: re-enable original positions and disable visibility if needed of the images
            for (int i = 0; i < images.Length; i++)
            {
                if (!images[i].gameObject.activeSelf)
                    images[i].gameObject.SetActive(true);
                // Positions are restored because the correct image was tweened to the origin.
                images[i].transform.position = imageInitialPositions[i];
            }
            putQ();
        }
    }

    private void putQ()
    {
        asked++;

        // A new list each round, so images wrongly clicked earlier can be clicked again.
        alreadyClicked = new List<SimpleSpriteSequence>();

        //pick up the item that is needed to be shown
        if (!rndRequirement.randomRule.hasNumbersLeft())
            rndRequirement.randomRule.Reset();
        currentRequirementIndex = rndRequirement.getRandom(false);
        requirement.setCurrentSpriteIndex(currentRequirementIndex);
        Debug.Log("currentRequirementIndex: " + currentRequirementIndex);

        //pick up one image where the "good" sprite will show up
        if (!rndImage.randomRule.hasNumbersLeft())
            rndImage.randomRule.Reset();
        goodImageIndex = rndImage.getRandom(false);
        //set the good image sprite index to be equal with requirement image index, so the requirement sprite of the image
        //is visible as "good"
        images[goodImageIndex].setCurrentSpriteIndex(currentRequirementIndex);
        Debug.Log("goodImageIndex: " + goodImageIndex);

        //pick up one image sequence sprite index, so it will be set to random
        if (!rndImageSequence.randomRule.hasNumbersLeft())
            rndImageSequence.randomRule.Reset();
        goodImageSequenceIndex = rndImageSequence.getRandom(false);
        //set image sequence of the good image to the "good" index
        imageSequences[goodImageIndex][currentRequirementIndex].setCurrentSpriteIndex(goodImageSequenceIndex);
        Debug.Log("goodImageSequenceIndex: " + goodImageSequenceIndex);

        //for other images, set them to random sprites and random image sequences
        int r;
        // Each wrong image gets a distinct sprite that is never the required one. This needs
        // requirement.sprites.Length >= images.Length, or the do/while never ends.
        var toAvoid = new List<int>();
        toAvoid.Add(currentRequirementIndex); //avoid requirement sprite for the bad images
        for (int i = 0; i < images.Length; i++)
        {
            if (i == goodImageIndex)
                continue;
            do
            {
                r = Random.Range(0, requirement.sprites.Length);
            }
            while (toAvoid.Contains(r));
            toAvoid.Add(r); //avoid to be re-used for the next bad images
            images[i].setCurrentSpriteIndex(r);

            //set sequence out of banality
            imageSequences[i][r].setCurrentSpriteIndex(Random.Range(0, imageSequences[i][r].sprites.Length));
        }

        canClick = true;
    }
}
