// Stand-in for the PreciseLocale plug-in. (Declared; the localization work fills it.)
using System;

public static class PreciseLocale
{
    public static string GetLanguageID() => throw new NotImplementedException();
}
