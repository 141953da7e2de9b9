using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end screen; Scores is the score of the game being played.
/// </summary>
public class EndGameBehavior:MonoBehaviour {

	public static int Scores;

	[SerializeField]
	private Text scoreText;

	private void OnEnable() {
		scoreText.text = Scores.ToString();
	}
}
