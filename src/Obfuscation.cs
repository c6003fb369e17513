/// <summary>
/// The save file's encoding. (Declared; the save-data work fills it.)
/// </summary>
public static class Obfuscation
{
    public static string Xor(string data, string key) => throw new System.NotImplementedException();

    public static string ImproveString(string key, int seed) => throw new System.NotImplementedException();
}
