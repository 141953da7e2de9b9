/*
 * Shows or hides a message panel whose text depends on whether the game controller reports a
 * custom background as active.
 */
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;

public class PopUpBehavior:MonoBehaviour {

	[SerializeField]
	private Text popupText;

	public void ClosePopUp() {

		gameObject.SetActive(false);
	}

	public void ShowPopUp() {

		gameObject.SetActive(true);
		SetPopupText();
    }

	void SetPopupText() {

		popupText.text =
			GameController.Instance.IsBgActive ? "Background has been successfully changed" : "Default background has been set";

    }
}
