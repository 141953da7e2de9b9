/*
 * Maps avatar indices 0–8 to PNG files in the LocalAvatars folder under streaming assets.
 */
using System.IO;
using UnityEngine;

public class LocalAvatarHolder
{
    private const string AvatarExtension = ".png";
    private const int AvatarCount = 9;

    private static string AvatarPath
    {
        get { return Path.Combine(Application.streamingAssetsPath, "LocalAvatars"); }
    }

    public static int GetRandomAvatarIndex()
    {
        // The int overload excludes the upper bound, so this returns 0 to 8.
        return Random.Range(0, AvatarCount);
    }

    public static string GetAvatarPath(int avatarIndex)
    {
        return Path.Combine(AvatarPath, avatarIndex + AvatarExtension);
    }

    public static string GetAvatarPath(string avatarIndex)
    {
        int res = 0;
        try
        {
            // Text that is not a number throws, and the catch leaves res at 0, so avatar 0 is
            // used.
            res = System.Convert.ToInt32(avatarIndex);
        }
        catch {}

        return GetAvatarPath(res); 
    }
}
