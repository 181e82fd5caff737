/*
 * Starts the run. The hand waits as a kinematic body until clicked, then turns dynamic, gets a
 * rightward push of pushForce and switches on the ball's physics. Any collision afterwards stops
 * the hand.
 */
using UnityEngine;
using SelbeRio.Events;

public class HandController : MonoBehaviour
{
    public TheIncredibleMachine mainScript;
    public Rigidbody2D thisRigidbody2D;
    public float pushForce = 5;

    public bool canClick = true;

    void Start()
    {
        thisRigidbody2D.isKinematic = true;
        gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += HandClicked;
        gameObject.GetOrAddComponent<ColliderEventSystem>().ColliderEntered += HandColliderEntered;
    }

    private void HandColliderEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        thisRigidbody2D.velocity = Vector3.zero;
    }

    private void HandClicked(GameObject target, SelbeRio.Events.MouseEventType type)
    {
        if (type == MouseEventType.Click && canClick)
        {
            HandPushed();
        }
    }

    public void HandPushed()
    {
        // Both flags are cleared first, so neither another push nor ElementController dragging can
        // happen once the run begins.
        canClick = false;
        mainScript.canClick = false;
        mainScript.DoClickSound();
        mainScript.ballRigidBody2D.simulated = true;
        thisRigidbody2D.isKinematic = false;
        thisRigidbody2D.AddForce(Vector2.right * pushForce);
    }
}
