/*
 * Shows one leaderboard row: player name, score and avatar texture. Init stores the player's
 * hardware ID and player flag and assigns the avatar; Dispose drops the texture reference before
 * destroying the row.
 */
using Assets.Scripts.Shared.Socialization;
using UnityEngine;
using UnityEngine.UI;

public class ScoreScrollItem : MonoBehaviour
{
    [SerializeField]
    private Text _playerNameText;

    [SerializeField]
    private Text _playerScoreText;

    public string UserID { get; private set; }

    private RawImage _rawImage;

    private bool isPlayer;
    public bool IsPlayer { get { return isPlayer; } }


    public void Init(PlayerInfo playerInfo)
    {
        UserID = playerInfo.HardwareID;
        _playerNameText.text = playerInfo.UserName;
        isPlayer = playerInfo.IsPlayer;
        loadAvatar(playerInfo);
    }

    private void loadAvatar(PlayerInfo playerInfo)
    {
        // The avatar is loaded here only when the Facebook plugin is not logged in.
        if (!FacebookManager.Instance.IsLoggedInPlugin)
            playerInfo.LoadAvatar();

        // Takes the first RawImage in the row or its children, and reuses it in Dispose.
        _rawImage = GetComponentInChildren<RawImage>();
        _rawImage.texture = playerInfo.AvatarTexture;
    }

    public void SetScore(int score)
    {
        _playerScoreText.text = score.ToString();
    }

    public void Dispose()
    {
        _rawImage.texture = null;
        _rawImage = null;
        Destroy(gameObject);
    }
}
