/*
 * Awake makes the component the static Instance that the static members use. Start builds the
 * level seeded by levelNumber, zeroes the score, and inits the moves counter, score text,
 * background and arrow generator in that order. Writes to LevelArrowsCount drive the game: each
 * one refreshes the moves display and the arrow speed, and ends the game once moves are over after
 * generation has started. The music and sound switches are saved as 1 or 0 and read as on when
 * never saved.
 */
using System;
using Assets.Scripts.Shared;
using UI.Arrow;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Menu {
	/// <summary>
	/// Plays the scene's level: starts and joins its parts, counts the arrows that reach the
	/// centre, and opens the end screen when the moves run out. Also keeps the sound settings and
	/// the user background.
	/// </summary>
	public class GameController:MonoBehaviour {

		public static GameController Instance;

		public static Action<int> UpdateBonusScoresCount;

		[SerializeField]
		private int levelNumber = 1;

		[SerializeField]
		private MovesUpdater movesUpdater;
		[SerializeField]
		private ScoresUpdater scoresUpdater;
		[SerializeField]
		private BackgroundAnimBehavior backgroundAnim;
		[SerializeField]
		private BaseArrowGenerator arrowGenerator;
		[SerializeField]
		private MusicPlayer musicPlayer;
		[SerializeField]
		private GameObject endGameScreen;
		[SerializeField]
		private RawImage userBackground;
		[SerializeField]
		private PopUpBehavior popUp;
		[SerializeField]
		private GameObject nickNameLayoutPrefab;
		[SerializeField]
		private Transform canvas;

		public Level.LevelGenerator CurrentLevel { get; private set; }

		/// <summary>
		/// The generator's count; each arrow that reaches the centre uses a move.
		/// </summary>
		public int LevelArrowsCount {
			get { return arrowGenerator.LevelArrowsCount; }
			set {
				arrowGenerator.LevelArrowsCount = value;
				movesUpdater.UpdateMovesState();
				arrowGenerator.UpdateArrowSpeed();

				if(movesUpdater.GameOver && arrowGenerator.GeneratingStarted)
					EndGame();
			}
		}

		public bool EnableMusic {
			// Any stored value other than 1 reads as off.
			get { return SettingsManager.GetInt("enable_music", 1) == 1; }
			set {
				SettingsManager.SetInt("enable_music", value ? 1 : 0);
				musicPlayer.EnableMusic(value);
			}
		}

		public bool EnableSound {
			get { return SettingsManager.GetInt("enable_sound", 1) == 1; }
			// This is only saved; MusicPlayer reads it at each win sound.
			set { SettingsManager.SetInt("enable_sound", value ? 1 : 0); }
		}

		public bool IsBgActive {
			get { return userBackground.gameObject.activeSelf; }
		}

		private void Awake() {
			Instance = this;
		}

		private void Start() {
			CurrentLevel = new Level.LevelGenerator(levelNumber);
			EndGameBehavior.Scores = 0;

			movesUpdater.Init();
			scoresUpdater.Init();
			backgroundAnim.Init();
			arrowGenerator.Init();
		}

		private void EndGame() {
			// The generator and background stop before the end screen shows, and its OnEnable then
			// prints Scores.
			arrowGenerator.Dispose();
			backgroundAnim.Dispose();
			endGameScreen.SetActive(true);
		}

		public static void UpdateScores(BaseArrow.ARROW_TYPES arrowType) {
			// Each call adds ten points; for example, the third arrow takes Scores from 20 to 30.
			EndGameBehavior.Scores += 10;
			Instance.scoresUpdater.UpdateScoreText(EndGameBehavior.Scores);
			Instance.backgroundAnim.PlayBgAnim();
		}

		/// <summary>
		/// A cancelled pick changes nothing.
		/// </summary>
		public void OnImagePickerBtnClicked() {
			byte[] picture = Gallery.Picker.PickImage();
			// A cancelled pick, or an image that fails to decode, returns with the background
			// unchanged and no pop-up.
			if(picture == null)
				return;

			var texture = new Texture2D(2, 2);
			if(!texture.LoadImage(picture))
				return;

			userBackground.texture = texture;
			userBackground.gameObject.SetActive(true);
			popUp.ShowPopUp();
		}

		public void DeleteBackground() {
			userBackground.gameObject.SetActive(false);
			popUp.ShowPopUp();
		}

		public void ShowNickNameLayout() {
			// Each call places a new copy of the nickname layout under the canvas.
			Instantiate(nickNameLayoutPrefab, canvas);
		}

		public static void ShowInterstitial() {
			Ads.Interstitial.Show();
		}
	}
}
