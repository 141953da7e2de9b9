/*
 * Sets up and coordinates the social features from one scene object. Awake stores the instance for
 * the static entry points and adds the local friends, local player, Facebook and server
 * components; Start then initialises the local player, registers the device, initialises friends
 * and the scorer, and hooks the Facebook events. LoadScoreList uploads the current score, then
 * builds the list from Facebook friends and server scores when logged in, or from local friends
 * and saved scores otherwise. The static methods go through _instance, so Awake must have run
 * first.
 */
using System.Collections.Generic;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Socialization;

public class SocializationManager : UnityEngine.MonoBehaviour
{
    static SocializationManager _instance;

    LocalPlayerCreator _localPlayerCreator;
    LocalFriendsCreator _localFriendsCreator;
    FacebookManager _facebookManager;
    ServerManager _serverManager;
    Scorer _scorer;

    System.Action<List<PlayerInfoWithScore>> tempOnScoreLoaded;

    void Awake()
    {
        _instance = this;
        _localFriendsCreator = gameObject.AddComponent<LocalFriendsCreator>();
        _localPlayerCreator = gameObject.AddComponent<LocalPlayerCreator>();
        _scorer = new Scorer();
        _facebookManager = gameObject.AddComponent<FacebookManager>();
        _serverManager = gameObject.AddComponent<ServerManager>();
    }

    void Start()
    {
        // The local player is created before _scorer.Init, since Scorer reads its PlayerInfo when
        // it adds the player's score entry.
        _localPlayerCreator.Init();
        ServerManager.RegisterUser();
        _localFriendsCreator.Init();
        _scorer.Init(_localPlayerCreator);
        initFacebook();
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        // Removing a handler that already removed itself has no effect, so this also works after
        // the Facebook handlers ran.
        FacebookManager.OnFacebookLoginResult -= _instance.onFacebookLoginDone;
        FacebookManager.OnFacebookFriendsLoaded -= _instance.onFacebookFriendsLoaded;
    }

    public static void LoadScoreList(System.Action<List<PlayerInfoWithScore>> onScoreLoaded)
    {
        // The upload is only sent here; the list below is built without waiting for its reply.
        ServerManager.SaveUserScore();
        _instance.loadScoreList(onScoreLoaded);
    }

    public static void LoginToFacebook()
    {
        _instance._facebookManager.Login();
    }

    public static void UpdatePlayerAvatar(int index)
    {
        var localPlayerInfo = _instance._localPlayerCreator.PlayerInfo;
        localPlayerInfo.InternalAvatar = index.ToString();
        localPlayerInfo.SavePlayerInfo();
        MonoSingleton<FacebookManager>.Instance.PlayerInfo = localPlayerInfo;
    }

    public static void StartCoroutineLoad(System.Collections.IEnumerator coroutine)
    {
        _instance.StartCoroutine(coroutine);
    }

    void initFacebook()
    {
        FacebookManager.OnFacebookLoginResult += _instance.onFacebookLoginDone;
        FacebookManager.OnFacebookFriendsLoaded += _instance.onFacebookFriendsLoaded;

        _facebookManager.Started();
        // UpdateUser is sent at startup only when the player is logged in and IsLoggedInPlugin
        // also holds.
        if (!_facebookManager.IsLogged)
        {
            return;
        }
        if (_facebookManager.IsLoggedInPlugin)
        {
            ServerManager.UpdateUser();
        }
    }

    void onFacebookLoginDone(bool isLogged)
    {
        UnityEngine.Debug.Log("onFacebookLoginDone");
        // Each handler unsubscribes on its first call, so later login or friends events are
        // ignored until initFacebook subscribes again.
        FacebookManager.OnFacebookLoginResult -= onFacebookLoginDone;
        if (isLogged)
        {
            ServerManager.UpdateUser();
        }
    }

    void onFacebookFriendsLoaded()
    {
        FacebookManager.OnFacebookFriendsLoaded -= onFacebookFriendsLoaded;
        if (!FacebookManager.IsUserHasFriends)
        {
            return;
        }

        ServerManager.UpdateUserFriendship();
    }

    void loadScoreList(System.Action<List<PlayerInfoWithScore>> onScoreLoaded)
    {
        tempOnScoreLoaded = onScoreLoaded;
        List<PlayerInfoWithScore> playerInfoWithScores = new List<PlayerInfoWithScore>();
        // Logged in: the callback runs later from the server reply, after Scorer sorts. Otherwise
        // scores are filled and sorted here, highest first, and the callback runs before this
        // method returns.
        if (_facebookManager.IsLogged)
        {
            fillFacebookPlayers(playerInfoWithScores);
            _scorer.fillFacebookScores(playerInfoWithScores, onScoreLoaded);
        }
        else
        {
            fillLocalPlayersInfo(playerInfoWithScores);
            _scorer.fillLocalPlayersScore(playerInfoWithScores);
            playerInfoWithScores.Sort((PlayerInfoWithScore player1, PlayerInfoWithScore player2) => player2.score.CompareTo(player1.score));
            onScoreLoaded.Invoke(playerInfoWithScores);
        }
    }

    void fillLocalPlayersInfo(List<PlayerInfoWithScore> playerInfoWithScores)
    {
        List<PlayerInfo> localPlayers = _localFriendsCreator.FriendsList;
        foreach (var player in localPlayers)
        {
            playerInfoWithScores.Add(new PlayerInfoWithScore(player, 0));
        }
    }

    static void fillFacebookPlayers(List<PlayerInfoWithScore> playerInfoWithScores)
    {
        // The player's own entry goes first, then one per FriendsInfo entry, all at 0 until
        // onScore fills them from the server table.
        var player = MonoSingleton<FacebookManager>.Instance.PlayerInfo;
        playerInfoWithScores.Add(new PlayerInfoWithScore(player, 0));

        foreach (var friend in MonoSingleton<FacebookManager>.Instance.FriendsInfo)
        {
            playerInfoWithScores.Add(new PlayerInfoWithScore(friend.Value, 0));
        }
    }
}
