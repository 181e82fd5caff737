/*
 * Plays one volcano's eruption as a coroutine: smoke for 2 s, then, with probability
 * explodeChance, an explosion, a lava flow 1.5 s later and cleanup 4 s after that, raising
 * ExplodeDone. Otherwise the smoke simply turns off. isExploding marks the clickable window, and
 * explosionClicked records whether the player hit it.
 */
using System.Collections;
using System.Collections.Generic;
using SelbeRio.Events;
using SelbeRio.Sound;
using SelbeRio;
using SelbeRio.GameUtil;
using UnityEngine;
using UnityEngine.Events;

public class VolcanoMole : MonoBehaviour
{
    public bool isExploding;

	public ParticleSystemEvent smoke;
	public ParticleSystemEvent explosion;
	public ParticleSystemEvent flow;

	public bool explosionClicked = false;

	public float explodeChance = 0.5f;

	public event UnityAction<VolcanoMole> ExplodeDone;

    public void Explode()
	{
		explosionClicked = false;

		StartCoroutine (doExplode ());
    }

	IEnumerator doExplode()
	{
		smoke.gameObject.SetActive (true);
		smoke.attachedParticleSystem.Play ();

		yield return new WaitForSeconds (2f);

		// Random.value lies in [0, 1], so explodeChance = 0.5 erupts about half the time.
		if (Random.value <= explodeChance) 
		{
			isExploding = true;
			// Clears any click made during the smoke, so only a click during the eruption counts.
			explosionClicked = false;
			explosion.gameObject.SetActive (true);
			explosion.attachedParticleSystem.Play ();

			yield return new WaitForSeconds (1.5f);

			flow.gameObject.SetActive (true);
			flow.attachedParticleSystem.Play ();

			yield return new WaitForSeconds (4f);

			smoke.gameObject.SetActive (false);
			explosion.gameObject.SetActive (false);
			flow.gameObject.SetActive (false);
			isExploding = false;
			// Raised only after a real eruption; smoke that fizzles raises nothing and costs no
			// life.
			if (ExplodeDone != null) {
				ExplodeDone (this);
			}

		} 
		else 
		{
            smoke.gameObject.SetActive(false);
            explosionClicked = false;
        }
	}
}
