// Stand-in for the UnifiedIO library: files under Application.persistentDataPath by relative path.
// (Declared; the save-data work fills it.)
using System;
using System.IO;

namespace UnifiedIO
{
    public static class File
    {
        public static string ReadText(string relativePath) => throw new NotImplementedException();
        public static void WriteText(string relativePath, string text) => throw new NotImplementedException();
        public static void Copy(string sourceRelativePath, string destinationRelativePath) => throw new NotImplementedException();
        public static Stream GetReadStream(string relativePath) => throw new NotImplementedException();
        public static Stream GetWriteStream(string relativePath) => throw new NotImplementedException();
    }

    public static class Directory
    {
        public static void Create(string relativePath) => throw new NotImplementedException();
    }
}
