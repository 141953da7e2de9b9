/*
 * The nickname lives in settings under user_nickname and is empty when never set. The avatar is
 * stored as its number, in text, inside FacebookManager's PlayerInfo, so it needs that component
 * awake with PlayerInfo set.
 */
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Socialization;

/// <summary>
/// The player's nickname, kept across starts, and the player's avatar.
/// </summary>
public static class User
{
    private const string NicknameKey = "user_nickname";

    public static string UserName
    {
        get { return SettingsManager.GetString(NicknameKey); }
        set { SettingsManager.SetString(NicknameKey, value); }
    }

    public static GameAvatar.AVATARS UserAvatar
    {
        get { return (GameAvatar.AVATARS) System.Convert.ToInt32(FacebookManager.Instance.PlayerInfo.InternalAvatar); }
        set { FacebookManager.Instance.PlayerInfo.InternalAvatar = ((int) value).ToString(); }
    }
}
