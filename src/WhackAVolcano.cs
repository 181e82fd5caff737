/*
 * Runs a whack-a-volcano game in which a self-restarting coroutine starts a random, non-erupting
 * volcano after each interval. Clicking a volcano during its eruption takes a photo that shows the
 * next picture in color. Clicking at any other time, or letting an eruption end unclicked, costs a
 * life. Once every picture is photographed die(1) is called, and at zero lives die(0). canClick
 * and takingPhoto block input and spawning while a photo animation runs.
 */
using System.Collections;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Events;
using SelbeRio;
using UnityEngine;
using SelbeRio.Visual;
using UnityStandardAssets.ImageEffects;
using DG.Tweening;

public class WhackAVolcano : MainGameScript
{
	/// <summary>
	/// Range in seconds for the random gap between eruptions; the first gap is the fixed 2 s set in
	/// Start.
	/// </summary>
	public float minInterva = 3f;
	public float maxInterval = 5f;

	public LifeHUD lifeHud;

    public AudioClip badFX;
    public AudioClip photoFX;

    public _2dxFX_GrayScale[] pictures;
    public VolcanoMole[] volcanos;
    public GameObject photoView;

    public ScreenOverlay overlay;

    private float interval;
	private bool takingPhoto = false;

	private Randomizer volcanoRandom;

    private int pIndex = 0;

    private bool canClick = true;

	#region PRIVATE SOUND FIELDS
	private SoundManager sManager;
	private SoundClip badFXClip;
    private SoundClip photoFXClip;
    #endregion

    // Use this for initialization
    void Start () 
	{
		//static object reset method is invoked here
		SoundManager.reset ();
		sManager = SoundManager.getInstance ();
		badFXClip = sManager.addSound (badFX, "SFX");
        photoFXClip = sManager.addSound(photoFX, "SFX");

        foreach (VolcanoMole volcano in volcanos) 
		{
			volcano.gameObject.AddComponent<VolcanoMouseEvent> ().MouseEvent += volcanoClick;
			volcano.ExplodeDone += volcanoDone;
		}

		interval = 2f;


		volcanoRandom = Randomizer.CreateRandomizer<SelbeRio.GameUtil.RandomizerRules.SemiRandom>(volcanos);
		StartCoroutine (explodeVolcano ());
	}
	private void volcanoDone(VolcanoMole mole)
	{
		// explosionClicked is still false only if no click landed during the eruption.
		if (!mole.explosionClicked) 
		{
			sManager.Play (badFXClip);
			if (lifeHud.decreaseLifes () == 0) 
			{
                canClick = false;//dissable
				// StopAllCoroutines also ends the spawning loop.
				StopAllCoroutines ();
				Debug.Log ("END GAME BAD");
				die (0);
			}
		}
	}

	void volcanoClick(VolcanoMole target, MouseEventType type)
	{
		if (type == MouseEventType.Clicked && canClick && !target.explosionClicked)
		{
			// The flag blocks repeat clicks on this volcano until its next Explode resets it.
			target.explosionClicked = true;
			if (target.isExploding)
			{
                StartCoroutine (takePhoto (target));
				Debug.Log ("good click!");
			}
			else
			{
				Debug.Log ("bad click!");
				sManager.Play (badFXClip);
				if (lifeHud.decreaseLifes () == 0) 
				{
                    canClick = false;//dissable
                    StopAllCoroutines ();
					Debug.Log ("END GAME BAD");
					die (0);
				}
			}	
		}
	}

    IEnumerator takePhoto(VolcanoMole target)
    {
        canClick = false;
        
        takingPhoto = true;
        GameObject pView = Instantiate(photoView);
        pView.transform.position = target.transform.position;
        pView.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        sManager.Play(photoFXClip);
        // Flashes the overlay to full intensity over 0.05 s and fades it back to 0 below.
        DOTween.To(() => getOverlay(), x => setOverlay(x), 1, 0.05f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.05f);
        Destroy(pView);

        
        // Turning off the grayscale effect shows the next picture in color; pIndex counts photos
        // taken.
        pictures[pIndex].enabled = false;

        pIndex++;
        DOTween.To(() => getOverlay(), x => setOverlay(x), 0, 0.05f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.1f);

        canClick = true;
        takingPhoto = false;

        // After the last picture, input stays off and takingPhoto stays true, so the spawning loop
        // never continues.
        if (pIndex >= pictures.Length)
        {
            takingPhoto = true;
            canClick = false;
            Debug.Log("end game good!");
            die(1);
        }
    }
    float getOverlay()
    {
        return overlay.intensity;
    }
    void setOverlay(float value)
    {
        overlay.intensity = value;
    }
	/// <summary>
	/// Each pass waits, picks the next interval and volcano, starts the eruption and starts itself
	/// again; it stops once gameIsDead is set.
	/// </summary>
	IEnumerator explodeVolcano()
	{
		if (!gameIsDead) {
			yield return new WaitForSeconds (interval);

            if (!gameIsDead)
            {
                // Spawning pauses, checked each frame, while a photo is being taken.
                while (takingPhoto)
                {
                    yield return new WaitForEndOfFrame();
                }

                interval = Random.Range(minInterva, maxInterval);
                int volcanoIndex = volcanoRandom.getRandom(false);

                // Draws again until it finds a volcano that is not already erupting.
                while (volcanos[volcanoIndex].isExploding)
                {
                    volcanoIndex = volcanoRandom.getRandom(false);
                }

                volcanos[volcanoIndex].Explode();
                StartCoroutine(explodeVolcano());
            }
		}
	}
}
