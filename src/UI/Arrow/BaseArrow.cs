/*
 * Base arrow display: stores the arrow type and sets the main sprite and the optional scaled
 * sprite to match it. Non-special kiss arrows also grow their images. Arrows dispose themselves
 * once they leave view, but only after having been seen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Arrow {
	public class BaseArrow:MonoBehaviour {
		public enum ARROW_TYPES {
			DOWN,
			UP,
			LEFT,
			RIGHT,
			KISS,
			CIRCLE_DOWN,
			CIRCLE_UP,
			UNDEFINED

		}

		[SerializeField]
		private ARROW_TYPES _arrowType = ARROW_TYPES.UNDEFINED;

		[SerializeField]
		private Sprite LeftArrowSprite;
		[SerializeField]
		private Sprite RightArrowSprite;
		[SerializeField]
		private Sprite DownArrowSprite;
		[SerializeField]
		private Sprite UpArrowSprite;
		[SerializeField]
		private Sprite KissSPrite;

		[SerializeField]
		private Sprite CircleDownSprite;
		[SerializeField]
		private Sprite CircleUpSprite;

		[SerializeField]
		private Image textureBackground;

		[SerializeField]
		private Image scaleTextureBackground;

		[SerializeField]
		private Sprite ScaleLeftArrowSprite;
		[SerializeField]
		private Sprite ScaleRightArrowSprite;
		[SerializeField]
		private Sprite ScaleDownArrowSprite;
		[SerializeField]
		private Sprite ScaleUpArrowSprite;
		[SerializeField]
		private Sprite ScaleKissSPrite;

		[SerializeField]
		private Sprite ScaleCircleDownSprite;
		[SerializeField]
		private Sprite SclaleCircleUpSprite;

		/// <summary>
		/// Set on first visibility; guards disposal in _OnBecameInvisible.
		/// </summary>
		private bool isEnabled;

		/// <summary>
		/// Set by Init; when true, kiss images are not enlarged.
		/// </summary>
		private bool isSpecialArrow;

		/// <summary>
		/// Height of the main image's rect, read live, so it reflects any size change already made.
		/// </summary>
		public float ArrowHeight{
			get { 

				return textureBackground.rectTransform.rect.height;
			}

		}

		public ARROW_TYPES ArrowType {
			get { return _arrowType; }
		}

		/// <summary>
		/// Sets the special flag before the sprite switch, because ChangeRectTransformSize checks
		/// it there.
		/// </summary>
		public virtual void Init(ARROW_TYPES ArrowType, bool isSpecialArrow = false) {

			this.isSpecialArrow = isSpecialArrow;

			_arrowType = ArrowType;

			setArrowBackground();

		}

		public virtual void Dispose() {

			Destroy(this.gameObject);
		}

		void setArrowBackground() {

			// UNDEFINED matches no case, so the sprites stay as they were.
			switch(_arrowType) {
				case ARROW_TYPES.DOWN:

					textureBackground.sprite = DownArrowSprite;

					// The scaled image is optional; arrows without one only change their main
					// sprite.
					if(scaleTextureBackground != null)
						scaleTextureBackground.sprite = ScaleDownArrowSprite;

					break;
				case ARROW_TYPES.UP:

					textureBackground.sprite = UpArrowSprite;

                    if(scaleTextureBackground != null)
                        scaleTextureBackground.sprite = ScaleUpArrowSprite;

					break;
				case ARROW_TYPES.LEFT:

					textureBackground.sprite = LeftArrowSprite;

                    if(scaleTextureBackground != null)
                        scaleTextureBackground.sprite = ScaleLeftArrowSprite;

					break;
				case ARROW_TYPES.RIGHT:

					textureBackground.sprite = RightArrowSprite;

                    if(scaleTextureBackground != null)
                        scaleTextureBackground.sprite = ScaleRightArrowSprite;

					break;
				case ARROW_TYPES.KISS:

					textureBackground.sprite = KissSPrite;

					// Only the kiss type resizes its images.
					ChangeRectTransformSize(textureBackground.gameObject);

                    if(scaleTextureBackground != null) {
						
						scaleTextureBackground.sprite = ScaleKissSPrite;
						ChangeRectTransformSize(scaleTextureBackground.gameObject);
					}

					break;

				case ARROW_TYPES.CIRCLE_DOWN:

					textureBackground.sprite = CircleDownSprite;

                    if(scaleTextureBackground != null)
                        scaleTextureBackground.sprite = ScaleCircleDownSprite;

					break;
				case ARROW_TYPES.CIRCLE_UP:

					textureBackground.sprite = CircleUpSprite;

                    if(scaleTextureBackground != null)
                        scaleTextureBackground.sprite = SclaleCircleUpSprite;

					break;
			}
		}

		void ChangeRectTransformSize(GameObject go) {

			// Special arrows keep their authored size.
			if(isSpecialArrow)
				return;

            // Adds to the current size, so each call grows the rect again: a 100×100 rect becomes
            // 140×130 after one Init and 180×160 after two.
            go.GetComponent<RectTransform>().sizeDelta += new Vector2(40,30);
        }





		/// <summary>
		/// Called from the subclass's visibility callback.
		/// </summary>
		public void _OnBecameVisible() {

			isEnabled = true;

        }

		/// <summary>
		/// An arrow that has never been visible is not disposed, so arrows spawned off screen
		/// survive until they first appear.
		/// </summary>
		public void _OnBecameInvisible() {

			if(isEnabled)
				Dispose();
		}
    }
}
