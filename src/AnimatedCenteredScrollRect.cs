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

		// The target is the item's place in the content: its index over the last index, so the
		// first item gives 0 and the last 1.
		_target = (float)targetScrollObject.transform.GetSiblingIndex() / Mathf.Max(1, _scroll.content.childCount - 1);
		_lerp = true;
	}

	private void Update() {
		if(_lerp) {
			_scroll.horizontalNormalizedPosition = Mathf.Lerp(_scroll.horizontalNormalizedPosition, _target, SnapSpeed * Time.deltaTime);


			// Once within about 0.1 of the target the scroll is set on it and the lerp stops.
			if(Mathf.Abs(_scroll.horizontalNormalizedPosition - _target) < 0.1001f) {
				_scroll.horizontalNormalizedPosition = _target;
				_lerp = false;
			}
		}
	}

}
