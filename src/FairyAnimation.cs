/*
 * Plays the fairy's head, eye and wing animations at random: once at least 1.5 seconds of real
 * time have passed, one random number between 0 and 1 decides which of the three Animators rebind
 * and restart their clips. The timer restarts even when no clip was chosen.
 */
using UnityEngine;

public class FairyAnimation : MonoBehaviour {

	private float lastAnimationTime;
	public Animator HeadAnimation;
	public Animator EyeAnimation;
	public Animator WingAnimation;

	// Use this for initialization
	void Start () {

		lastAnimationTime = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {

		float currentTime = Time.realtimeSinceStartup;

		if (currentTime - lastAnimationTime > 1.5f)
		{
			// One draw drives all three checks, so the ranges overlap. For example, 0.4 plays head
			// and eyes, 0.6 plays eyes and wings, exactly 0.5 plays only the eyes, and values
			// under 0.2 or from 0.8 up play nothing.
			float nRand = Random.Range (0.0f, 1.0f);

			if (nRand > 0.2f && nRand < 0.5f)
			{
				HeadAnimation.Rebind ();
				HeadAnimation.Play("FairyMotion");
			}

			if (nRand > 0.3f && nRand < 0.8f)
			{
				EyeAnimation.Rebind ();
				EyeAnimation.Play("FairEye");
			}

			if (nRand > 0.5f && nRand < 0.8f)
			{
				WingAnimation.Rebind ();
				WingAnimation.Play("FairWings");
			}

			lastAnimationTime = Time.realtimeSinceStartup;
		}
	}
}
