// Stand-in for the PreciseLocale plug-in: this machine's locale as "ll-RR", from the current UI
// culture; "en-US" where none is set.
using System.Globalization;

public static class PreciseLocale
{
    public static string GetLanguageID()
    {
        var culture = CultureInfo.CurrentUICulture;
        if (culture.IsNeutralCulture)
            culture = CultureInfo.CreateSpecificCulture(culture.Name);
        if (culture.Equals(CultureInfo.InvariantCulture))
            return "en-US";
        return culture.TwoLetterISOLanguageName + "-" + new RegionInfo(culture.Name).TwoLetterISORegionName;
    }
}
