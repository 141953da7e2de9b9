/*
 * Shows a preview strip of three arrows and plays a clip when a matching arrow is hit. Both hooks
 * are static actions that each enabled instance joins in OnEnable and leaves in OnDisable.
 * UpdateArrows is raised when an arrow reaches the screen centre, with that arrow's level
 * position.
 */
using System;
using UI.Arrow;
using UI.Menu;
using UnityEngine;

public class SpeciaArrowsBehavior:MonoBehaviour {


	[SerializeField]
	private UI.Arrow.SpecialArrow leftArrow;
	[SerializeField]
	private UI.Arrow.SpecialArrow middleArrow;
	[SerializeField]
	private UI.Arrow.SpecialArrow RightArrow;

	[SerializeField]
	private Animation Animator;

	public static Action<UI.Arrow.BaseArrow.ARROW_TYPES> AnimatorPlayerAction;

	private void OnEnable() {
		AnimatorPlayerAction += PlayAnim;
		UpdateArrowsAction += _UpdateArrows;
	}

	private void PlayAnim(UI.Arrow.BaseArrow.ARROW_TYPES arrowType) {
		if(arrowType == middleArrow.ArrowType)
			Animator.Play("SpecialArrowAnim");
    }

	private void OnDisable() {
		AnimatorPlayerAction -= PlayAnim;
		UpdateArrowsAction -= _UpdateArrows;

    }

	static Action<int> UpdateArrowsAction = null;
	public static void UpdateArrows(int pos) { if (UpdateArrowsAction != null) UpdateArrowsAction(pos); }

	void _UpdateArrows(int pos) {

		var arr = Level.LevelGenerator.GetLevelArrowArray;

		int movesLeft = MovesUpdater.MovesLeft;

		// The right arrow takes the old middle type, so the preview shifts one step per update.
		RightArrow.Init(middleArrow.ArrowType);

		// With 12 or fewer moves left, both previews show UP instead of level arrows.
		middleArrow.Init( movesLeft > 12  ? arr[pos] : BaseArrow.ARROW_TYPES.UP );

		// The next position wraps to index 0 past the array end, e.g. pos 9 of a 10-arrow array
		// reads index 0.
		leftArrow.Init( movesLeft > 12 ? arr[pos + 1 < arr.Length ? pos + 1 : 0] : BaseArrow.ARROW_TYPES.UP );
    }
}
