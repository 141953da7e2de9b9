using UI.Menu;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts the run of arrows scored at consecutive positions, shows it, and speeds the arrows up
/// by 0.1 for every 5 arrows in a row.
/// </summary>
public class BonusTextBehavior:MonoBehaviour {

	[SerializeField]
	private Text bonusText;

	public static float ComboSpeed;

	int lastPos;
	int arrowsInRow;

	private void OnEnable() {
		GameController.UpdateBonusScoresCount += UpdateBonusScores;
		lastPos = -1;
		arrowsInRow = 0;
		ComboSpeed = 0;
		bonusText.text = string.Empty;
	}

	private void OnDisable() {
		GameController.UpdateBonusScoresCount -= UpdateBonusScores;
	}

	void UpdateBonusScores(int arrowPos) {

		// An arrow out of turn starts a new run.
		arrowsInRow = arrowPos == (lastPos + 1) % Level.LevelGenerator.GetLevelArrowArray.Length ? arrowsInRow + 1 : 1;
		lastPos = arrowPos;

		ComboSpeed = 0.1f * (arrowsInRow / 5);
		bonusText.text = arrowsInRow > 1 ? "x" + arrowsInRow : string.Empty;

		if(UI.Arrow.Arrow._SetSpeed != null)
			UI.Arrow.Arrow._SetSpeed(ComboSpeed);
	}
}
