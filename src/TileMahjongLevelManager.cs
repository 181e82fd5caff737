/*
 * Plays the TileMahjong level prefabs in order. It creates each one from the levels array, listens
 * to its completion and sound events, and removes the previous level. Wrong-match sounds also cost
 * a life. Running out of lives calls die(0), and running out of levels calls die(1).
 */
using UnityEngine;
using SelbeRio.GameUtil;
using SelbeRio.Sound;

public class TileMahjongLevelManager : MainGameScript
{
    public TileMahjong[] levels;
    [ReadOnly]
    public TileMahjong currentLevel;
    public int currentLevelIndex = 0;

    public float levelDelay = 1;
    [ReadOnly]
    public bool canClick = true;

    // Sound
    private SoundManager sManager;

    public LifeHUD lifeHUD;

    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;

    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip clickFXClip;

    // Start is called before the first frame update
    void Start()
    {
        // Sound stuffs
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");

        addNextLevel();
    }

    void addNextLevel()
    {
        if (currentLevelIndex >= levels.Length)
        {
            Debug.Log("End game good!");

            die(1);
            return;
        }

        if (currentLevel != null)
            Destroy(currentLevel.gameObject);

        // Activating the copy lets its Start run, which sets up the tiles and opens input.
        currentLevel = Instantiate<TileMahjong>(levels[currentLevelIndex]);
        currentLevel.gameObject.SetActive(true);

        currentLevel.TileMahjongLevelDone += levelDone;
        currentLevel.DoSound += DoSound;
        canClick = true;
    }

    void levelDone()
    {
        canClick = false;

        currentLevelIndex++;

        // Invoke by name needs the string to match the method; the finished level stays on screen
        // for levelDelay seconds before addNextLevel destroys it.
        Invoke("addNextLevel", levelDelay);
    }

    // soundType: 0 = wrong, 1 = good, otherwise click
    void DoSound(int soundType)
    {
        if(soundType == 1)
        {
            sManager.Play(goodFXClip);
        } 
        else if (soundType == 0)
        {
            sManager.Play(badFXClip);

            // Each wrong match costs a life; decreaseLifes returning 0 ends the game.
            int ret = lifeHUD.decreaseLifes();
            if (ret == 0)
            {
                canClick = false;
                Debug.Log("END GAME BAD");
                die(0);
            }
        } else
        {
            sManager.Play(clickFXClip);
        }
    }
}
