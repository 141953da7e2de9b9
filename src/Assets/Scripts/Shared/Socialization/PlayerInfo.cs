/*
 * Stores a user's profile as a small XML document and loads its avatar image into the inherited
 * texture. The file chosen depends on the case: the player, a Facebook friend while the Facebook
 * plugin is logged in, or a local friend keyed by HardwareID. The avatar source switches the same
 * way, between a downloaded JPG per Facebook ID and a bundled local avatar. LoadPlayerInfo reads
 * the elements that SavePlayerInfo writes and marks InfoState ready. LoadAvatar starts a coroutine
 * through SocializationManager that drives ImageState. HardwareID or FacebookUserID must be set
 * before saving or loading, because they pick the file.
 */
using System.IO;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Shared.Socialization
{
    public class PlayerInfo : UserInfo
    {
        public static bool IsPlayerSaveExist
        {
            get { return File.Exists(FullUserPathSave); }
        }

        public bool IsAvatarExist
        {
            // When the plugin is not logged in this reports true without touching the disk.
            get { return MonoSingleton<FacebookManager>.Instance.IsLoggedInPlugin ? File.Exists(ImagePath) : true; }
        }

        private bool IsUserSaveExist
        {
            get { return File.Exists(SaveFileName); }
        }

        /// <summary>
        /// The player always has its own file; while logged in, a Facebook friend is stored one
        /// file per Facebook ID.
        /// </summary>
        private string SaveFileName
        {
            get
            {
                if (IsPlayer)
                    return FullUserPathSave;
                if (!string.IsNullOrEmpty(FacebookUserID) && MonoSingleton<FacebookManager>.Instance != null && MonoSingleton<FacebookManager>.Instance.IsLoggedInPlugin)
                    return FriendPathSave + FacebookUserID + ".xml";

                // For example, HardwareID "3" maps to the file 3.xml inside PathToLocalPlayers.
                return Utils.FileUtils.CombinePath(LocalFriendsCreator.PathToLocalPlayers, HardwareID + ".xml");
            }
        }

        private string ImagePath
        {
            get
            {
                // For example, Facebook ID "42" maps to persistentDataPath/image_42.jpg. Otherwise
                // the InternalAvatar index string is turned into a bundled PNG path.
                if (MonoSingleton<FacebookManager>.Instance.IsLoggedInPlugin)
                    return ImagePathSave + FacebookUserID + ".jpg";

                return LocalAvatarHolder.GetAvatarPath(InternalAvatar);
            }
        }

        public override void Init(string name, bool isPlayer = false)
        {
            base.Init(name, isPlayer);

            // Only the player is ready at once. Other users stay IS_UNKNOWN until LoadPlayerInfo
            // succeeds.
            if (isPlayer)
                InfoState = UserInfoState.IS_READY;
        }

        public bool LoadPlayerInfo()
        {
            // With no file, it returns false and leaves every field and state as it was.
            if (IsUserSaveExist == false)
                return false;

            var doc = new XmlDocument();
            // Clearing the resolver stops the loader from fetching external resources such as
            // DTDs.
            doc.XmlResolver = null;
            doc.Load(SaveFileName);
            // The path must match the layout SavePlayerInfo writes. Unknown child elements are
            // skipped, and missing ones leave the current property values unchanged.
            XmlNodeList childList = doc.SelectSingleNode("FacebookPlayer/DataPlayer").ChildNodes;
            for (int i = 0; i < childList.Count; i++)
            {
                XmlNode node = childList.Item(i);
                if (node.Name == "name")
                    UserName = node.InnerText;
                else if (node.Name == "hardwareId")
                    HardwareID = node.InnerText;
                else if (node.Name == "fid")
                    FacebookUserID = node.InnerText;
                else if (node.Name == "email")
                    Email = node.InnerText;
                else if (node.Name == "internalAvatar")
                    InternalAvatar = node.InnerText;
                else if (node.Name == "externalAvatar")
                    ExternalAvatar = node.InnerText;
                else continue;
            }

            InfoState = UserInfoState.IS_READY;
            return true;
        }

        public void SavePlayerInfo()
        {
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("FacebookPlayer");
            doc.AppendChild(root);

            XmlElement elementData = doc.CreateElement("DataPlayer");
            root.AppendChild(elementData);

            XmlElement name = doc.CreateElement("name");
            name.InnerText = UserName;
            elementData.AppendChild(name);

            XmlElement hardwareId = doc.CreateElement("hardwareId");
            hardwareId.InnerText = HardwareID;
            elementData.AppendChild(hardwareId);

            XmlElement fid = doc.CreateElement("fid");
            fid.InnerText = FacebookUserID;
            elementData.AppendChild(fid);

            XmlElement email = doc.CreateElement("email");
            email.InnerText = Email;
            elementData.AppendChild(email);

            XmlElement internalAvatar = doc.CreateElement("internalAvatar");
            internalAvatar.InnerText = InternalAvatar;
            elementData.AppendChild(internalAvatar);

            XmlElement externalAvatar = doc.CreateElement("externalAvatar");
            externalAvatar.InnerText = ExternalAvatar;
            elementData.AppendChild(externalAvatar);

            // This overwrites the file at SaveFileName, the same path LoadPlayerInfo reads, so the
            // element names in both methods must stay in sync.
            doc.Save(SaveFileName);
        }

        public void LoadAvatar()
        {
            SocializationManager.StartCoroutineLoad(loadAvatarCoroutine());
        }

        private System.Collections.IEnumerator loadAvatarCoroutine()
        {
            var path = ImagePath;
            Debug.Log("loadAvatarCoroutine " + path);
            ImageState = UserInfoState.IS_LOADING;

            Debug.Log("loadAvatarCoroutine Android part");
            byte[] content = null;
            using (var www = new WWW(path.Contains("://") ? path : "file://" + path))
            {
                // Yielding the request suspends the coroutine until the download has finished.
                yield return www;
                content = www.bytes;
                Utils.FileUtils.SetNoBackupFlag(path);
            }

            if (content != null)
            {
                // LoadImage replaces the texture's pixels and size. If content is null, ImageState
                // stays IS_LOADING.
                if (AvatarTexture.LoadImage(content))
                    ImageState = UserInfoState.IS_READY;
                else
                    ImageState = UserInfoState.IS_ERROR;
            }

            yield return null;
        }

        public void SaveAvatar()
        {
            // Only downloaded Facebook avatars are written. Bundled local avatars are never
            // overwritten.
            if (MonoSingleton<FacebookManager>.Instance.IsLoggedInPlugin == false)
                return;

            string path = ImagePath;
            File.WriteAllBytes(path, AvatarTexture.EncodeToJPG());
        }

        // Player save
        public static string UserPathSave = Application.persistentDataPath + Path.DirectorySeparatorChar + "player";
        /// <summary>
        /// The player's profile therefore lives at persistentDataPath/player.xml.
        /// </summary>
        public static string FullUserPathSave = UserPathSave + ".xml";

        // Friend-player save
        public static string FriendPathSave = Utils.FileUtils.CombinePath(Application.persistentDataPath, "friends");

        /// <summary>
        /// This prefix gives avatar files named like image_&lt;FacebookUserID&gt;.jpg.
        /// </summary>
        public static string ImagePathSave = Application.persistentDataPath + Path.DirectorySeparatorChar + "image_";
    }
}
