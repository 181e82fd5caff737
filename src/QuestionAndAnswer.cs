/*
 * Plays a timed quiz against a computer opponent called Ali. For each question, putQ picks a
 * question sprite and the slot of the correct answer, and slides the panels in. StartRound then
 * starts the clock and schedules Ali's button press at a random time. Whoever presses the red
 * button first answers. A miss hands a second chance on the same question to the other side. A
 * player miss costs a life, and so does a timeout. Each correct answer adds pointsToGive to that
 * side's score. After toAsk questions, the game ends with die(1) if the player's score is at least
 * Ali's, and with die(0) otherwise.
 */
using UnityEngine;
using System;
using SelbeRio.Sound;
using SelbeRio.Visual;
using System.Collections.Generic;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using DG.Tweening;

public class QuestionAndAnswer : MainGameScript
{
    public LifeHUD lifeHud;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;
    public ParticleSystemCleaner goodEffectPrefab;
    public SimpleSpriteSequence aliHead;
    public SimpleSpriteSequence question;
    public SimpleSpriteSequence[] answers;
    public MultiDimensionalSpriteArray[] answerSequences;
    public Transform aliHandTransform;
    public GameObject redButton;
    public Transform redButtonTransform;
    public SimpleSpriteSequence[] aliScoreNumbers;
    public SimpleSpriteSequence[] playerScoreNumbers;
    public SimpleSpriteSequence playerLightBulb;
    public SimpleSpriteSequence aliLightBulb;
    public Transform clockArrow;
    public float redButtonYMoveAmount = 0.5f;
    public float clockTime = 60f;
    public float aliReactionTimeMin = 20f;
    public float aliReactionTimeMax = 60f;
    public Vector3 answerBoxShrinkScale;
    public float questionPanelX = -6.34f;
    public float answerPanelsX = 6.37f;
    public int pointsToGive = 600;

    public bool canClick = false;
    public bool canRedButtonClick = false;
    /// <summary>
    /// The number of questions per game, compared in EndTurn against `asked`, which putQ
    /// increments.
    /// </summary>
    public int toAsk = 7;

    private int asked = 0;
    private int currentQuestionIndex = 0;
    private int goodAnswerIndex = 0;
    private Randomizer rndQuestion;
    private Randomizer rndAnswer;
    private float redButtonInitialY;
    private float aliHandInitialY;
    private float answersOutOfScreenX;
    private float questionOutOfScreenX;
    /// <summary>
    /// The answer slot the player missed, which Ali must avoid on the second chance. A value of -1
    /// means none.
    /// </summary>
    private int badPlayerAnswer = -1;
    private List<SimpleSpriteSequence> alreadyClicked;
    private int playerScore = 0;
    private int aliScore = 0;
    private int aliAnswerIndex;
    /// <summary>
    /// True once one side has missed and the other side is answering the same question. It covers
    /// both Ali's second chance and the player's.
    /// </summary>
    private bool isAliPayBackTurn;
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

        foreach (SimpleSpriteSequence answer in answers)
        {
            answer.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += AnswerClicked;
        }
        redButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += RedButtonClicked;

        rndQuestion = new Randomizer(question.sprites);
        // The range for goodAnswerIndex comes from the sprite count of the first answer sequence.
        rndAnswer = new Randomizer(answerSequences[0][0].sprites);

        redButtonInitialY = redButtonTransform.position.y;
        aliHandInitialY = aliHandTransform.position.y;
        // These start positions are the off-screen spots. EndTurn snaps the panels back to them,
        // and AliTurn slides the losing answers out to them.
        answersOutOfScreenX = answers[0].transform.position.x;
        questionOutOfScreenX = question.transform.position.x;

        putQ();
    }

    void RedButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.Clicked && canRedButtonClick)
        {
            // Drops the pending AliPressButton, so Ali cannot press after the player has won the
            // button.
            CancelInvoke();
            canRedButtonClick = false;
            sManager.Play(clickFXClip);
            redButtonTransform.DOMoveY(redButtonTransform.position.y - redButtonYMoveAmount, 0.1f).SetEase(Ease.Linear).OnComplete(delegate
            {
                playerLightBulb.setCurrentSpriteIndex(1);
            });
            // Starts 0.11 s later, after the 0.1 s press-down tween has ended. PlayerTurn enables
            // answering only once the button is back up.
            redButtonTransform.DOMoveY(redButtonInitialY, 0.1f).SetEase(Ease.Linear).SetDelay(0.11f).OnComplete(PlayerTurn);
        }
    }

    void PlayerTurn()
    {
        aliHead.setCurrentSpriteIndex(1);
        canClick = true;
    }

    void AnswerClicked(SimpleSpriteSequence target, MouseEventType type)
    {
        // alreadyClicked stops the same wrong panel from costing a second life within one
        // question.
        if (type == MouseEventType.Clicked && canClick && !alreadyClicked.Contains(target))
        {
            canClick = false;
            int indexOfButton = Array.IndexOf(answers, target);
            if (indexOfButton == goodAnswerIndex)
            {
                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);
                // Stopping the clock tween keeps RanOutOfTime from firing after a correct answer.
                clockArrow.DOKill();
                playerScore += pointsToGive;
                UpdateScoreSequences(playerScoreNumbers, playerScore);
                ParticleSystemCleaner pSCleaner = Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity) as ParticleSystemCleaner;
                // The turn ends only when the effect reports it is done.
                pSCleaner.ParticleSystemDone += GoodEffectDone;
            }
            else
            {
                Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);
                alreadyClicked.Add(target);
                if (lifeHud.decreaseLifes() == 0)
                {
                    CancelInvoke();
                    Debug.Log("END GAME BAD");
                    die(0);
                    return;
                }
                else
                {
                    // The player's first miss in a question hands a second chance to Ali after 1
                    // s. A miss on the player's own second chance ends the turn instead.
                    if (!isAliPayBackTurn)
                    {
                        canRedButtonClick = false;
                        canClick = false;
                        badPlayerAnswer = indexOfButton;
                        Invoke("AliPayBack", 1.0f);
                        return;
                    }
                    else
                    {
                        clockArrow.DOKill();
                        Invoke("EndTurn", 1.0f);
                    }
                }
            }
        }
    }

    void AliPayBack()
    {
        playerLightBulb.setCurrentSpriteIndex(0);
        isAliPayBackTurn = true;
        AliPressButton();
    }

    void GoodEffectDone(ParticleSystemEvent target)
    {
        EndTurn();
    }

    private void UpdateScoreSequences(SimpleSpriteSequence[] scoreNumbers, int score)
    {
        // Each digit sprite shows one digit of the score, the last one the units, so a score of
        // 600 on four digits shows 0600.
        for (int i = scoreNumbers.Length - 1; i >= 0; i--)
        {
            scoreNumbers[i].setCurrentSpriteIndex(score % 10);
            score /= 10;
        }
    }

    void putQ()
    {
        asked++;
        alreadyClicked = new List<SimpleSpriteSequence>();
        isAliPayBackTurn = false;
        playerLightBulb.setCurrentSpriteIndex(0);
        aliLightBulb.setCurrentSpriteIndex(0);
        //putQuestion
        if (!rndQuestion.randomRule.hasNumbersLeft())
            rndQuestion.randomRule.Reset();
        currentQuestionIndex = rndQuestion.getRandom(false);
        question.setCurrentSpriteIndex(currentQuestionIndex);
        Debug.Log("currentQuestionIndex: " + currentQuestionIndex);
        //randomize goodIndex
        if (!rndAnswer.randomRule.hasNumbersLeft())
            rndAnswer.randomRule.Reset();
        goodAnswerIndex = rndAnswer.getRandom(false);
        Debug.Log("goodAnswerIndex: " + goodAnswerIndex);
        //put answers
        List<int> badRandoms = new List<int>();
        for (int i = 0; i < answers.Length; i++)
        {
            
            // Every panel shows the sprite for the current question, and its inner sequence then
            // selects the correct variant (sprite 0) or a wrong one.
            answers[i].setCurrentSpriteIndex(currentQuestionIndex);
            if (i == goodAnswerIndex)
            {
                answerSequences[goodAnswerIndex][currentQuestionIndex].setCurrentSpriteIndex(0);
                continue;
            }
            
            int bad;
            do
            {
                // Range(1, 3) on integers yields 1 or 2. Rejecting repeats gives each wrong slot a
                // different variant.
                bad = UnityEngine.Random.Range(1, 3);
            } while (badRandoms.Contains(bad));
            badRandoms.Add(bad);
            answerSequences[i][currentQuestionIndex].setCurrentSpriteIndex(bad);
        }
        //tween the panels in
        foreach (SimpleSpriteSequence answer in answers)
        {
            answer.transform.DOMoveX(answerPanelsX, 1f).SetEase(Ease.Linear);
        }
        // The clock and Ali's countdown start only once the question panel has arrived.
        question.transform.DOMoveX(questionPanelX, 1f).SetEase(Ease.Linear).OnComplete(StartRound);
    }

    void StartRound()
    {
        canRedButtonClick = true;
        clockArrow.rotation = Quaternion.identity;
        // The arrow makes one full turn over clockTime seconds, and RanOutOfTime runs when the
        // turn completes. FastBeyond360 lets the rotation go the full 360 degrees.
        clockArrow.DORotate(new Vector3(0f, 0f, -360f), clockTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(RanOutOfTime);
        //start ali countdown
        float tempAliTime = UnityEngine.Random.Range(aliReactionTimeMin, aliReactionTimeMax);
        // With the defaults, Ali presses between 20 and 60 seconds after the round starts.
        Invoke("AliPressButton", tempAliTime);
    }

    void AliPressButton()
    {
        canRedButtonClick = false;
        canClick = false;
        sManager.Play(clickFXClip);
        // On a second chance the clock is killed and no hand animation plays. On a normal press
        // the clock is only paused, so StartPlayerPayBack can resume it.
        if (isAliPayBackTurn)
        {
            clockArrow.DOKill();
            aliLightBulb.setCurrentSpriteIndex(1);
            AliTurn();
        }
        else
        {
            clockArrow.DOPause();
            //play animation and aftger stop invoke it
            float yAmount = redButtonYMoveAmount * 0.5f;
            aliHandTransform.DOMoveY(aliHandTransform.position.y + yAmount, 0.1f).SetEase(Ease.Linear);
            aliHandTransform.DOMoveY(aliHandInitialY - yAmount, 0.2f).SetEase(Ease.Linear).SetDelay(0.11f).OnComplete(delegate
            {
                aliLightBulb.setCurrentSpriteIndex(1);
            });
            aliHandTransform.DOMoveY(aliHandInitialY, 0.1f).SetEase(Ease.Linear).SetDelay(0.32f).OnComplete(AliTurn);
        }
    }

    void AliTurn()
    {
        aliHead.setCurrentSpriteIndex(2);
        //bring answers boxes closer
        float delay = 0f;
        float shrinkTime = 0.3f;
        foreach (SimpleSpriteSequence answer in answers)
        {
            answer.transform.DOScale(answerBoxShrinkScale, shrinkTime).SetEase(Ease.Linear).SetDelay(delay);
            delay += shrinkTime;
            
            answer.transform.DOScale(Vector3.one, shrinkTime).SetEase(Ease.Linear).SetDelay(delay);
            delay += shrinkTime;
        }

        if (isAliPayBackTurn)
        {
            do
            {
                // Ali picks from slots 0 to 2. On a second chance it redraws until it avoids the
                // player's missed slot, then clears that slot.
                aliAnswerIndex = UnityEngine.Random.Range(0, 3);
            } while (aliAnswerIndex == badPlayerAnswer);
            badPlayerAnswer = -1;
        }
        else
        {
            aliAnswerIndex = UnityEngine.Random.Range(0, 3);
        }

        for (int i = 0; i < answers.Length; i++)
        {
            if (i == aliAnswerIndex)
                continue;
            answers[i].transform.DOMoveX(answersOutOfScreenX, 1f).SetEase(Ease.Linear).SetDelay(delay);
        }

        Invoke("CheckAliAnswer", delay + 1f);
    }

    void CheckAliAnswer()
    {
        if (aliAnswerIndex == goodAnswerIndex)
        {
            // Clears anything still pending before EndTurn is scheduled.
            CancelInvoke();
            Debug.Log("ALI GOOD CLICK");
            clockArrow.DOKill();
            sManager.Play(goodFXClip);
            aliScore += pointsToGive;
            UpdateScoreSequences(aliScoreNumbers, aliScore);
            // Unlike the player's effect, nothing listens here, so the turn end is timed by
            // Invoke.
            Instantiate(goodEffectPrefab, answers[aliAnswerIndex].transform.position, Quaternion.identity);
            Invoke("EndTurn", 2f);
        }
        else
        {
            Debug.Log("ALI BAD CLICK");
            sManager.Play(badFXClip);
            aliHead.setCurrentSpriteIndex(1);
            if (!isAliPayBackTurn)
            {
                // Stops the slide-out tweens and brings all panels back so the player can take the
                // second chance.
                isAliPayBackTurn = true;
                foreach (SimpleSpriteSequence answer in answers)
                {
                    answer.transform.DOKill();
                    answer.transform.DOMoveX(answerPanelsX, 1f).SetEase(Ease.Linear);
                }
                Invoke("StartPlayerPayBack", 1f);
            }
            else
            {
                Invoke("EndTurn", 2f);
            }
        }
    }

    void StartPlayerPayBack()
    {
        aliLightBulb.setCurrentSpriteIndex(0);
        playerLightBulb.setCurrentSpriteIndex(1);
        canRedButtonClick = false;
        canClick = true;
        // Resumes the clock that AliPressButton paused.
        clockArrow.DOPlay();
    }
    void EndTurn()
    {
        aliHead.setCurrentSpriteIndex(0);
        if (asked >= toAsk)
        {
            // A tie counts as a win for the player.
            if (playerScore >= aliScore)
            {
                Debug.Log("END GAME GOOD");
                die(1);
            }
            else
            {
                Debug.Log("END GAME BAD");
                die(0);
            }
            return;
        }
        // The panels snap off-screen so that putQ can slide them in again.
        question.transform.position = new Vector3(questionOutOfScreenX, question.transform.position.y, 0f);
        foreach (SimpleSpriteSequence answer in answers)
        {
            answer.transform.position = new Vector3(answersOutOfScreenX, answer.transform.position.y, 0f);
        }
        putQ();
    }

    void RanOutOfTime()
    {
        Debug.Log("RAN OUT OF TIME");
        sManager.Play(badFXClip);
        // A timeout costs a life and ends the question without an answer: no one may still
        // answer it or press for it, and EndTurn moves on or, after the last one, ends the game.
        if (lifeHud.decreaseLifes() == 0)
        {
            canClick = false;
            CancelInvoke();
            Debug.Log("END GAME BAD");
            die(0);
            return;
        }
        else
        {
            canClick = false;
            CancelInvoke();
            EndTurn();
        }
    }
}
