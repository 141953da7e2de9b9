/*
 * Provides the local player profile: Init loads the saved PlayerInfo when a save exists, otherwise
 * creates one with a hashed device id and a random avatar index and saves it, and in both cases
 * hands the result to the FacebookManager singleton.
 */
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Socialization;

public class LocalPlayerCreator : UnityEngine.MonoBehaviour
{
    private PlayerInfo _playerInfo;


    public PlayerInfo PlayerInfo
    {
        get { return _playerInfo; }
        set { _playerInfo = value; }
    }

    public void Init()
    {
        initPlayerInfo();
    }

    private void initPlayerInfo()
    {
        PlayerInfo = getPlayerInfo();
        MonoSingleton<FacebookManager>.Instance.PlayerInfo = PlayerInfo;
    }

    private PlayerInfo getPlayerInfo()
    {
        return PlayerInfo.IsPlayerSaveExist ? loadPlayer() : createPlayer();
    }

    private PlayerInfo loadPlayer()
    {
        var playerInfo = createPlayerInfo();
        playerInfo.LoadPlayerInfo();
        return playerInfo;
    }

    private PlayerInfo createPlayer()
    {
        var playerInfo = createPlayerInfo();
        playerInfo.HardwareID = ServerConstants.GetUniqueDeviceID_MD5Hash();
        playerInfo.InternalAvatar = LocalAvatarHolder.GetRandomAvatarIndex().ToString();
        playerInfo.SavePlayerInfo();
        return playerInfo;
    }

    /// <summary>
    /// Every local profile starts from the name "Me" and the second Init argument true, before it
    /// is loaded or filled in.
    /// </summary>
    private static PlayerInfo createPlayerInfo()
    {
        var playerInfo = new PlayerInfo();
        playerInfo.Init("Me", true);
        return playerInfo;
    }
}
