/*
 * Counts the moves left in a round, from 42 down to zero, and redraws the count every frame. The
 * last instance to wake is kept in a static field, so other classes can read the count.
 */
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;



	public class MovesUpdater : MonoBehaviour
	{
		[SerializeField]
		private Text movesCounter;

	private static MovesUpdater Instance = null;

	int movesLeft = 42;

	public static int MovesLeft {

		// Falls back to the starting value of 42 when no instance has woken yet.
		get => Instance != null ? Instance.movesLeft : 42;

    }

	void Awake() {

		Instance = this;


    }

		public bool GameOver {

			get {

				return movesLeft <= 0;

			}
		}

		public void Init() {

			movesLeft = 42;

			gameObject.SetActive(true);

			UpdateTextOnScreen();

		}

		void UpdateTextOnScreen() {

			movesCounter.text = movesLeft.ToString();
		}

		private void Update() {

			UpdateTextOnScreen();
		}

		public void UpdateMovesState() {

		// Floors the count at zero, so GameOver stays true once reached.
		if(movesLeft > 0) {

			movesLeft--;

        }

		}

}
