// Stand-in for the UnifiedIO library: files under Application.persistentDataPath by relative path.
using System.IO;
using System.Text;
using UnityEngine;

namespace UnifiedIO
{
    public static class File
    {
        private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);

        internal static string FullPath(string relativePath) => Path.Combine(Application.persistentDataPath, relativePath);

        /// <summary>
        /// Decodes every byte as UTF-8, so a leading U+FEFF stays part of the text.
        /// </summary>
        public static string ReadText(string relativePath) => utf8.GetString(System.IO.File.ReadAllBytes(FullPath(relativePath)));

        public static void WriteText(string relativePath, string text) => System.IO.File.WriteAllBytes(FullPath(relativePath), utf8.GetBytes(text));

        public static void Copy(string sourceRelativePath, string destinationRelativePath) =>
            System.IO.File.Copy(FullPath(sourceRelativePath), FullPath(destinationRelativePath), true);

        public static Stream GetReadStream(string relativePath) => System.IO.File.OpenRead(FullPath(relativePath));

        public static Stream GetWriteStream(string relativePath) => System.IO.File.Create(FullPath(relativePath));
    }

    public static class Directory
    {
        public static void Create(string relativePath) => System.IO.Directory.CreateDirectory(File.FullPath(relativePath));
    }
}
