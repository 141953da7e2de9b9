using UnityEngine;
using UnityEngine.UI;

public class AnimatedCenteredScrollRect : MonoBehaviour
{

	public float SnapSpeed = 20f;

	public float InertiaCutoffMagnitude = 600;

	[SerializeField]
	private ScrollRect _scroll;
	private float[] _points;
	private float _stepSize;
	private float _treshold;
	private bool _lerp;
	private float _target;
	private bool _dragInit = true;

	private int _dragStartNearest;
	private bool _reported;
	private bool _initialized;


	public void RecenterScrollView(GameObject targetScrollObject) {

		// The sibling index is used directly as a normalized target; for example index 1 gives
		// position 1.0, the right edge.
		_target = targetScrollObject.transform.GetSiblingIndex();
		_lerp = true;
	}

	private void Update() {
		if(_lerp) {
			_scroll.horizontalNormalizedPosition = Mathf.Lerp(_scroll.horizontalNormalizedPosition, _target, SnapSpeed * Time.deltaTime);


			// Stops lerping once within about 0.1 of the target, so the final position can stay up
			// to that far away.
			if(Mathf.Abs(_scroll.horizontalNormalizedPosition - _target) < 0.1001f) {
				_lerp = false;
			}
		}
	}

}
