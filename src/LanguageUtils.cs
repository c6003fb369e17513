/*
 * Picks an enabled language that fits the device locale, or the codes passed in, and returns null
 * when none fits.
 */
using System.Collections.Generic;

public static class LanguageUtils
{
    public static LanguageZone? AutoChooseLanguage(string iso2LetterCode = null, string languageZoneString = null)
    {
        iso2LetterCode ??= PreciseLocale.GetLanguageID().Substring(0, 2).ToLower();
        if (iso2LetterCode == null)
        {
            return null;
        }

        List<LanguageZone> languagesWithMatchingIso639_1 = null;
        foreach (var langType in LanguageConfiguration.GetEnabledLanguages())
        {
            // Compares only the first two letters of each zone name, so "pt-BR" and "pt-PT" both
            // match "pt".
            var iso639 = langType.ToZoneName().Substring(0, 2).ToLower();
            if (iso2LetterCode == iso639)
            {
                languagesWithMatchingIso639_1 ??= new List<LanguageZone>();
                languagesWithMatchingIso639_1.Add(langType);
            }
        }

        if (languagesWithMatchingIso639_1 == null)
        {
            return null;
        }

        if (languagesWithMatchingIso639_1.Count == 1)
        {
            return languagesWithMatchingIso639_1[0];
        }

        // With several matches, the full locale decides after dashes become underscores and case
        // is lowered. "pt-BR" matches pt_br, while "pt-AO" matches neither and yields null.
        languageZoneString = (languageZoneString ?? PreciseLocale.GetLanguageID()).Replace("-", "_").ToLower();

        foreach (var language in languagesWithMatchingIso639_1)
        {
            var languageString = language.ToZoneName().Replace("-", "_").ToLower();
            if (languageZoneString == languageString)
            {
                return language;
            }
        }

        return null;
    }
}
