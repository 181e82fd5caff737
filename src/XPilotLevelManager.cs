/*
 * Drives the sequence of XPilot level prefabs. It instantiates the level at currentLevelIndex and
 * listens for its result and sound requests. On success it advances with a sliding grid
 * transition, and on failure it rebuilds the same level after levelDelay. Two of the sound codes
 * also take a life from lifeHud, and reaching zero ends the game with die(0), while passing the
 * last level ends with die(1).
 */
using UnityEngine;
using SelbeRio.Sound;
using DG.Tweening;
using SelbeRio.GameUtil;

public class XPilotLevelManager : MainGameScript
{
    public LifeHUD lifeHud;
    public AudioClip clickFX;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip bamfFX;
    public XPilot[] levels;
    public int currentLevelIndex;
    [ReadOnly]
    public XPilot currentLevel;
    [ReadOnly]
    public XPilot lastLevel;

    private SoundManager sManager;
    private SoundClip clickFXClip;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip bamfFXClip;

    public float levelDelay = 1;
    public float gridMoveSpeed = 2;

    [ReadOnly]
    public bool canClick = true;

    private void Start()
    {
        SoundManager.reset();

        sManager = SoundManager.getInstance();

        clickFXClip = sManager.addSound(clickFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        bamfFXClip = sManager.addSound(bamfFX, "SFX");

        restartLevel();
    }

    private void addNextLevel()
    {
        if (currentLevelIndex >= levels.Length)
        {
            Debug.Log("End game good!");
            die(1);
            return;
        }

        lastLevel = currentLevel;

        currentLevel = Instantiate(levels[currentLevelIndex]);
        currentLevel.gameObject.SetActive(true);
        // The new grid is first placed at the x of the column where the old bomb ended. It then
        // slides to the old grid's x while the old grid slides left by the distance from its row's
        // first cell to the bomb's cell. Both tweens last gridMoveSpeed seconds, so they stay in
        // step.
        currentLevel.grid.transform.position = new Vector3(lastLevel.grid[0][lastLevel.bombY].transform.position.x,
        currentLevel.grid.transform.position.y, 0);
        float gridX = lastLevel.grid.transform.position.x;
        float newGridX = lastLevel.grid.transform.position.x - Vector3.Distance(lastLevel.grid[lastLevel.bombX][0].transform.position,
            lastLevel.grid[lastLevel.bombX][lastLevel.bombY].transform.position);

        lastLevel.grid.transform.DOMoveX(newGridX, gridMoveSpeed).SetEase(Ease.Linear);
        // The new level's events are subscribed only in StartNewLevel, after the slide, so it
        // reports nothing to this manager before then.
        currentLevel.grid.transform.DOMoveX(gridX, gridMoveSpeed).SetEase(Ease.Linear).OnComplete(StartNewLevel);
    }

    private void StartNewLevel()
    {
        if (lastLevel != null)
        {
            // The old level is unsubscribed before it is destroyed, so its events no longer call
            // into this manager.
            lastLevel.XPilotLevelDone -= levelDone;
            lastLevel.DoSound -= DoSound;
            Destroy(lastLevel.gameObject);
        }
        currentLevel.XPilotLevelDone += levelDone;
        currentLevel.DoSound += DoSound;
        canClick = true;
    }

    private void restartLevel()
    {
        if (currentLevelIndex >= levels.Length)
        {
            Debug.Log("End game good!");
            die(1);
            return;
        }
        if (currentLevel != null)
        {
            Destroy(currentLevel.gameObject);
        }
        currentLevel = Instantiate(levels[currentLevelIndex]);
        currentLevel.gameObject.SetActive(true);
        currentLevel.XPilotLevelDone += levelDone;
        currentLevel.DoSound += DoSound;
        canClick = true;
    }

    private void levelDone(int index)
    {
        canClick = false;
        if (index > 0)
        {
            currentLevelIndex++;
            addNextLevel();
        }
        else
        {
            // Invoke finds the method by its name string, so renaming restartLevel would stop
            // retries without a compile error.
            Invoke("restartLevel", levelDelay);
        }
    }

    private void DoSound(int soundType)
    {
        if (soundType == 1)
        {
            sManager.Play(goodFXClip);
        }
        else if (soundType == 0)
        {
            // Each failure path in XPilot sends exactly one of codes 0 or 3, so a failed attempt
            // costs one life.
            sManager.Play(badFXClip);
            if (lifeHud.decreaseLifes() == 0)
            {
                canClick = false;
                Debug.Log("END GAME BAD");
                die(0);
            }
        }
        else if (soundType == 2)
        {
            sManager.Play(clickFXClip);
        }
        else
        {
            sManager.Play(bamfFXClip);
            if (lifeHud.decreaseLifes() == 0)
            {
                canClick = false;
                Debug.Log("END GAME BAD");
                die(0);
            }
        }
    }
}
