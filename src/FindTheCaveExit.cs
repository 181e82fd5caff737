/*
 * Runs a timed two-choice quiz in which each round shows a question sprite and two answer sprites.
 * One answer matches the question, and the other is drawn from a list chosen by the question
 * index. A click while the HUD is open closes it, ali drops to aliArriveYCoord, and StartRound
 * enables answers and starts the clock arrow's single turn. A right answer stops the clock and
 * walks ali to that answer, after which NextRound ends the game as won or asks again with a
 * shorter clock; a wrong answer or a full clock turn costs a life. The canClick and canClickAnswer
 * flags block input while tweens run.
 */
using UnityEngine;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using SelbeRio.Sound;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class FindTheCaveExit : MainGameScript
{
    public LifeHUD lifeHud;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;
    public SimpleSpriteSequence question;
    public SimpleSpriteSequence[] answers;

    public GameObject hudButton;

    /// <summary>
    /// Seconds for one full turn of the clock arrow; NextRound lowers it by clockTimeDecreaseAmount
    /// after each solved question, so with the defaults the five questions get 20, 18, 16, 14 and
    /// 12 seconds.
    /// </summary>
    public float startingClockTime = 20f;
    public float clockTimeDecreaseAmount = 2f;
    public Transform hud;
    public float hudMoveSpeed = 0.5f;
    public float hudButtonRotateSpeed = 1f;
    public Transform clockArrow;
    public Transform ali;
    public Transform[] aliMovePositions;
    public float aliArriveYCoord;
    /// <summary>
    /// Scale ali tweens to while walking; AnswerClicked sets the sign of its x to match the facing
    /// chosen for the answer's side.
    /// </summary>
    public Vector3 aliMoveScale;
    public float aliMoveSpeed = 2f;
    /// <summary>
    /// Questions to solve; asked already counts the current question, so NextRound declares the win
    /// when asked has reached this value.
    /// </summary>
    public int toAsk = 5;
    public bool canClick = false;
    public bool canClickAnswer = false;
    public bool isHudOpen = true;

    private int goodQuestionIndex;
    private int goodAnswerIndex;
    private int badAnswerIndex;
    private Randomizer rndQuestion;
    private int asked;
    /// <summary>
    /// Answers already clicked wrongly on the current question, so each one costs at most one life;
    /// putQ replaces the list for every question.
    /// </summary>
    private List<SimpleSpriteSequence> alreadyClicked;
    private Vector3 aliOriginalPosition;
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip clickFXClip;
    /// <summary>
    /// True until the first StartRound; after that, putQ starts ali's drop and the clock itself,
    /// since later rounds begin with the HUD closed.
    /// </summary>
    private bool isGameJustStarted = true;

    // Use this for initialization
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");

        hudButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += HudButtonClicked;

        // Spins the HUD button without end; the tween is killed only in NextRound when the game is
        // won.
        hudButton.transform.DORotate(new Vector3(0, 0, -360), hudButtonRotateSpeed, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

        foreach (SimpleSpriteSequence ss in answers)
        {
            ss.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += AnswerClicked;
        }

        aliOriginalPosition = ali.position;
        rndQuestion = new Randomizer(question.sprites);
        // The first question is counted here because putQ never increments asked.
        asked++;
        canClick = true;
        putQ();
    }

    private void AnswerClicked(SimpleSpriteSequence target, MouseEventType type)
    {
        // Only mouse-down presses count, only while answers are enabled, and only on an answer not
        // yet marked wrong.
        if ((type == MouseEventType.MOUSE_DOWN) && canClickAnswer && !alreadyClicked.Contains(target))
        {
            int indexOfAnswer = System.Array.IndexOf(answers, target);
            if(indexOfAnswer == goodAnswerIndex)
            {
                canClick = false;
                canClickAnswer = false;
                clockArrow.DOKill();
                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);
                answers[badAnswerIndex].gameObject.SetActive(false);
                // Slot 0 faces ali with x scale 1 and slot 1 with -1; aliMoveScale.x takes the
                // same sign so the scale tween keeps that facing.
                if (goodAnswerIndex == 0)
                {
                    if (ali.localScale.x != 1f)
                    {
                        ali.localScale = new Vector3(1, 1, 1);
                    }

                    if(aliMoveScale.x < 0)
                    {
                        aliMoveScale.x *= -1;
                    }
                }
                else
                {
                    if (ali.localScale.x != -1f)
                    {
                        ali.localScale = new Vector3(-1, 1, 1);
                    }

                    if (aliMoveScale.x > 0)
                    {
                        aliMoveScale.x *= -1;
                    }
                }
                ali.DOScale(aliMoveScale, aliMoveSpeed).SetEase(Ease.Linear);
                // The walk takes aliMoveSpeed seconds and NextRound runs on arrival; both input
                // flags stay false until then.
                ali.DOMove(aliMovePositions[indexOfAnswer].position, aliMoveSpeed).SetEase(Ease.Linear).OnComplete(NextRound);
            }
            else
            {
                Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);
                alreadyClicked.Add(target);
                if(lifeHud.decreaseLifes() == 0)
                {
                    canClick = false;
                    canClickAnswer = false;
                    clockArrow.DOKill();
                    Debug.Log("END GAME BAD");
                    die(0);
                }
            }
        }
    }

    private void NextRound()
    {
        // With toAsk 5, asked is 1 during the first question and 5 during the fifth, so the game
        // is won after the fifth correct answer.
        if(asked >= toAsk)
        {
            Debug.Log("END GAME GOOD");
            hudButton.transform.DOKill();
            die(1);
        }
        else
        {
            ali.position = aliOriginalPosition;
            ali.localScale = Vector3.one;
            isHudOpen = false;
            hud.position = hudButton.transform.position;
            hud.localScale = Vector3.zero;
            startingClockTime -= clockTimeDecreaseAmount;
            clockArrow.rotation = Quaternion.identity;
            canClickAnswer = true;
            canClick = false;
            asked++;
            putQ();
        }
    }

    /// <summary>
    /// Reopens the HUD from its button while answers are enabled; the clock keeps running, input is
    /// blocked during the tween, and a later click in Update closes the HUD again.
    /// </summary>
    private void HudButtonClicked(GameObject target, MouseEventType type)
    {
        if((type == MouseEventType.MOUSE_DOWN) && canClickAnswer)
        {
            canClick = false;
            canClickAnswer = false;
            sManager.Play(clickFXClip);
            hud.DOScale(Vector3.one, hudMoveSpeed).SetEase(Ease.Linear);
            hud.DOMove(Vector3.zero, hudMoveSpeed).SetEase(Ease.Linear).OnComplete(() => {
                canClick = true;
                isHudOpen = true;
            });
        }
    }

    /// <summary>
    /// Sets up one question: both answers are re-enabled, a question comes from rndQuestion (which
    /// restarts when exhausted), and its sprite goes in a random slot while a different sprite from
    /// a question-specific list goes in the other.
    /// </summary>
    private void putQ()
    {
        alreadyClicked = new List<SimpleSpriteSequence>();
        foreach (SimpleSpriteSequence ss in answers)
        {
            if (!ss.gameObject.activeSelf)
            {
                ss.gameObject.SetActive(true);
            }
        }
        
        if (!rndQuestion.randomRule.hasNumbersLeft())
        {
            rndQuestion.randomRule.Reset();
        }
        goodQuestionIndex = rndQuestion.getRandom();
        question.setCurrentSpriteIndex(goodQuestionIndex);
        Debug.Log("goodQuestionIndex: " + goodQuestionIndex);
        // Random.Range with int bounds excludes the upper bound, so the good slot is 0 or 1.
        goodAnswerIndex = Random.Range(0, 2);
        badAnswerIndex = (goodAnswerIndex == 0) ? 1 : 0;
        answers[goodAnswerIndex].setCurrentSpriteIndex(goodQuestionIndex);

        List<int> tmpb = new List<int>();
        // Every list holds a value other than the index that selects it, so the loop below always
        // ends; for question 3 the list is {3, 5}, so the wrong answer is always 5.
        if(goodQuestionIndex == 1 || goodQuestionIndex == 6)
        {
            tmpb.Add(1);
            tmpb.Add(4);
            tmpb.Add(6);
        }
        else if(goodQuestionIndex == 4)
        {
            tmpb.Add(1);
            tmpb.Add(2);
            tmpb.Add(4);
            tmpb.Add(6);
            tmpb.Add(7);
            tmpb.Add(8);
        }
        else if(goodQuestionIndex == 3)
        {
            tmpb.Add(3);
            tmpb.Add(5);
        }
        else
        {
            tmpb.Add(0);
            tmpb.Add(1);
            tmpb.Add(2);
            tmpb.Add(3);
            tmpb.Add(4);
            tmpb.Add(5);
            tmpb.Add(6);
            tmpb.Add(7);
            tmpb.Add(8);
        }

        int tmpb2;
        do
        {
            tmpb2 = Random.Range(0, tmpb.Count);
        } while (tmpb[tmpb2] == goodQuestionIndex);

        answers[badAnswerIndex].setCurrentSpriteIndex(tmpb[tmpb2]);

        // On the first question the drop and the clock wait for the HUD-closing click in Update;
        // on later questions the clock starts once ali reaches aliArriveYCoord.
        if(!isGameJustStarted)
        {
            ali.DOMoveY(aliArriveYCoord, aliMoveSpeed*0.5f).SetEase(Ease.Linear).OnComplete(() => { clockArrow.DORotate(new Vector3(0, 0, -360), startingClockTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(RanOutOfTime); });            
        }
    }

    /// <summary>
    /// Runs when the clock arrow completes its turn. The timed-out question does not raise asked,
    /// so it does not count toward toAsk, and the clock keeps its current length.
    /// </summary>
    private void RanOutOfTime()
    {
        canClick = false;
        Debug.Log("RAN OUT OF TIME");
        // After the last life is lost the game ends here, with no new question.
        if (lifeHud.decreaseLifes() == 0)
        {
            canClick = false;
            canClickAnswer = false;
            clockArrow.DOKill();
            Debug.Log("END GAME BAD");
            die(0);
            return;
        }

        // ali is not moved back here, so putQ's drop starts from wherever ali stands.
        isHudOpen = false;
        hud.position = hudButton.transform.position;
        hud.localScale = Vector3.zero;
        canClickAnswer = true;
        canClick = false;
        clockArrow.rotation = Quaternion.identity;
        putQ();
    }

    // Update is called once per frame
    void Update()
    {
        if (!canClick)
            return;
        
        if (Input.GetMouseButtonDown(0))
        {
            if (isHudOpen)
            {
                canClick = false;
                isHudOpen = false;
                sManager.Play(clickFXClip);
                hud.DOScale(Vector3.zero, hudMoveSpeed).SetEase(Ease.Linear);
                hud.DOMove(hudButton.transform.position, hudMoveSpeed).SetEase(Ease.Linear).OnComplete(() => {                    
                    ali.DOMoveY(aliArriveYCoord, aliMoveSpeed*0.5f).SetEase(Ease.Linear).OnComplete(StartRound); 
                });
            }
        }
    }

    private void StartRound()
    {
        canClick = true;
        canClickAnswer = true;
        // Only the first question starts the clock here; on later questions putQ has already
        // started it, so closing the HUD again does not restart it.
        if (isGameJustStarted)
        {
            isGameJustStarted = false;
            clockArrow.DORotate(new Vector3(0, 0, -360), startingClockTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(RanOutOfTime);
        }
    }
}
