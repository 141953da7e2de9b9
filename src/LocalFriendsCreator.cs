/*
 * Builds a list of 19 locally stored friend profiles. Init loads them from FriendsProfile when any
 * XML file exists there. Otherwise it generates random names and avatars and saves each one. In
 * both cases HardwareID "0"–"18" picks each profile's file.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Shared.Socialization;
using UnityEngine;

public class LocalFriendsCreator : MonoBehaviour
{
    private const int FriendsCount = 19;

    private List<PlayerInfo> _friendsList;

    public static string PathToLocalPlayers { get { return Utils.FileUtils.CombinePath(Application.persistentDataPath, "FriendsProfile"); } }
    public static string PathToLocalPlayersScore { get { return Utils.FileUtils.CombinePath(PathToLocalPlayers, "Scores/"); } }
    /// <summary>
    /// For example, level 3 is stored as Scores/saved_score_level3.xml.
    /// </summary>
    public static string GetFullPathToSaveScoreFile(int levelIndex) { return Utils.FileUtils.CombinePath(PathToLocalPlayersScore, string.Format("saved_score_level{0}.xml", levelIndex)); }

    private bool IsLocalPlayersExist
    {
        get
        {
            // This getter has a side effect: it creates the folder when missing and reports false,
            // so the first Init generates new friends.
            if (!Directory.Exists(PathToLocalPlayers))
            {
                Utils.FileUtils.createDirectory(PathToLocalPlayers);
                return false;
            }
            // A single .xml file is enough. loadFriends then tries all 19 IDs, and any missing
            // file leaves that entry with only its HardwareID set.
            return Directory.GetFiles(PathToLocalPlayers, "*.xml").Length > 0;
        }
    }

    public List<PlayerInfo> FriendsList
    {
        get { return _friendsList; }
    }

    public void Init()
    {
        _friendsList = new List<PlayerInfo>(FriendsCount);
        if (IsLocalPlayersExist)
            loadFriends();
        else
            createFriends();
    }

    private void loadFriends()
    {
        for (var i = 0; i < FriendsCount; i++)
        {
            // Init is never called, so IsPlayer is false and FacebookUserID is unset, which sends
            // SaveFileName to the local HardwareID file.
            var playerinfo = new PlayerInfo {HardwareID = i.ToString()};
            playerinfo.LoadPlayerInfo();
            _friendsList.Add(playerinfo);
        }
    }

    private void createFriends()
    {
        for (var i = 0; i < FriendsCount; i++)
        {
            var playerInfo = new PlayerInfo
            {
                UserName = PlayerNamesCreater.GetRandomName(),
                HardwareID = i.ToString(),
                InternalAvatar = LocalAvatarHolder.GetRandomAvatarIndex().ToString(),
                InfoState = UserInfoState.IS_READY,
                ImageState = UserInfoState.IS_READY
            };
            // Saved in a file of its own, under HardwareID.
            playerInfo.SavePlayerInfo();

            _friendsList.Add(playerInfo);
        }
    }
}
