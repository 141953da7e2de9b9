/*
 * Shows the score as text, starting at "0" on Init.
 */
using UnityEngine;
using UnityEngine.UI;



	public class ScoresUpdater : MonoBehaviour
	{
		[SerializeField]
		private Text ScoreCounter;

		public void Init() {

		ScoreCounter.text = "0";
		}

		public void UpdateScoreText(int Scores) {
			ScoreCounter.text = Scores.ToString();
		}
	}
