/*
 * Holds the profile fields shared by the player and friends, two loading states, and an avatar
 * texture sized from FacebookManager.AvatarSize. Init resets both states to IS_UNKNOWN and sets
 * the name and player flag. Dispose destroys the texture and clears the identity fields, and a
 * later Init creates a new texture.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Socialization
{
    public enum UserInfoState
    {
        IS_READY,
        IS_LOADING,
        IS_UNKNOWN,
        IS_ERROR,
    }

    public class UserInfo
    {
        /// <summary>
        /// InfoState follows the profile data and ImageState follows the avatar texture. A field
        /// left unset holds IS_READY, the enum's zero value.
        /// </summary>
        public UserInfoState InfoState;
        public UserInfoState ImageState;

        public UserInfo()
        {
            AvatarTexture = new Texture2D((int) FacebookManager.AvatarSize.x, (int) FacebookManager.AvatarSize.y);
        }

        private string _userName = string.Empty;

        public string UserName 
        {
            // A non-empty Constants.USER_NICKNAME overrides the player's own name only.
            get { return !IsPlayer || string.IsNullOrEmpty(Constants.USER_NICKNAME) ? _userName :  Constants.USER_NICKNAME;} 
            set { _userName = value; }
        }

        public string HardwareID { get; set; }

        public string FacebookUserID { get; set; }

        public string Email { get; set; }

        public string InternalAvatar { get; set; }

        public string ExternalAvatar { get; set; }

        public Texture2D AvatarTexture { get; set; }

        public bool IsPlayer { get; private set; }

        public virtual void Init(string name, bool isPlayer = false)
        {
            InfoState = UserInfoState.IS_UNKNOWN;
            ImageState = UserInfoState.IS_UNKNOWN;
            // The order relative to IsPlayer does not matter, because the nickname override is
            // applied when UserName is read.
            UserName = name;
            IsPlayer = isPlayer;
            if (AvatarTexture == null)
                AvatarTexture = new Texture2D((int) FacebookManager.AvatarSize.x, (int) FacebookManager.AvatarSize.y);
        }

        public virtual void Dispose()
        {
            if (AvatarTexture != null)
            {
                // The texture is nulled after destruction so that Init can tell it must create a
                // new one.
                Object.DestroyImmediate(AvatarTexture, true);
                AvatarTexture = null;
            }
            UserName = string.Empty;
            FacebookUserID = string.Empty;
            InfoState = UserInfoState.IS_UNKNOWN;
            ImageState = UserInfoState.IS_UNKNOWN;
        }
    }
}
