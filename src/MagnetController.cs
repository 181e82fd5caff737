/*
 * Runs a magnet that is toggled by clicking its button sprite, where frame 0 means off and frame 1
 * means on. Turning it on activates the effect zone and starts blinking the lights. While it is
 * on, any collider whose name contains "ball" that enters the zone has its Y position frozen, and
 * that body is remembered so switching off can release it. Switching off stops the blinking, hides
 * the lights and the zone, and clears the ball's constraints.
 */
using UnityEngine;
using System.Collections;
using SelbeRio.Visual;
using SelbeRio.Events;
using System;
using System.Collections.Generic;

public class MagnetController : MonoBehaviour
{

    public SimpleSpriteSequence button;
    public GameObject[] lights;
    public GameObject effectZone;

    private Rigidbody2D ballRigidBody2D;
    private Coroutine lightsCoroutine;

    public float blinkLightsSpeed = 0.2f;

    /// <summary>
    /// Loop condition for BlinkLights. It is cleared before StopCoroutine when switching off.
    /// </summary>
    private bool isMagnetOn;

    // Use this for initialization
    void Start()
    {
        effectZone.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += MagnetZoneEntered;

        button.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += ButtonClicked;
    }

    private void ButtonClicked(SimpleSpriteSequence target, MouseEventType type)
    {
        if (type == MouseEventType.Click)
        {
            int index = (int)target.CurrentSpriteIndex;

            if (index == 0)
            {
                effectZone.SetActive(true);
                target.setCurrentSpriteIndex(1);
                isMagnetOn = true;
                lightsCoroutine = StartCoroutine(BlinkLights());
            }
            else
            {
                isMagnetOn = false;
                if (lightsCoroutine != null)
                {
                    StopCoroutine(lightsCoroutine);
                    lightsCoroutine = null;
                }
                foreach (var light in lights)
                {
                    light.SetActive(false);
                }
                effectZone.SetActive(false);
                target.setCurrentSpriteIndex(0);
                if (ballRigidBody2D != null)
                {
                    // Setting None clears every constraint on the ball, not only the Y freeze
                    // added in MagnetZoneEntered.
                    ballRigidBody2D.constraints = RigidbodyConstraints2D.None;
                    ballRigidBody2D = null;
                }
            }
        }
    }

    private void MagnetZoneEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        // The on/off state is read from the button's sprite frame here rather than from
        // isMagnetOn.
        if (button.CurrentSpriteIndex == 0) return;

        if (other.name.Contains("ball"))
        {
            ballRigidBody2D = other.attachedRigidbody;
            if (ballRigidBody2D.constraints != RigidbodyConstraints2D.FreezePositionY)
            {
                ballRigidBody2D.constraints = RigidbodyConstraints2D.FreezePositionY;
            }
        }
    }

    private IEnumerator BlinkLights()
    {
        while (isMagnetOn)
        {
            foreach (var light in lights)
            {
                // Each light flips independently, so lights that start in different states
                // alternate.
                light.SetActive(!light.activeSelf);
            }
            yield return new WaitForSeconds(blinkLightsSpeed);
        }
    }
}
