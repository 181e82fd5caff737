/*
 * Runs a photo game in which animals are placed at distinct spawn positions and a voice clip names
 * one of them as the target. The player pans the camera with the mouse and presses the photo
 * button. A shot succeeds only when the target is the single active animal that can currently be
 * photographed and its sprite is being rendered. The four flash panels animate first, then
 * DoAfterPhotoStuff either hides the caught animal and picks the next target or costs a life.
 * AnimalMoved events freeze panning for cameraWaitTime seconds, and canClick blocks input and
 * panning while a shot resolves.
 */
using UnityEngine;
using System.Collections;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using SelbeRio.Sound;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class PhotoBombAnimals : MainGameScript
{
    public LifeHUD lifeHud;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip photoFX;
    /// <summary>
    /// Voice clips are indexed like animals; the clip for a target is found through that animal's
    /// position in the animals array.
    /// </summary>
    public AudioClip[] speechFX;
    public GameObject photoButton;
    public GameObject relistenButton;
    public SimpleSpriteSequence[] animals;
    public Transform photoBlitz;
    public Camera mainCamera;
    public float cameraMinX;
    public float cameraWaitTime = 3f;
    /// <summary>
    /// A Lerp fraction applied each frame, not a speed in units: 0.015 moves the camera 1.5% of the
    /// remaining distance per frame.
    /// </summary>
    public float cameraMoveSpeed = 0.015f;
    public float cameraMaxX = 19f;
    /// <summary>
    /// Each animal picked must have a variant whose spawnPosition is still free, or the spawn loop
    /// in Start cannot exit.
    /// </summary>
    public int nrOfAnimalsToShow = 6;
    public Transform photoBlitzScaleUp;
    public Transform photoBlitzScaleRight;
    public Transform photoBlitzScaleDown;
    public Transform photoBlitzScaleLeft;
    public float photoBlitzTime = 0.2f;
    public float photoBlitzScaleUpYCoordToMove;
    public float photoBlitzScaleDownYCoordToMove;
    public float photoBlitzScaleLeftXCoordToMove;
    public float photoBlitzScaleRightXCoordToMove;
    public bool canClick = false;
    public bool canCameraMove = true;

    private Randomizer rndAnimal;
    private Randomizer rndChosenAnimal;
    private float photoBlitzScaleUpOriginalY;
    private float photoBlitzScaleDownOriginalY;
    private float photoBlitzScaleLeftOriginalX;
    private float photoBlitzScaleRightOriginalX;
    /// <summary>
    /// An index into chosenAnimals, not into animals.
    /// </summary>
    private int goodAnimalIndex;
    private List<GameObject> chosenAnimals;
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip photoFXClip;
    private SoundClip[] speechFXClip;
    /// <summary>
    /// The current target's voice sound, kept so the relisten button can replay it instead of
    /// starting another copy.
    /// </summary>
    private AudibleSound reListenSound;

    // Use this for initialization
    void Start ()
    {
		SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        photoFXClip = sManager.addSound(photoFX, "SFX");
        speechFXClip = new SoundClip[speechFX.Length];
        for(int i = 0; i < speechFX.Length; i++)
        {
            speechFXClip[i] = sManager.addSound(speechFX[i], "VOICE");
        }

        relistenButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += RelistenButtonClicked;
        photoButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += PhotoButtonClicked;
        photoBlitzScaleUpOriginalY = photoBlitzScaleUp.localPosition.y;
        photoBlitzScaleDownOriginalY = photoBlitzScaleDown.localPosition.y;
        photoBlitzScaleLeftOriginalX = photoBlitzScaleLeft.localPosition.x;
        photoBlitzScaleRightOriginalX = photoBlitzScaleRight.localPosition.x;

        rndAnimal = new Randomizer(animals);

        foreach (SimpleSpriteSequence anim in animals)
        {
            if (anim.gameObject.activeSelf)
                anim.gameObject.SetActive(false);
        }

        chosenAnimals = new List<GameObject>();
        List<int> chosenSpawnValues = new List<int>();
        // Each pass takes an animal from rndAnimal and redraws its sprite variant while that
        // variant's spawnPosition is already used, so no two placed animals share a spawn point.
        for(int i = 0; i < nrOfAnimalsToShow; i++)
        {
            int animalIndex = rndAnimal.getRandom();
            PhotoBombAnimalController animationChosenController;
            int spawnValue;
            do
            {
                animals[animalIndex].setCurrentSpriteIndex(UnityEngine.Random.Range(0, animals[animalIndex].sprites.Length));
                animationChosenController = animals[animalIndex].CurrentSprite.GetComponent<PhotoBombAnimalController>();
                animationChosenController.AnimalMoved += AnimalChosenController_AnimalMoved;
                spawnValue = animationChosenController.spawnPosition;
            } while (chosenSpawnValues.Contains(spawnValue));
            chosenSpawnValues.Add(spawnValue);

            animals[animalIndex].CurrentSprite.GetComponent<PhotoBombAnimalController>().UnParentExclamationMark();
            animals[animalIndex].gameObject.SetActive(true);
            chosenAnimals.Add(animals[animalIndex].gameObject);
        }

        // Target indices are drawn over chosenAnimals, so they match the loop indices in
        // PhotoButtonClicked.
        rndChosenAnimal = new Randomizer(chosenAnimals);
        putQ();
    }

    private void AnimalChosenController_AnimalMoved()
    {
        // When an animal moves, the camera freezes for cameraWaitTime seconds so the player can
        // see it; the wait of an earlier move is dropped so it cannot end this freeze early.
        canCameraMove = false;
        StopAllCoroutines();
        StartCoroutine(RestartCameraMove(cameraWaitTime));
    }

    IEnumerator RestartCameraMove(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        canCameraMove = true;
    }

    /// <summary>
    /// The outcome is decided at the moment of the click, as 3 for success, 2 for target not
    /// rendered, 1 for a single candidate that is another animal, 0 for several candidates and -1
    /// for none.
    /// </summary>
    void PhotoButtonClicked(GameObject target, MouseEventType type)
    {
        if ((type == MouseEventType.MOUSE_DOWN) && canClick)
        {
            int neededAnimalStatus = -1;
            List<int> activeAnimalsIndices = new List<int>();
            // A candidate is an active placed animal whose current variant has canBePhotoBombed
            // set.
            for (int i = 0; i < chosenAnimals.Count; i++)
            {
                if (chosenAnimals[i].activeSelf)
                {
                    PhotoBombAnimalController a = chosenAnimals[i].GetComponent<SimpleSpriteSequence>().CurrentSprite.GetComponent<PhotoBombAnimalController>();
                    if (a.canBePhotoBombed)
                    {
                        activeAnimalsIndices.Add(i);
                    }
                }
            }
            if(activeAnimalsIndices.Count == 1)
            {
                if (activeAnimalsIndices[0] == goodAnimalIndex)
                {
                    // isVisible is true while any camera renders the sprite, so a target that has
                    // been panned off screen gives status 2.
                    if (chosenAnimals[goodAnimalIndex].GetComponent<SimpleSpriteSequence>().CurrentSprite.GetComponent<SpriteRenderer>().isVisible)
                    {
                        neededAnimalStatus = 3;
                    }
                    else
                    {
                        neededAnimalStatus = 2;
                    }
                }
                else
                {
                    neededAnimalStatus = 1;
                }
            }
            else if(activeAnimalsIndices.Count == 0)
            {
                neededAnimalStatus = -1;
            }
            else
            {
                neededAnimalStatus = 0;
            }
            
            // canClick stays false through the flash, which also stops panning and relisten
            // clicks; panning resumes when input is enabled again.
            canClick = false;
            sManager.Play(photoFXClip);
            canCameraMove = true;
            // Each panel moves out over photoBlitzTime and returns after a slightly longer delay;
            // with 0.2 it moves out by 0.2 s and returns from 0.201 s to 0.401 s, when the right
            // panel's completion applies the outcome.
            photoBlitzScaleUp.DOLocalMoveY(photoBlitzScaleUpYCoordToMove, photoBlitzTime).SetEase(Ease.Linear);
            photoBlitzScaleDown.DOLocalMoveY(photoBlitzScaleDownYCoordToMove, photoBlitzTime).SetEase(Ease.Linear);
            photoBlitzScaleLeft.DOLocalMoveX(photoBlitzScaleLeftXCoordToMove, photoBlitzTime).SetEase(Ease.Linear);
            photoBlitzScaleRight.DOLocalMoveX(photoBlitzScaleRightXCoordToMove, photoBlitzTime).SetEase(Ease.Linear);
            photoBlitzScaleUp.DOLocalMoveY(photoBlitzScaleUpOriginalY, photoBlitzTime).SetEase(Ease.Linear).SetDelay(photoBlitzTime+0.001f);
            photoBlitzScaleDown.DOLocalMoveY(photoBlitzScaleDownOriginalY, photoBlitzTime).SetEase(Ease.Linear).SetDelay(photoBlitzTime + 0.001f);
            photoBlitzScaleLeft.DOLocalMoveX(photoBlitzScaleLeftOriginalX, photoBlitzTime).SetEase(Ease.Linear).SetDelay(photoBlitzTime + 0.001f);
            photoBlitzScaleRight.DOLocalMoveX(photoBlitzScaleRightOriginalX, photoBlitzTime).SetEase(Ease.Linear).SetDelay(photoBlitzTime + 0.001f).OnComplete(()=> {
                DoAfterPhotoStuff(neededAnimalStatus, photoBlitzTime + 0.002f);
            });            
        }
    }

    private void DoAfterPhotoStuff(int neededAnimalStatus, float waitTime)
    {
        if (neededAnimalStatus == 3)
        {
            Debug.Log("GOOD ANIMAL PHOTOBOMBED");
            sManager.Play(goodFXClip);
            // Hiding the caught animal keeps it out of later candidate checks, which test
            // activeSelf.
            chosenAnimals[goodAnimalIndex].SetActive(false);
            // The game is won once rndChosenAnimal reports no numbers left; otherwise a new target
            // is picked.
            if (!rndChosenAnimal.randomRule.hasNumbersLeft())
            {
                Debug.Log("END GAME GOOD");
                die(1);
            }
            else
            {
                putQ();
            }
        }
        else
        {
            if(neededAnimalStatus == 2)
            {
                Debug.Log("ANIMAL NOT VISIBLE");
            }
            else if (neededAnimalStatus == 1)
            {
                Debug.Log("BAD ANIMAL PHOTOBOMBED");
            }
            else if(neededAnimalStatus == 0)
            {
                Debug.Log("MANY ANIMALS ACTIVE AT THE SAME TIME");
            }
            else
            {
                Debug.Log("NO ANIMALS ACTIVE");
            }

            sManager.Play(badFXClip);
            if(lifeHud.decreaseLifes() == 0)
            {
                Debug.Log("END GAME BAD");
                die(0);
            }
            else
            {
                // After a failed shot that leaves lives, the same target stays, so only input is
                // enabled again.
                canClick = true;
            }
        }
    }

    void RelistenButtonClicked(GameObject target, MouseEventType type)
    {
        if ((type == MouseEventType.MOUSE_DOWN) && canClick)
        {
            // The stored sound is replayed only when it is not already playing; with none stored,
            // the target's clip is played and kept.
            if(reListenSound != null)
            {
                if (!reListenSound.isPlaying)
                {
                    reListenSound.Play();
                }
            }
            else
            {
                reListenSound = sManager.Play(speechFXClip[Array.IndexOf(animals, chosenAnimals[goodAnimalIndex].GetComponent<SimpleSpriteSequence>())]);
            }            
        }
    }

    private void putQ()
    {
        goodAnimalIndex = rndChosenAnimal.getRandom();
        Debug.Log("Good animal: " + chosenAnimals[goodAnimalIndex].name);
        // Array.IndexOf maps the target back to its slot in animals to select the matching voice
        // clip, which plays right away.
        reListenSound = sManager.Play(speechFXClip[Array.IndexOf(animals, chosenAnimals[goodAnimalIndex].GetComponent<SimpleSpriteSequence>())]);
        canClick = true;
    }

    // Update is called once per frame
    void Update ()
    {
        if (!canClick)
            return;

        // Panning halts both while a shot resolves and during the freeze after an animal moves.
        if (!canCameraMove)
            return;

        Vector3 mainCameraWorldPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        // Only x follows the mouse, clamped to the camera range; for example, camera x 0, mouse
        // world x 30 and cameraMaxX 19 give a target of 19, and with 0.015 the camera reaches
        // 0.285 this frame.
        Vector3 cameraTargetPosition = new Vector3(Mathf.Clamp(mainCameraWorldPos.x, cameraMinX, cameraMaxX), mainCamera.transform.position.y, mainCamera.transform.position.z);
        mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, cameraTargetPosition, cameraMoveSpeed);
    }
}
