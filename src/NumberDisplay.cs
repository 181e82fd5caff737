/*
 * Drives a three-digit sprite counter and an indicator light, where each digit's sprite index is
 * the digit's value. setNumber and getNumber convert between an int and the three digit indices.
 * blinkLight and blinkNumber start coroutines and return how long they will run, so callers can
 * wait exactly that long. The running light blink is tracked, so setLight or a new blink stops it
 * before changing the bulb.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelbeRio.Visual;

public class NumberDisplay : MonoBehaviour
{
    public SimpleSpriteSequence lightBulb;
    public SimpleSpriteSequence[] numbers;

    private Coroutine currentBlink;
    private float blinkDelay = 0.25f;

    public void setNumber(int number)
    {
        // Pads to three characters, e.g. 7 becomes "007", so character i drives numbers[i]; this
        // needs numbers to have no more entries than the padded text has characters.
        string numText = number.ToString();
        while (numText.Length < 3)
            numText = "0" + numText;
        for (int i = 0; i < numbers.Length; i++)
        {
            numbers[i].setCurrentSpriteIndex(int.Parse(numText[i].ToString()));
        }
    }

    public void setLight(int state)
    {
        if (currentBlink != null)
            StopCoroutine(currentBlink);
        lightBulb.setCurrentSpriteIndex(state);
    }

    public int getNumber()
    {
        // Inverse of setNumber: digit indices 1, 2, 3 give 1*100 + 2*10 + 3 = 123.
        return (int)numbers[0].CurrentSpriteIndex * 100 + (int)numbers[1].CurrentSpriteIndex * 10 + (int)numbers[2].CurrentSpriteIndex;
    }

    public float blinkLight(int times)
    {
        if (currentBlink != null)
            StopCoroutine(currentBlink);
        currentBlink = StartCoroutine(doBlinkLight(times));
        // Total blink time, e.g. 8 toggles at 0.25 s each is 2 s.
        return blinkDelay * times;
    }

    public float blinkNumber(int number, GameObject result)
    {
        SimpleSpriteSequence digit = null;
        int times = 8;
        foreach (SimpleSpriteSequence n in numbers)
        {
            if (n.CurrentSpriteIndex == number)
            {
                digit = n;
                break;
            }
        }
        StartCoroutine(doBlinkDigit(digit.CurrentSprite.GetComponent<SpriteRenderer>(), times, result));
        return times * blinkDelay;
    }

    private IEnumerator doBlinkDigit(SpriteRenderer digit, int times, GameObject result)
    {
        result.SetActive(true);
        for (int i = 0; i < times; i++)
        {
            Color targetColor = Color.white;
            targetColor.a = digit.color.a == 1 ? 0.5f : 1;
            digit.color = targetColor;
            result.SetActive(!result.activeSelf);            
            yield return new WaitForSeconds(blinkDelay);
        }
    }


    private IEnumerator doBlinkLight(int times)
    {
        for (int i = 0; i < times; i++)
        {
            // Each step toggles the bulb between sprites 0 and 1, so an even count ends on the
            // starting sprite.
            lightBulb.setCurrentSpriteIndex(lightBulb.CurrentSpriteIndex == 0 ? 1 : 0);
            yield return new WaitForSeconds(blinkDelay);
        }
    }
}
