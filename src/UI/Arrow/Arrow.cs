/*
 * A falling arrow that scores once when swiped in its own direction, or touched when it is a kiss
 * arrow. Init wires the swipe detector, sets the type and sprite, and sets the upward velocity.
 * Hitting the centre-screen trigger counts the arrow and updates the preview strip. Becoming
 * invisible after having been seen disposes it.
 */
using GameMechanics;
using System;
using UI.Menu;
using UnityEngine;

namespace UI.Arrow {
	public class Arrow:BaseArrow {

		[SerializeField]
		private SwipeDetector swipeDetector;

		[SerializeField]
		private Animation AnimationStorage;

		[SerializeField]
		private Rigidbody2D rigi;

		 bool _isArrowSwiped;

		private bool _isInit;

		public float YSpeed = 3f;


		int posInLevelGenerator;

		bool isSpecialArrowsUpdated;

		/// <summary>
		/// Static broadcast: every enabled arrow resets its velocity to its own YSpeed plus the
		/// passed amount.
		/// </summary>
		public static Action<float> _SetSpeed = null;

		public void Init(ARROW_TYPES ArrowType,int posInLevelGenerator,float YSpeed = 0f) {
			this.posInLevelGenerator = posInLevelGenerator;

			// ArrowHeight is read before the type is set, so a kiss arrow's later size change does
			// not reach the swipe detector.
			swipeDetector.Init(ArrowHeight, OnDragEnd, ArrowType);
			Init(ArrowType);
			// Adds to the inspector default of 3, e.g. a generator speed of 0.4 gives 3.4.
			this.YSpeed += YSpeed;
			SetSpeed();
			_isInit = true;
		}

		private void OnEnable() {
			_SetSpeed += SetSpeed;

        }

		private void OnDisable() {
			_SetSpeed -= SetSpeed;
        }

		void SetSpeed(float speed = 0f) {
			rigi.velocity = new Vector2(0, YSpeed + speed);
        }

		private void OnDragEnd(ARROW_TYPES Direction) {

			UpdateGameScore(Direction);
		}

		public void PlayHideArrowAnimation() {

			AnimationStorage.Play("HideArrowAnim");
		}


		public void OnTouchDown() {

			if(ArrowType == ARROW_TYPES.KISS) {
				UpdateGameScore(ArrowType);
			}

		}

		private void UpdateGameScore(ARROW_TYPES Direction) {
			// Scores only when the direction matches the arrow's type, is not UNDEFINED and the
			// arrow has not scored yet.
			if(Direction == ArrowType && Direction != ARROW_TYPES.UNDEFINED && _isArrowSwiped == false) {

				AnimationStorage.Play("ArrowHighlightingAnim");
				MusicPlayer.PlayWinArrowSound();

				_isArrowSwiped = true;

                GameController.UpdateScores(ArrowType);

				if(SpeciaArrowsBehavior.AnimatorPlayerAction != null)
					SpeciaArrowsBehavior.AnimatorPlayerAction(ArrowType);



                UpdateBonusScoresCount(posInLevelGenerator);
            }
		}

		private void UpdateBonusScoresCount(int arrowPos) {

			if(GameController.UpdateBonusScoresCount != null)
				GameController.UpdateBonusScoresCount(arrowPos);	
        }

		void OnBecameVisible() {

			_OnBecameVisible();
		}
		void OnBecameInvisible() {

			_OnBecameInvisible();
        }

		private void OnTriggerEnter2D(Collider2D col) {

			// The arrow's level position lets the preview strip show the arrows that follow it.
			if(col.gameObject.tag.Equals("CenterScreen")) {

                GameController.Instance.LevelArrowsCount++;

				SpeciaArrowsBehavior.UpdateArrows(posInLevelGenerator);


			}

        }
    }
}
