/*
 * Steps through the levels array, keeping one instantiated TheIncredibleMachine at a time.
 * addNextLevel destroys the previous instance, creates a copy of the one at currentLevelIndex and
 * subscribes to its DoSound and done events; levelDone advances the index and calls addNextLevel
 * after levelDelay, and running past the last level ends with die(1). DoSound maps the level's
 * codes to sounds and takes a HUD life for any other code, ending with die(0) when none remain.
 */
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using UnityEngine;
using UnityEngine.Events;

public class TheIncredibleMachineLevelManager : MainGameScript
{
    public LifeHUD lifeHud;

    public AudioClip clickFX;
    public AudioClip goodFX;
    public AudioClip badFX;

    public TheIncredibleMachine[] levels;
    public float levelDelay = 1;
    public float gridMoveSpeed = 2;
    public GameObject replayButton;

    public int currentLevelIndex;

    [ReadOnly]
    public bool canClick = true;

    [ReadOnly]
    public TheIncredibleMachine currentLevel;

    public SoundManager sManager;
    SoundClip clickFXClip;
    SoundClip goodFXClip;
    SoundClip badFXClip;

    /// <summary>
    /// -1 means no carried value; ReplayLevel sets it so the rebuilt copy keeps the old ball count.
    /// </summary>
    int resetRemainingBalls = -1;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        clickFXClip = sManager.addSound(clickFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        //Create replay button click event
        replayButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReplayLevel;

        addNextLevel();
    }

    private void addNextLevel()
    {
        if (currentLevelIndex >= levels.Length)
        {
            Debug.Log("End game good!");
            die(1);
            return;
        }

        if (currentLevel != null)
        {
            // The old level's own collider handlers are detached before its object is destroyed.
            currentLevel.bottomWall.GetOrAddComponent<ColliderEventSystem>().ColliderEntered -= currentLevel.BottomWallReached;
            currentLevel.bucketBottom.GetOrAddComponent<ColliderEventSystem>().TriggerEntered -= currentLevel.BucketBottomReached;
            Destroy(currentLevel.gameObject);
        }

        //Create next level, attach events, init level
        currentLevel = Instantiate(levels[currentLevelIndex]) as TheIncredibleMachine;
        // SetActive(true) makes the copy run even if the level was saved inactive.
        currentLevel.gameObject.SetActive(true);

        currentLevel.TheIncredibleMachineLevelDone += levelDone;
        currentLevel.DoSound += DoSound;

        if (resetRemainingBalls > -1)
        {
            // Set right after instantiation, before the copy's Start runs and calls putQ, so its
            // markers show the carried count.
            currentLevel.remainingLifeBalls = resetRemainingBalls;
            resetRemainingBalls = -1;
        }

        canClick = true;
    }

    void ReplayLevel(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            if (canClick)
            {
                canClick = false;
                // Rebuilds the same level, because currentLevelIndex is unchanged.
                resetRemainingBalls = currentLevel.remainingLifeBalls; //do not fail current level, replay... :D
                addNextLevel();
            }
        }
    }

    private void levelDone(int index)
    {
        canClick = false;

        // Only a positive index advances; otherwise the same level is rebuilt.
        if (index > 0)
            currentLevelIndex++;

        // canClick stays false during this delay, so replay is ignored while the next level is
        // pending.
        Invoke("addNextLevel", levelDelay);
    }

    /// <summary>
    /// Type of sounds:
    /// 0 = BAD
    /// 1 = GOOD
    /// 2 = CLICK
    /// </summary>
    /// <param name="soundType">Sound type</param>
    private void DoSound(int soundType)
    {
        // Any code other than 0, 1 or 2, such as the 3 a level sends when it runs out of balls,
        // takes a life.
        if(soundType == 1) //GOOD
            sManager.Play(goodFXClip);
        else if (soundType == 0) //BAD
            sManager.Play(badFXClip);
        else if (soundType == 2) //CLICK
            sManager.Play(clickFXClip);
        else //Take life, end game if none left
            if (lifeHud.decreaseLifes() == 0)
            {
                canClick = false;
                Debug.Log("END GAME BAD");
                die(0);
            }
    }
}
