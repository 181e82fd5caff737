/*
 * Runs one ball-and-bucket level: clicking the ball area makes the hand controller push the ball,
 * a ball reaching the bucket's trigger raises TheIncredibleMachineLevelDone(1), and a ball hitting
 * the bottom wall costs one of the level's balls and resets ball and hand after a second. Sounds
 * and life loss are not handled here; they are reported through DoSound with codes 0 (miss), 1
 * (caught), 2 (click) and 3 (all balls lost), which a listener maps to effects.
 */
using SelbeRio.Events;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class TheIncredibleMachine : MonoBehaviour
{

    public GameObject bucketBottom;
    public GameObject bottomWall;
    public GameObject ballClickableEmptyObject;
    public Rigidbody2D ballRigidBody2D;
    public HandController handController;
    public Rigidbody2D handRigidbody2D;
    public GameObject[] remainingBalls;
    /// <summary>
    /// Counts down on each miss; when it reaches 0, code 3 is raised and it refills to 5.
    /// </summary>
    public int remainingLifeBalls = 5;

    public bool canClick;

    Vector3 ballInitialPosition;
    Vector3 handInitialPosition;


    void Start()
    {
        // Starting positions saved for ResetLevel and the Space-key reset.
        ballInitialPosition = ballRigidBody2D.transform.position;
        handInitialPosition = handRigidbody2D.transform.position;
        //lock the ball, clicking makes the hand push it down
        ballRigidBody2D.simulated = false;

        bucketBottom.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += BucketBottomReached;
        bottomWall.GetOrAddComponent<ColliderEventSystem>().ColliderEntered += BottomWallReached;
        ballClickableEmptyObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += BallClicked;

        putQ();
    }

    private void BallClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
            if (canClick)
                handController.HandPushed();
    }

    public event UnityAction<int> DoSound;

    /// <summary>
    /// Raises code 2 so a listener can play the click sound.
    /// </summary>
    public void DoClickSound()
    {
        if (DoSound != null)
            DoSound(2);
    }

    /// <summary>
    /// Hides every marker, then shows the first balls of them; balls must not exceed
    /// remainingBalls.Length.
    /// </summary>
    public void ShowRemainingBalls(int balls)
    {
        for (int i = 0; i < remainingBalls.Length; i++)
            remainingBalls[i].SetActive(false);
        for (int i = 0; i < balls; i++)
            remainingBalls[i].SetActive(true);
    }


    public void BottomWallReached(ColliderEventSystem eventTarget, Collider2D other)
    {
        // Matched by substring of the collider's name, so any object whose name contains "ball"
        // counts.
        if (other.name.Contains("ball"))
        {
            //if bottom wall is reached, ball is not caught, lose one life, reset level
            bottomWall.GetOrAddComponent<ColliderEventSystem>().ColliderEntered -= BottomWallReached;
            // The handler was removed so further contacts during the one-second wait can't start a
            // second reset; ResetLevel adds it back.
            Debug.Log("BOTTOM REACHED, TAKE ONE LIFEBALL");
            if (DoSound != null)
                DoSound(0);
            StartCoroutine(ResetLevel());
        }
    }

    IEnumerator ResetLevel()
    {
        yield return new WaitForSeconds(1);
        remainingLifeBalls--;
        if (remainingLifeBalls <= 0)
        {
            Debug.Log("ALL BALLS LOST, TAKE LIFE");
            if (DoSound != null)
                DoSound(3);
            remainingLifeBalls = 5;
        }
        //move all objs to init positions
        ballRigidBody2D.simulated = false;
        // The ball leaves the simulation again, as in Start, until the hand pushes it.
        ballRigidBody2D.velocity = Vector2.zero;

        // The hand goes back to kinematic at its start point and its controller accepts clicks
        // again.
        handRigidbody2D.isKinematic = true;
        handRigidbody2D.transform.position = handInitialPosition;
        handRigidbody2D.gameObject.GetComponent<HandController>().canClick = true;

        ballRigidBody2D.transform.position = ballInitialPosition;

        //then put Q, also = restore bottom wall catching properties
        bottomWall.GetOrAddComponent<ColliderEventSystem>().ColliderEntered += BottomWallReached;
        putQ();
    }


    public event UnityAction<int> TheIncredibleMachineLevelDone;

    public void BucketBottomReached(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.name.Contains("ball"))
        {
            //if ball reached bucket bottom, ball is caught (this event is triggered when ball enters trigger collider)
            Debug.Log("BALL LANDED IN BUCKET! LOAD NEXT LEVEL");
            if (DoSound != null)
                DoSound(1);

            // Both handlers are removed so the caught ball can't score twice or count as a miss
            // while the next level loads.
            bottomWall.GetOrAddComponent<ColliderEventSystem>().ColliderEntered -= BottomWallReached;
            bucketBottom.GetOrAddComponent<ColliderEventSystem>().TriggerEntered -= BucketBottomReached;

            if (TheIncredibleMachineLevelDone != null)
                TheIncredibleMachineLevelDone(1);
        }
    }

    private void putQ()
    {
        ShowRemainingBalls(remainingLifeBalls);
        canClick = true;
    }

    void Update()
    {
        // Puts ball and hand back like ResetLevel, but costs no ball and also clears the ball's
        // constraints.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            canClick = true;
            ballRigidBody2D.constraints = RigidbodyConstraints2D.None;

            ballRigidBody2D.simulated = false;
            ballRigidBody2D.velocity = Vector2.zero;
            ballRigidBody2D.transform.position = ballInitialPosition;

            handRigidbody2D.isKinematic = true;
            handRigidbody2D.transform.position = handInitialPosition;
            handRigidbody2D.gameObject.GetComponent<HandController>().canClick = true;
        }
    }
}
