/*
 * Drives the settings menu. Start copies the music and sound flags into the toggles, and toggle
 * clicks write them back to the game controller. The Facebook buttons show only while logged out
 * and are refreshed on every enable and on each login result. The show button plays the hide or
 * show clip from the menu's current alpha and flips the close button's input state.
 */
using Assets.Scripts.Shared.Socialization;
using System.Collections.Generic;
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuBehavior:MonoBehaviour {
    [SerializeField]
    private CanvasGroup CloseMenuButtonCanvas;
    [SerializeField]
    private CanvasGroup SettingsMenuCanvas;
    [SerializeField]
    private Animation SettingsMenuAnimator;

    [SerializeField]
    private Toggle MusicButtonToggle;
    [SerializeField]
    private Toggle SoundsButtonToggle;
    [SerializeField]
    private List<GameObject> FBBtns;

    private void Start() {
        MusicButtonToggle.isOn = GameController.Instance.EnableMusic;
        SoundsButtonToggle.isOn = GameController.Instance.EnableSound;
    }

    private void OnEnable() {
        
        FacebookManager.OnFacebookLoginResult += onFacebookLoginResult;
        // Buttons are visible only when not logged in.
        setFacebookBtnState(FacebookManager.Instance.IsLogged == false);
    }

    private void OnDestroy() {
        FacebookManager.OnFacebookLoginResult -= onFacebookLoginResult;
    }

    private void onFacebookLoginResult(bool isLogged) {

        setFacebookBtnState(isLogged == false);

        // After a successful login the handler unsubscribes itself; a later OnEnable subscribes it
        // again.
        if(isLogged)
            FacebookManager.OnFacebookLoginResult -= onFacebookLoginResult;
    }

    private void setFacebookBtnState(bool state) {
        FBBtns.ForEach(item => item.SetActive(state));
    }

    public void OnShowSettingsMenuBtnClick() {

        SettingsMenuAnimator.Stop();

        // Full alpha means the menu is open, so the hide clip plays; any other alpha plays the
        // show clip.
        SettingsMenuAnimator.Play(SettingsMenuCanvas.alpha == 1 ? "HideSettingsAnim" : "SettingsShowAnim");

        // Flipping rather than setting keeps the close button in step with each open and close, as
        // long as the clicks alternate.
        CloseMenuButtonCanvas.interactable = !CloseMenuButtonCanvas.interactable;
        CloseMenuButtonCanvas.blocksRaycasts = !CloseMenuButtonCanvas.blocksRaycasts;

    }

    public void OnMusicBtnClick() {

        GameController.Instance.EnableMusic = MusicButtonToggle.isOn;

    }

    public void OnSoundBtnClick() {
        GameController.Instance.EnableSound = SoundsButtonToggle.isOn;

    }

    public void OnSetBackgroundBtnClick() {

        GameController.Instance.OnImagePickerBtnClicked();

    }

    public void OnDeleteBackgroundBtnClick() {

        GameController.Instance.DeleteBackground();

    }

    public void OnFacebookLoginBtnClick() {

        SocializationManager.LoginToFacebook();
    }
    public void OnNickNameBtnClick() {

        GameController.Instance.ShowNickNameLayout();
    }
}
