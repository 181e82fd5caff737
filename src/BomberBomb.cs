/*
 * Runs a bomb that sits on a pad, waits explodeDelay seconds from Start and then explodes. The
 * explosion walks up to `length` pads in each of the four directions from currentParent, using the
 * grid's neighbour getters. In each direction the flame stops before a Gray pad, and it stops
 * after including a Green pad. Every pad the flame reaches is set on fire, and the characters on
 * those pads and on the bomb's own pad are killed. A coroutine then hides the sprite and raises
 * BombDone, turns the reached Green pads into Open ones, clears the fire flags and destroys the
 * bomb.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelbeRio.Visual;
public class BomberBomb : MonoBehaviour {

    public ParticleSystem explosionEmitter;
    public ParticleSystem flameUp;
    public ParticleSystem flameDown;
    public ParticleSystem flameLeft;
    public ParticleSystem flameRight;
    public GameObject bombSprite;
    public PadGrid grid;
    public BomberPad currentParent;

    public int length = 3;
    public float burnDelay = 0.4f;
    public float hideBombDelay = 0.2f;
    public float destroyDelay = 0.6f;
    public float explodeDelay = 3f;
    public event UnityEngine.Events.UnityAction ExplodeSound;
    public event UnityEngine.Events.UnityAction BombDone;

    /// <summary>
    /// Takes a pad and returns one of its neighbours, matching grid.getAbove, getBelow, getToLeft
    /// and getToRight, so one walk routine can serve all four directions.
    /// </summary>
    delegate BomberPad DirectionDelegate(BomberPad pad);

    // Use this for initialization
    void Start () {
        StartCoroutine(delyaExplosion());
    }
	
    private IEnumerator delyaExplosion()
    {
        yield return new WaitForSeconds(explodeDelay);
        Explode();
    }

    private void Explode()
    {
        if (ExplodeSound != null)
            ExplodeSound();

        // The order here must match the order of the flame lists added below, because index i
        // pairs each flame list with its particle system.
        ParticleSystem[] directions = new ParticleSystem[] { flameUp, flameDown, flameLeft, flameRight };
        List<List<BomberPad>> flames = new List<List<BomberPad>>();
        flames.Add(getFlameLength(grid.getAbove));
        flames.Add(getFlameLength(grid.getBelow));
        flames.Add(getFlameLength(grid.getToLeft));
        flames.Add(getFlameLength(grid.getToRight));
        for (int i = 0; i < flames.Count; i++)
        {
            if (flames[i].Count == 0)
            {
                ParticleSystem.EmissionModule emission = directions[i].emission;
                emission.enabled = false;
            }else
            {
                //change the velocity of the particles according to the number the flame travelled
                ParticleSystem.MainModule main = directions[i].main;
                // The particle speed grows with the reach, so a flame that covers 3 pads gets a
                // start speed of 6.
                main.startSpeed = 2f * flames[i].Count;
            }
            directions[i].gameObject.SetActive(true);
        }
        

        //do kill every pad in the flam range
        foreach (List<BomberPad> direction in flames)
        {
            foreach(BomberPad currentPad in direction)
            {
                BomberCharacter[] characters = currentPad.getCharacters();
                // The fire flag stays set until doFinalize clears it, hideBombDelay plus burnDelay
                // seconds later.
                currentPad.hasFire = true;
                if (characters.Length > 0)
                {
                    foreach (BomberCharacter character in characters)
                    {
                        character.Kill();
                    }
                }
            }
        }
        //do kill the current pad characters
        if (currentParent.getCharacters().Length > 0)
        {
            foreach (BomberCharacter character in currentParent.getCharacters())
            {
                character.Kill();
            }
        }
        // The coroutine gets the same lists, so it clears fire and opens Green pads on exactly the
        // pads that burned.
        StartCoroutine(doFinalize(flames));
        explosionEmitter.gameObject.SetActive(true);
    }

    private IEnumerator doFinalize(List<List<BomberPad>> flames)
    {
        yield return new WaitForSeconds(hideBombDelay);
        bombSprite.SetActive(false);
        if (BombDone != null)
            BombDone();
        yield return new WaitForSeconds(burnDelay);
        foreach (List<BomberPad> direction in flames)
        {
            foreach (BomberPad currentPad in direction)
            {
                // Green pads turn Open only after burnDelay. While the flame is burning they still
                // count as stoppers for any other walk.
                if (currentPad.padType == BomberPad.PadType.Green)
                    currentPad.padType = BomberPad.PadType.Open;
            }
        }

        foreach (List<BomberPad> direction in flames)
        {
            foreach (BomberPad currentPad in direction)
            {
                currentPad.hasFire = false;
            }
        }
        yield return new WaitForSeconds(destroyDelay);
        Destroy(gameObject);
    }
    
    /// <summary>
    /// For example, with length 3 and the pads above being Open, Green and Open, the walk returns
    /// the first two pads. If the first pad is Gray, the list comes back empty.
    /// </summary>
    private List<BomberPad> getFlameLength(DirectionDelegate directionGetter)
    {
        List<BomberPad> returner = new List<BomberPad>();
        BomberPad current = currentParent;
        for(int i = 0; i < length; i++)
        {
            current = directionGetter(current);
            if (current != null)
            {
                if(current.padType != BomberPad.PadType.Gray)
                {
                    returner.Add(current);
                    if (current.padType == BomberPad.PadType.Green)
                        break;
                }else
                {
                    break;
                }
            }
        }
        return returner;
    }
}
