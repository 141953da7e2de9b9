/*
 * Spawns arrows under this object on a timer whose period shrinks as speed grows. Each arrow takes
 * its type and level position from the level generator, falls back to UP when fewer than 12 moves
 * remain, and gets the current speed added to its own. Dispose stops the loop and destroys every
 * child arrow, including inactive ones.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI.Menu;
using UnityEngine;

namespace UI.Arrow {
	public class BaseArrowGenerator:MonoBehaviour {

		public int LevelArrowsCount;
		public GameObject ArrowPrefab;

		private float _arrowSpeed;

		float arrowSpeed {
			get {

                // The combo bonus is added on every read but never stored, so resetting the base
                // speed in Init leaves it in effect.
                return _arrowSpeed + BonusTextBehavior.ComboSpeed;

            }
			set { _arrowSpeed = value; }
		}

        float timer;
		/// <summary>
		/// With speed 0 the period is 2.8 / 3.5 = 0.8 s; with speed 1.5 it is 2.8 / 5 = 0.56 s.
		/// </summary>
		public float genArrowWaitPeriod => 2.8f / (3.5f + arrowSpeed);

		bool _GeneratingStarted;
		public bool GeneratingStarted {
			set { _GeneratingStarted = value; }
			get { return _GeneratingStarted; }

		}

		float startTimeGen = 0.7f;

		public float GenArrowWaitPeriod {

			get { return genArrowWaitPeriod; }
		}

		public virtual void Init() {

            LevelArrowsCount = 0;

            arrowSpeed = 0;


			// Stops a second Init from starting a parallel loop while one is running.
			if(!_GeneratingStarted) {

				StartCoroutine(ArrowGeneratorCoroutine());

			}
		}

		public virtual void Dispose() {



			_GeneratingStarted = false;

			StopAllCoroutines();


			GetComponentsInChildren<BaseArrow>(true).ToList().ForEach(arrow => {

					arrow.Dispose();
			});




		}

		IEnumerator ArrowGeneratorCoroutine() {

			_GeneratingStarted = true;
						
			// Setting the flag to false, as Dispose does, ends the loop after its current wait.
			while(_GeneratingStarted) {


				GenerateNewArrow();
			

				yield return new WaitForSeconds(genArrowWaitPeriod);
			}

			_GeneratingStarted = false;

		}

		public void GenerateNewArrow() {

			GameObject currentArrow = Instantiate(ArrowPrefab,transform.position,transform.rotation);
			currentArrow.transform.SetParent(transform);
			currentArrow.transform.localScale = new Vector3(1,1,1);

			var arrow = currentArrow.GetComponent<Arrow>();

			var info = Level.LevelGenerator.ArrowToSpawn;

            // At exactly 12 moves this still uses the level type, while the preview strip switches
            // to UP only below 13.
            var type = MovesUpdater.MovesLeft >= 12 ? info.arrowType : BaseArrow.ARROW_TYPES.UP;

			arrow.Init(type, info.pos, arrowSpeed);

        }


		public void UpdateArrowSpeed() {

			int	movesLeft = MovesUpdater.MovesLeft;


            // Adds 0.4 at 30, 25 and 20 moves left, for each call made at those counts.
            if(movesLeft <= 30 && movesLeft >= 20 && movesLeft%5 == 0) {

				_arrowSpeed += 0.4f;
            }

            // Every call with 10 to 0 moves left adds 0.2.
            if(movesLeft <= 10 && movesLeft >= 0 ) {

				_arrowSpeed += 0.2f;
            }
        }



    }
}
