/*
 * Runs a fruit-slicing game in rounds: each round a spoken fruit type is chosen, waves of good
 * fruits, other fruits and bombs are launched on a repeating timer, and slicing a wrong fruit or
 * hitting a bomb costs lives. Start registers sounds, slows Time.timeScale and calls putQ, which
 * picks the round's type, bomb waves and light sprite, then starts InvokeRepeating on SpawnFruits.
 * SpawnFruits launches three objects per wave and, after toAskSameFruitType waves, either ends
 * with die(1) or schedules putQ again. CheckFruitType and BombExplodedTakeLife are attached to
 * spawned objects and end with die(0) when no lives remain; each ending restores the original time
 * scale.
 */
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using System.Collections.Generic;
using UnityEngine;

public class FruitNinja : MainGameScript
{
    public LifeHUD lifeHud;

    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip bombFX;

    public AudioClip[] speechFX;

    public GameObject relistenButton;

    public SimpleSpriteSequence[] lights;

    public GameObject[] fruitPrefabs;
    public GameObject bombPrefab;
    public Transform[] fruitSpawnPositions;

    public int toAskSameFruitType = 5;
    public int toAsk = 5;
    public bool canClick = false;
    public int bombsPerRound = 1;

    public float fruitLaunchForceMin = 700;
    public float fruitLaunchForceMax = 900;
    public float timeScaleValue = 0.5f;
    public float spawnFruitsInterval = 2;
    public float spawnFruitsIntervalDecreaseAmount = 0.2f;

    int asked = 0;

    Randomizer rndLight, rndFruitSpawnPosition;
    Randomizer rndNumberOfFruits, rndFruitType, rndBombIndex;

    int numberOfGoodFruits;
    int goodFruitType;
    int sameTypeFruitsCount;
    List<int> bombIndexes;
    float originalTimeScale;

    int lifeHudIntialHeartsCount;

    SoundManager sManager;

    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip bombFXClip;
    SoundClip[] speechFXClip;
    AudibleSound reListenSound;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        bombFXClip = sManager.addSound(bombFX, "SFX");

        // speechFXClip is indexed by fruit type in putQ and RelistenButtonClicked, so it needs an
        // entry for every index into fruitPrefabs.
        speechFXClip = new SoundClip[speechFX.Length];
        for (int i = 0; i < speechFX.Length; i++)
        {
            speechFXClip[i] = sManager.addSound(speechFX[i], "VOICE");
        }
        //add click event
        relistenButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += RelistenButtonClicked;

        // Saved so the game-ending paths and OnDestroy can put the global time scale back after
        // the game slows it.
        originalTimeScale = Time.timeScale;
        Time.timeScale = timeScaleValue;

        rndLight = new Randomizer(lights[0].sprites);
        rndFruitSpawnPosition = new Randomizer(fruitSpawnPositions);

        rndNumberOfFruits = new Randomizer(1, 2);
        rndFruitType = new Randomizer(fruitPrefabs);

        // The cap is needed because bombs are placed on distinct wave numbers from 0 to
        // toAskSameFruitType - 1, so there can be no more bombs than waves.
        if (bombsPerRound > toAskSameFruitType)
            bombsPerRound = toAskSameFruitType;
        rndBombIndex = new Randomizer(0, toAskSameFruitType - 1);

        // A negative amount would make the spawn interval grow each round; clamping to zero keeps
        // it from increasing.
        if (spawnFruitsIntervalDecreaseAmount < 0)
            spawnFruitsIntervalDecreaseAmount = 0;

        // Captured once, before the first putQ, because putQ refills the HUD to this count at the
        // start of every round.
        lifeHudIntialHeartsCount = lifeHud._currentLifes;

        putQ();
    }

    /// <summary>
    /// Replays the current round's spoken fruit name only while clicks are allowed; an existing
    /// sound is restarted only if it is not already playing, and if none is stored a new one is
    /// started.
    /// </summary>
    private void RelistenButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
            if (canClick)
                if (reListenSound != null)
                {
                    if (!reListenSound.isPlaying)
                        reListenSound.Play();
                }
                else
                    reListenSound = sManager.Play(speechFXClip[goodFruitType]);
    }

    private void putQ()
    {
        asked++;

        sameTypeFruitsCount = 0;

        //renable all lifes
        foreach (var h in lifeHud.hearts)
        {
            if (!h.enabled)
                h.enabled = true;
        }
        // Lives therefore only carry within a round: each new round starts again with the initial
        // count.
        lifeHud._currentLifes = lifeHudIntialHeartsCount;

        if (!rndLight.randomRule.hasNumbersLeft())
            rndLight.randomRule.Reset();
        // One draw is shared by all lights so they all show the same sprite.
        int newSpriteInex = rndLight.getRandom(false);
        foreach (SimpleSpriteSequence l in lights)
            l.setCurrentSpriteIndex(newSpriteInex);

        if (!rndFruitType.randomRule.hasNumbersLeft())
            rndFruitType.randomRule.Reset();
        goodFruitType = rndFruitType.getRandom(false);
        Debug.Log("good fruits type: " + fruitPrefabs[goodFruitType].name);
        reListenSound = sManager.Play(speechFXClip[goodFruitType]);

        bombIndexes = new List<int>();
        // Reset before drawing so each round picks again from the whole wave range; with
        // bombsPerRound 2 and toAskSameFruitType 5, two of the wave numbers 0 to 4 become bomb
        // waves.
        rndBombIndex.randomRule.Reset();
        for (int i = 0; i < bombsPerRound; i++)
        {
            int r = rndBombIndex.getRandom(false);
            bombIndexes.Add(r);
        }

        //We need to repeat the coroutine of launching fruits from time to time
        InvokeRepeating("SpawnFruits", 0, spawnFruitsInterval);
        // InvokeRepeating above already took the old value, so the decrease applies from the next
        // round: with 2 and 0.2, round one spawns every 2 s and round two every 1.8 s, never below
        // 0.01 s.
        spawnFruitsInterval -= spawnFruitsIntervalDecreaseAmount;
        if (spawnFruitsInterval < 0.01f)
            spawnFruitsInterval = 0.01f;

        canClick = true;
    }

    /// <summary>
    /// Called by InvokeRepeating once per wave; each wave launches three objects in total, split
    /// between good fruits and bad fruits or bombs.
    /// </summary>
    private void SpawnFruits()
    {
        if (!rndNumberOfFruits.randomRule.hasNumbersLeft())
            rndNumberOfFruits.randomRule.Reset();
        numberOfGoodFruits = rndNumberOfFruits.getRandom(false);
        //create good fruits
        var goodIndexes = new List<int>();
        int r;
        for (int i = 0; i < numberOfGoodFruits; i++)
        {
            if (!rndFruitSpawnPosition.randomRule.hasNumbersLeft())
                rndFruitSpawnPosition.randomRule.Reset();
            GameObject newFruit = Instantiate(fruitPrefabs[goodFruitType], fruitSpawnPositions[rndFruitSpawnPosition.getRandom(false)].position, Quaternion.identity) as GameObject;
            //attach sliced event
            FruitTypeController c = newFruit.GetComponent<FruitTypeController>();
            c.FruitSliced += CheckFruitType;
            SimpleSpriteSequence sss = newFruit.GetComponent<SimpleSpriteSequence>();
            // Redraws until the sprite index differs from those of the earlier good fruits in this
            // wave.
            do
            {
                //avoid to be the same all times
                r = Random.Range(0, sss.sprites.Length);
            }
            while (goodIndexes.Contains(r));
            goodIndexes.Add(r);
            //set color index
            sss.setCurrentSpriteIndex(r);

            Geom.launchObj(newFruit,
                newFruit.transform.position,
                new Vector3(0, 6, 0),
                Random.Range(fruitLaunchForceMin, fruitLaunchForceMax));
        }

        //create bad fruits
        //add bad fruit types
        var badFruits = new List<int>();
        // Bad fruits come from the good type's group: 0 and 1 pair, 2 and 3 pair, and 4, 5 and 6
        // form a group; any index above 5 takes the final branch, giving 4 and 5.
        if (goodFruitType == 0)
            badFruits.Add(1);
        else if (goodFruitType == 1)
            badFruits.Add(0);
        else if (goodFruitType == 2)
            badFruits.Add(3);
        else if (goodFruitType == 3)
            badFruits.Add(2);
        else if (goodFruitType == 4)
        {
            badFruits.Add(5);
            badFruits.Add(6);
        }
        else if (goodFruitType == 5)
        {
            badFruits.Add(4);
            badFruits.Add(6);
        }
        else
        {
            badFruits.Add(4);
            badFruits.Add(5);
        }

        //if number of good fruits is less than total of 3 fruits, create bad fruits
        int fruitNumberType;
        // With one good fruit there are two bad slots, with two good fruits one.
        int numberOfBadFruits = 3 - numberOfGoodFruits;
        int fileteredFruitTypeIndex, colorIndex;
        var usedIndexes = new List<int>();
        for (int i = 0; i < numberOfBadFruits; i++)
        {

            if (!rndFruitSpawnPosition.randomRule.hasNumbersLeft())
                rndFruitSpawnPosition.randomRule.Reset();
            GameObject newFruit;
            // sameTypeFruitsCount does not change inside this loop, so in a bomb wave every bad
            // slot becomes a bomb.
            if (bombIndexes.Contains(sameTypeFruitsCount))
            {
                newFruit = Instantiate(bombPrefab, fruitSpawnPositions[rndFruitSpawnPosition.getRandom(false)].position, Quaternion.identity) as GameObject;

                //attach explosion event for bomb
                BombController c = newFruit.GetComponent<BombController>();
                c.BombControllerTakeLife += BombExplodedTakeLife;
            }
            else
            {
                fileteredFruitTypeIndex = Random.Range(0, badFruits.Count);
                fruitNumberType = badFruits[fileteredFruitTypeIndex];
                newFruit = Instantiate(fruitPrefabs[fruitNumberType], fruitSpawnPositions[rndFruitSpawnPosition.getRandom(false)].position, Quaternion.identity) as GameObject;

                //attach sliced event for fruits
                FruitTypeController c = newFruit.GetComponent<FruitTypeController>();
                c.FruitSliced += CheckFruitType;

                SimpleSpriteSequence sss = newFruit.GetComponent<SimpleSpriteSequence>();

                do
                {
                    //avoid to be the same all times
                    colorIndex = Random.Range(0, sss.sprites.Length);
                }
                while (usedIndexes.Contains(colorIndex));

                // usedIndexes is kept apart from goodIndexes, so a bad fruit may share a sprite
                // index with a good one.
                usedIndexes.Add(colorIndex);

                //set color index
                sss.setCurrentSpriteIndex(colorIndex);
            }

            Geom.launchObj(newFruit,
                newFruit.transform.position,
                new Vector3(0, 6, 0),
                Random.Range(fruitLaunchForceMin, fruitLaunchForceMax));
        }

        // Counts finished waves of this round; putQ resets it to zero.
        sameTypeFruitsCount++;

        //Repeat this until enough rounds of the same fruit type were spawned
        if (sameTypeFruitsCount >= toAskSameFruitType)
        {
            // CancelInvoke with no arguments stops every pending Invoke on this component,
            // including the repeating SpawnFruits.
            CancelInvoke();
            //If spawn of fruits of same type is stopped, we are done with this round
            //First, check if end of game
            if (asked >= toAsk)
            {
                canClick = false;
                Debug.Log("END GAME GOOD");
                Time.timeScale = originalTimeScale;
                die(1);
            }
            else //if not end game, start new propose
                Invoke("putQ", spawnFruitsInterval); //use interval invoke to continue movement of the rest of the fruits, then re-init all
        }
    }

    private void BombExplodedTakeLife()
    {
        Debug.Log("BOMB EXPLODED");
        sManager.Play(bombFXClip);
        if (lifeHud.decreaseLifes() == 0)
        {
            canClick = false;
            CancelInvoke();
            Debug.Log("END GAME BAD");
            Time.timeScale = originalTimeScale;
            die(0);
        }
    }

    /// <summary>
    /// Any sliced name that contains the good prefab's name counts as good, so a copy's name with
    /// an added suffix still matches.
    /// </summary>
    private void CheckFruitType(string slicedFruitName)
    {
        if (slicedFruitName.Contains(fruitPrefabs[goodFruitType].name))
        {
            Debug.Log("GOOD FRUIT SLICED");
            sManager.Play(goodFXClip);
        }
        else
        {
            Debug.Log("BAD FRUIT SLICED");
            sManager.Play(badFXClip);
            if (lifeHud.decreaseLifes() == 0)
            {
                canClick = false;
                CancelInvoke();
                Debug.Log("END GAME BAD");
                Time.timeScale = originalTimeScale;
                die(0);
            }
        }
    }

    /// <summary>
    /// Restores the global time scale even if the scene is left without reaching die.
    /// </summary>
    private void OnDestroy()
    {
        Time.timeScale = originalTimeScale;
    }
}
