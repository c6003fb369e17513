public static class Version
{
    /// <summary>
    /// MMmmff packing: 35501 is major 3, minor 55, fix 01, shown as "v3.55.01".
    /// </summary>
    public const int AsInt = VersionConfiguration.Version;
    public static string AsString => string.Format("v{0}", GetVersionAsString(AsInt));

    public static string GetVersionAsString(int version)
    {
        // Minor and fix are always two digits, and major takes whatever remains above 10000.
        return string.Format("{0}.{1:00}.{2:00}", version / 10000, (version / 100) % 100, version % 100);
    }
}
