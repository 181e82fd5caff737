/*
 * Runs a number-entry quiz: one of two boards is picked at random, each port shows one board
 * digit, and clicking a port closes its door and appends its digit to the current display. When
 * the display reaches three digits, the entry is checked after the door animation. A right answer
 * blinks a result and moves to the next display and question; a wrong one costs a life, blinks the
 * light and reopens the ports for another try. qIndex links the spoken question, expected answer,
 * display and result object, and die(1) follows a result blink after the last question if that
 * result's number is 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelbeRio.GameUtil;
using SelbeRio.Events;
using SelbeRio.Visual;
using SelbeRio.Sound;
using DG.Tweening;

public class RocketCoordinateGame : MainGameScript
{
    public LifeHUD lifeHud;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;
    public AudioClip[] speechFX;
    public GameObject relistenButton;

    public GameObject[] resultObjects;
    public int[] resultNumbers;
    public string[] debugTexts;
    public CoordinateBoard[] boards;
    public NumberPort[] ports;

    public NumberDisplay[] dispalys;

    public bool canClick = true;

    private CoordinateBoard currentBoard;
    private NumberDisplay currentDisplay;
    private List<NumberPort> closedPorts = new List<NumberPort>();

    private int qIndex = 0;
    private bool gameEndedGood = false;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip clickFXClip;
    private SoundClip[] speechFXClip;
    private AudibleSound reListenSound;

    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        speechFXClip = new SoundClip[speechFX.Length];
        for (int i = 0; i < speechFX.Length; i++)
        {
            speechFXClip[i] = sManager.addSound(speechFX[i], "VOICE");
        }

        relistenButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += RelistenButtonClicked;

        // A coin flip between the first two boards; the board supplies port digits, question types
        // and answers.
        currentBoard = Random.Range(0f, 1f) < 0.5f ? boards[0] : boards[1];
        Debug.Log(currentBoard.boardName);
        for (int i = 0; i < ports.Length; i++)
        {
            ports[i].setNumber(currentBoard.numbers[i]);
            ports[i].openDoor();
            ports[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += portClick;
        }
        putQ();
    }

    private void RelistenButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick)
        {
            if (reListenSound != null)
            {
                if (!reListenSound.isPlaying)
                    reListenSound.Play();
            }
            else
            {
                // qTypes are 1-based: question type 1 plays speechFXClip[0].
                reListenSound = sManager.Play(speechFXClip[currentBoard.qTypes[qIndex] - 1]);
            }
        }
    }

    private void portClick(SimpleSpriteSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick)
        {
            NumberPort port = target.gameObject.GetComponent<NumberPort>();
            if (closedPorts.Contains(port))  // if port already closed, nothing to do
                return;
            // A leading 0 is refused and each port is used once per entry, so three clicks give a
            // three-digit number, e.g. 4, 0, 7 give 4, 40, 407, and the third click starts the
            // check.
            if (currentDisplay.getNumber() == 0 && target.CurrentSpriteIndex == 0)  // a number can't start with zero
                return;

            if (currentDisplay.getNumber() < 100)
            {
                sManager.Play(clickFXClip);
                float waitTime = port.closeDoor();
                currentDisplay.setNumber(currentDisplay.getNumber() * 10 + (int)target.CurrentSpriteIndex);
                closedPorts.Add(port);

                int cN = currentDisplay.getNumber();
                // The check waits for the door close time; meanwhile the display is at 100 or
                // more, so further clicks do nothing.
                if (cN >= 100) // check that this is a good or bad answer
                {
                    StartCoroutine(DoGoodOrBadAnswerStuff(cN, waitTime));
                }
            }
        }
    }

    private IEnumerator DoGoodOrBadAnswerStuff(int currentNumber, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (currentNumber == currentBoard.answers[qIndex])
        {
            Debug.Log("good answer, do next question");
            sManager.Play(goodFXClip);
            // The result blink runs beside the next question; qIndex advances before putQ so it
            // picks the next display.
            StartCoroutine(moveResult(currentDisplay, resultNumbers[qIndex], resultObjects[qIndex]));
            qIndex++;
            currentDisplay.setLight(0);
            putQ();
        }
        else
        {
            Debug.Log("Bad answer!");
            sManager.Play(badFXClip);
            if (lifeHud.decreaseLifes() == 0)
            {
                canClick = false;
                Debug.Log("END GAME BAD");
                die(0);
            }
            else
            {
                StartCoroutine(blinkBadAnswer());
            }
        }
    }

    private IEnumerator moveResult(NumberDisplay display, int number, GameObject result)
    {
        yield return new WaitForSeconds(display.blinkNumber(number, result));
        if (gameEndedGood && number == 1)
        {
            Debug.Log("end game good!");
            die(1);
        }
    }

    private IEnumerator blinkBadAnswer()
    {
        // Waits for the eight-toggle light blink, then reopens the ports and clears the same
        // display without replaying the question.
        yield return new WaitForSeconds(currentDisplay.blinkLight(8));
        putQ(false);
    }

    private void putQ(bool sayQuestion = true)
    {
        // Past the last question: flags the win for moveResult and leaves the display and ports as
        // they are.
        if (qIndex >= currentBoard.qTypes.Length)
        {
            gameEndedGood = true;
            return;
        }
        if (sayQuestion)
        {
            if(reListenSound != null && reListenSound.isPlaying)
                reListenSound.Stop();
            reListenSound = sManager.Play(speechFXClip[currentBoard.qTypes[qIndex] - 1]);
            Debug.Log(debugTexts[currentBoard.qTypes[qIndex] - 1] + " (" +currentBoard.answers[qIndex] + ")");
        }

        // Reopens every port used in the previous entry and starts a fresh list.
        foreach (NumberPort p in closedPorts)
        {
            p.openDoor();
        }
        closedPorts = new List<NumberPort>();

        // Each question uses its own display, so dispalys needs one entry per question.
        currentDisplay = dispalys[qIndex];
        currentDisplay.setNumber(0);
        currentDisplay.setLight(1);
    }
}
