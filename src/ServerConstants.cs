/*
 * Builds the URLs for the game server and supplies the device and local user ids they carry. The
 * host comes from the GAME_SERVER_HOST environment variable with a fixed fallback; the _URL fields
 * are static strings computed once from it, while the _REQUEST properties append per-call data
 * such as the hashed device id, level, score and profile fields each time they are read. The
 * device hash and the local user id are computed on first use and cached in static fields, the
 * local id also being stored through SettingsManager under a fixed key and read back when present.
 */
using BestHTTP.Extensions;
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Socialization;

using UI.Menu;

public static class ServerConstants
{
    public static string SERVER_HOST { get { return Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "203.0.113.10"; } }

    public static string SERVER_URL { get { return "http://" + SERVER_HOST + ":8111/game"; } }

    /// <summary>
    /// Static fields are set once when the class is first used, so a later change to
    /// GAME_SERVER_HOST does not reach these URLs, although SendContent reads SERVER_HOST afresh.
    /// </summary>
    public static string REGISTER_USER_URL = SERVER_URL + "/profile/login/";
    public static string REGISTER_USER_REQUEST { get { return REGISTER_USER_URL + GetUniqueDeviceID_MD5Hash(); } }

    public static string UPDATE_USER_URL = SERVER_URL + "/profile/save/";
    public static string UPDATE_USER_REQUEST
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            // The first parameter follows the ? directly while the other helpers prefix &, so with
            // an empty name the query starts as ?&fbId=...
            sb.Append(UPDATE_USER_URL + GetUniqueDeviceID_MD5Hash() + "?");
            appendUserName(ref sb);
            appendFacebookUserID(ref sb);
            appendEmail(ref sb);
            appendPhotoLink(ref sb);
            return sb.ToString();
        }
    }

    public static string UPDATE_FRIENDSHIP_URL = SERVER_URL + "/friendship/save/";
    public static string UPDATE_FRIENDSHIP_REQUEST { get { return UPDATE_FRIENDSHIP_URL + GetUniqueDeviceID_MD5Hash() + "?friends=" + FacebookManager.GetFriendsFids(); } }

    public static string SAVE_USER_SCORE_URL = SERVER_URL + "/highscore/score/";
    /// <summary>
    /// Reads GameController.Instance.CurrentLevel, so a level must be set; e.g. level 3 and score
    /// 150 add ?level=3&amp;score=150.
    /// </summary>
    public static string SAVE_USER_SCORE_REQUEST { get { return SAVE_USER_SCORE_URL + GetUniqueDeviceID_MD5Hash() + "?level=" + GameController.Instance.CurrentLevel.NumberLevel + "&score=" + Scorer.PlayerScore.ToString(); } }

    public static string GET_SCORE_TABLE_URL = SERVER_URL + "/highscore/result/";
    public static string GET_SCORE_TABLE_REQUEST { get { return GET_SCORE_TABLE_URL + GetUniqueDeviceID_MD5Hash() + "?level=" + GameController.Instance.CurrentLevel.NumberLevel; } }

    static string _userID = string.Empty;

    public static string GetUniqueDeviceID_MD5Hash()
    {
        // The MD5 hash of SystemInfo.deviceUniqueIdentifier is computed once and reused afterward.
        if (string.IsNullOrEmpty(_userID))
        {
            _userID = Extensions.CalculateMD5Hash(SystemInfo.deviceUniqueIdentifier);
        }
        return _userID;
    }

    static int _uniqueLocalUserID = -1;
    public static int UniqueLocalUserID
    {
        get
        {
            // -1 means not loaded yet; a stored id of -1 is just read again from SettingsManager
            // on each access and yields the same value.
            if (_uniqueLocalUserID == -1)
            {
                if (!SettingsManager.HasKey("unique_local_user_id_key"))
                {
                    int generatedID = generateUniqueLocalUserId();
                    _uniqueLocalUserID = generatedID;
                    SettingsManager.SetInt("unique_local_user_id_key", generatedID);
                }
                else
                {
                    _uniqueLocalUserID = SettingsManager.GetInt("unique_local_user_id_key");
                }
            }
            return _uniqueLocalUserID;
        }
    }

    static int generateUniqueLocalUserId()
    {
        // Unity's integer Random.Range excludes the upper bound, so the id lies between
        // int.MinValue and int.MaxValue - 1.
        return UnityEngine.Random.Range(int.MinValue, int.MaxValue);
    }

    /// <summary>
    /// Each append helper adds its parameter only when the value is non-empty, so missing profile
    /// fields are left out of the URL.
    /// </summary>
    static void appendUserName(ref StringBuilder sb)
    {
        string userName = MonoSingleton<FacebookManager>.Instance.PlayerInfo.UserName;
        if (!string.IsNullOrEmpty(userName))
        {
            sb.Append("name=");
            sb.AppendEscapedParam(userName);
        }
    }

    static void appendEmail(ref StringBuilder sb)
    {
        string userEmail = MonoSingleton<FacebookManager>.Instance.PlayerInfo.Email;
        if (!string.IsNullOrEmpty(userEmail))
        {
            sb.Append("&email=");
            sb.AppendEscapedParam(userEmail);
        }
    }

    static void appendPhotoLink(ref StringBuilder sb)
    {
        string userPhotoLink = MonoSingleton<FacebookManager>.Instance.PlayerInfo.ExternalAvatar;
        if (!string.IsNullOrEmpty(userPhotoLink))
        {
            sb.Append("&photoLink=");
            sb.AppendEscapedParam(userPhotoLink);
        }
    }

    static void appendFacebookUserID(ref StringBuilder sb)
    {
        string userFacebookId = FacebookManager.PlayerFbId;
        if (!string.IsNullOrEmpty(userFacebookId))
        {
            sb.Append("&fbId=");
            sb.AppendEscapedParam(userFacebookId);
        }
    }
}
