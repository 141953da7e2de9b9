using System.IO;

namespace Utils
{
    public static class FileUtils
    {
        public static string CombinePath(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }

        public static void createDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Makes the folder that the path needs.
        /// </summary>
        public static void CheckFilePathForWriting(string path)
        {
            createDirectory(Path.GetDirectoryName(path));
        }

        /// <summary>
        /// Marks the file for no device backup; only iOS backs files up, so there is nothing to do here.
        /// </summary>
        public static void SetNoBackupFlag(string path)
        {
        }
    }
}
