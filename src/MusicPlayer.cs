using UI.Menu;
using UnityEngine;

/// <summary>
/// Plays the music unless it is off, and the win sound when sound is on.
/// </summary>
public class MusicPlayer:MonoBehaviour {

	private static MusicPlayer Instance;

	[SerializeField]
	private AudioSource music;
	[SerializeField]
	private AudioSource winSound;

	private void Awake() {
		Instance = this;
	}

	private void Start() {
		music.Play();
		EnableMusic(GameController.Instance.EnableMusic);
	}

	public void EnableMusic(bool isEnabled) {
		music.mute = !isEnabled;
	}

	public static void PlayWinArrowSound() {
		if(Instance != null && GameController.Instance.EnableSound)
			Instance.winSound.Play();
	}
}
