/*
 * Logs the player in through SignIn and copies the account into the player's PlayerInfo. It then
 * rebuilds the friend table from the account's friends and loads an avatar for the player and for
 * each friend, from the cache or else from the picture address. Listeners hear the login result
 * first, false on refusal, and hear the friends event only after all avatars are handled. The
 * static helpers read Instance, so they work only while the component is awake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook;
using UnityEngine;

namespace Assets.Scripts.Shared.Socialization
{
    /// <summary>
    /// The game's side of Facebook login: the player's profile and the friends' profiles with
    /// their avatars, over the sign-in.
    /// </summary>
    public class FacebookManager : MonoSingleton<FacebookManager>
    {
        public static Vector2 AvatarSize = new Vector2(128, 128);

        public static event Action<bool> OnFacebookLoginResult;
        public static event Action OnFacebookFriendsLoaded;

        public PlayerInfo PlayerInfo { get; set; }

        public Dictionary<string, PlayerInfo> FriendsInfo = new Dictionary<string, PlayerInfo>();

        public bool IsLoggedInPlugin
        {
            get { return SignIn.IsSignedIn; }
        }

        /// <summary>
        /// The player's Facebook profile is loaded.
        /// </summary>
        public bool IsLogged { get; private set; }

        public static string PlayerFbId
        {
            get { return Instance.PlayerInfo.FacebookUserID; }
        }

        public static bool IsUserHasFriends
        {
            get { return Instance.FriendsInfo.Count > 0; }
        }

        public static string GetFriendsFids()
        {
            // Friend ids are joined with commas; with no friends the result is empty text.
            return string.Join(",", Instance.FriendsInfo.Keys);
        }

        public void Started()
        {
            SignIn.Init();
        }

        /// <summary>
        /// A refused login reports false and changes nothing.
        /// </summary>
        public void Login()
        {
            if (!SignIn.LogIn())
            {
                if (OnFacebookLoginResult != null)
                    OnFacebookLoginResult(false);
                return;
            }

            var account = SignIn.Current;
            // Login fills the PlayerInfo already assigned rather than making one, so it must be
            // set before Login runs.
            PlayerInfo.FacebookUserID = account.id;
            PlayerInfo.UserName = account.name;
            PlayerInfo.Email = account.email;
            PlayerInfo.ExternalAvatar = account.picture;
            IsLogged = true;
            // The true result goes out before the friends and avatars are loaded.
            if (OnFacebookLoginResult != null)
                OnFacebookLoginResult(true);

            // Friends from an earlier login are dropped, and two friends with one id leave only
            // the later one.
            FriendsInfo.Clear();
            foreach (var friend in account.friends)
            {
                var friendInfo = new PlayerInfo { FacebookUserID = friend.id, ExternalAvatar = friend.picture };
                friendInfo.Init(friend.name);
                friendInfo.InfoState = UserInfoState.IS_READY;
                FriendsInfo[friend.id] = friendInfo;
            }

            foreach (var info in FriendsInfo.Values.Prepend(PlayerInfo))
                loadAvatar(info);

            if (OnFacebookFriendsLoaded != null)
                OnFacebookFriendsLoaded();
        }

        /// <summary>
        /// The cached image when there is one, else the account's picture, which is then cached.
        /// </summary>
        private static void loadAvatar(PlayerInfo info)
        {
            if (info.IsAvatarExist)
            {
                info.LoadAvatar();
                return;
            }

            using (var www = new WWW(info.ExternalAvatar))
            {
                // A picture that fails to decode is marked IS_ERROR and not cached, so the next
                // login downloads it again.
                info.ImageState = info.AvatarTexture.LoadImage(www.bytes) ? UserInfoState.IS_READY : UserInfoState.IS_ERROR;
            }
            if (info.ImageState == UserInfoState.IS_READY)
                info.SaveAvatar();
        }
    }
}
