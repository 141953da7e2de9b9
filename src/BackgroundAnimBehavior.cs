/*
 * Plays the menu background animations at most once until reset, choosing the user-background clip
 * when the user background object is active and otherwise the default and special-colour clips.
 * Init and Dispose both restore white tints; Dispose also stops every clip and hides all child
 * canvas groups.
 */
using System.Linq;
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundAnimBehavior:MonoBehaviour {

	[SerializeField]
	private Animation BgAnimator;
	[SerializeField]
	private Animation UserBgAnimator;
	[SerializeField]
	private Animation SpecialBgAnimator;
	[SerializeField]
	private RawImage UserBg;
	[SerializeField]
	private Image SpecialBg;

	bool isBackgroundAnimPlayed;

	public void Init() {

        ResetColor();
        isBackgroundAnimPlayed = false;
        }

	public void PlayBgAnim() {

		// The flag is cleared only by Init or Dispose, so repeated calls between them do nothing.
		if(!isBackgroundAnimPlayed) {

			isBackgroundAnimPlayed = true;		

			if(!UserBgAnimator.gameObject.activeSelf) {
				BgAnimator.Play("BackgroundAnim");
				SpecialBgAnimator.Play("SpecialBgColorAnim");
			}
			else {
				UserBgAnimator.Play("UserBackgroundAnim");
			}
		}
    }

    void ResetColor() {

        Color32 col = new Color32(255,255,255,255);

        SpecialBg.color = col;
        UserBg.color = col;
    }

	public void Dispose() {

        isBackgroundAnimPlayed = false;

        BgAnimator.Stop();
		SpecialBgAnimator.Stop();
		UserBgAnimator.Stop();

        ResetColor();

        // Includes inactive-state children only if active, since the parameterless overload skips
        // inactive objects.
        GetComponentsInChildren<CanvasGroup>().ToList().ForEach(item => item.alpha = 0);

	}

}
