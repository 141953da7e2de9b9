// Stand-ins for the device's services that the game calls: Facebook sign-in, ads, and the
// picture gallery. None is rebuilt; each does the plain part that lets the game's code run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Facebook
{
    /// <summary>Stand-in for Facebook sign-in: signs in the account that the JSON file named by
    /// GAME_FACEBOOK_ACCOUNT describes, and refuses when there is no such file.</summary>
    public static class SignIn
    {
        public class Account
        {
            public string id { get; set; }
            public string name { get; set; }
            public string email { get; set; }
            public string picture { get; set; }
            public List<Account> friends { get; set; } = new List<Account>();
        }

        public static bool IsSignedIn => Current != null;
        public static Account Current { get; private set; }

        public static void Init() { Current = null; }

        public static bool LogIn()
        {
            var file = Environment.GetEnvironmentVariable("GAME_FACEBOOK_ACCOUNT");
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return false;
            Current = JsonSerializer.Deserialize<Account>(File.ReadAllText(file));
            return true;
        }
    }
}

namespace Ads
{
    /// <summary>Stand-in for the ads network: logs the interstitial it was asked to show.</summary>
    public static class Interstitial
    {
        public static void Show() { Console.Error.WriteLine("Ads: interstitial shown"); }
    }
}

namespace Gallery
{
    /// <summary>Stand-in for the device's picture gallery: the picture file that GAME_GALLERY_PICTURE
    /// names, or null (the player cancelled) when there is none.</summary>
    public static class Picker
    {
        public static byte[] PickImage()
        {
            var file = Environment.GetEnvironmentVariable("GAME_GALLERY_PICTURE");
            return string.IsNullOrEmpty(file) || !File.Exists(file) ? null : File.ReadAllBytes(file);
        }
    }
}
