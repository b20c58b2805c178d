using UnityEngine;
using System.Collections;
using TMPro;

public class ScoreEffect : MonoBehaviour {
	public TextMeshPro scoreText;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator ShowEffectRoutine()
	{
		// The popup lasts 0.9 seconds before removing itself.
		yield return new WaitForSeconds (0.9f);
		Destroy (this.gameObject);
	}

	public void ShowEffect(int score_value, Flower flower)
	{
		// Example: a score value of 50 shows as "+50"; the flower argument is not used.
		scoreText.text ="+" + score_value.ToString ();
		StartCoroutine (ShowEffectRoutine ());
	}
}
