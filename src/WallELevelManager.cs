/*
 * Runs a trash-sorting game. It creates one randomly chosen WallE level from `levels` and listens
 * to its events. It maps the level's sound codes to clips and lives: 1 plays the good sound, 0
 * plays the bad sound, and 2 plays the bomb sound. Codes 0 and 2 also cost a life. Any other code
 * plays the pickup sound. When lives run out the game ends with die(0), and when the level is
 * finished it ends with die(1).
 */
using UnityEngine;
using System;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Events;

public class WallELevelManager : MainGameScript {

    public LifeHUD lifeHUD;
    public AudioClip pickUpFX;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip bombFX;
    public WallE[] levels;
    [ReadOnly]
    public WallE currentLevel;
    [ReadOnly]
    public bool canClick = true;
    private SoundManager sManager;
    private SoundClip bombFXClip;
    private SoundClip pickUpFXClip;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;

    // Use this for initialization
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        pickUpFXClip = sManager.addSound(pickUpFX, "SFX");
        bombFXClip = sManager.addSound(bombFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        addNextLevel();
    }

    private void addNextLevel()
    {
        // Range with integer bounds excludes the upper bound, so any index into levels can be
        // picked.
        currentLevel = Instantiate<WallE>(levels[UnityEngine.Random.Range(0, levels.Length)]);
        currentLevel.gameObject.SetActive(true);
        currentLevel.WallELevelDone += levelDone;
        currentLevel.DoSound += DoSound;
        canClick = true;
    }

    private void levelDone()
    {
        canClick = false;
        Destroy(currentLevel);
        Debug.Log("End game good!");
        die(1);
    }
    

    public void DoSound(int soundType)
    {
        if (soundType == 1)
        {
            sManager.Play(goodFXClip);
            return;
        }
        if(soundType == 0)
        {
            sManager.Play(badFXClip);
            // The game ends when decreaseLifes returns 0.
            if (lifeHUD.decreaseLifes() == 0)
            {
                canClick = false;
                Debug.Log("END GAME BAD");
                if (currentLevel != null)
                {
                    Destroy(currentLevel);
                    currentLevel = null;
                }
                die(0);
                return;
            }
            return;
        }

        if (soundType == 2)
        {
            sManager.Play(bombFXClip);
            if (lifeHUD.decreaseLifes() == 0)
            {
                canClick = false;
                Debug.Log("END GAME BAD");
                if (currentLevel != null)
                {
                    Destroy(currentLevel);
                    currentLevel = null;
                }
                die(0);
                return;
            }
            return;
        }

        // Any other code, including the 3 that WallE sends on a pickup, plays the pickup sound.
        sManager.Play(pickUpFXClip);


    }
}
