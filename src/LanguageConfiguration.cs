/*
 * Fixed localization settings: separate translation files per language under the Localization
 * path, and the twelve enabled language zones.
 */
using Functional;
using UnifiedIO;
using UnityEngine;

public static class LanguageConfiguration
{
    public const bool GroupDuplicatesInLists = true;
    public const bool UseSeparateFilesPerLanguage = true;
    public const string TranslationFilePath = "Localization/Localization";

    /// <summary>
    /// Builds a new array on each call, so a caller changing it affects no one else.
    /// </summary>
    public static LanguageZone[] GetEnabledLanguages()
    {
        return new[]
        {
            LanguageZone.da_dk,
            LanguageZone.de_de,
            LanguageZone.en_gb,
            LanguageZone.es_es,
            LanguageZone.fr_fr,
            LanguageZone.it_it,
            LanguageZone.hu_hu,
            LanguageZone.nl_nl,
            LanguageZone.pt_br,
            LanguageZone.pt_pt,
            LanguageZone.sl_sl,
            LanguageZone.zh_cn,
        };
    }
}
