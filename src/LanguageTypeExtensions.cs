/*
 * Maps each LanguageZone value to two strings: the language's own name for display, and the zone
 * name. Language uses the zone name in the translation resource path and as the sheet's column
 * header, and LanguageUtils compares it against the device locale. Both switches list the same
 * values, and any other value throws an exception naming the enum type and value.
 */
using System;

public static class LanguageTypeExtensions
{
    public static string ToNativeName(this LanguageZone languageType)
    {
        switch (languageType)
        {
            case LanguageZone.da_dk:return "Dansk";
            case LanguageZone.de_de:return "Deutsch";
            case LanguageZone.en_gb:return "English";
            case LanguageZone.es_es:return "Español";
            case LanguageZone.fr_fr:return "Français";
            case LanguageZone.it_it:return "Italiano";
            case LanguageZone.hr_hr:return "Hrvatski";
            case LanguageZone.hu_hu:return "Magyar";
            case LanguageZone.nl_nl:return "Nederlands";
            case LanguageZone.pt_br:return "Português (Brasil)";
            case LanguageZone.pt_pt:return "Português (Portugal)";
            case LanguageZone.ru_ru:return "Рyсский";
            case LanguageZone.sl_sl:return "Slovenščina";
            case LanguageZone.zh_cn:return "简体中文";
            default:
                throw new Exception(string.Format("Unknown {0} {1}", languageType.GetType(), languageType));
        }
    }

    /// <summary>
    /// Some zone names are two letters only (da, hr, hu, nl, ru, sl) while others carry a region.
    /// LanguageUtils relies on the first two letters being the language code in every case.
    /// </summary>
    public static string ToZoneName(this LanguageZone languageType)
    {
        switch (languageType)
        {
            case LanguageZone.da_dk: return "da";
            case LanguageZone.de_de: return "de-DE";
            case LanguageZone.en_gb: return "en-GB";
            case LanguageZone.es_es: return "es-ES";
            case LanguageZone.fr_fr: return "fr-FR";
            case LanguageZone.it_it: return "it-IT";
            case LanguageZone.hr_hr: return "hr";
            case LanguageZone.hu_hu: return "hu";
            case LanguageZone.nl_nl: return "nl";
            case LanguageZone.pt_br: return "pt-BR";
            case LanguageZone.pt_pt: return "pt-PT";
            case LanguageZone.ru_ru: return "ru";
            case LanguageZone.sl_sl: return "sl";
            case LanguageZone.zh_cn: return "zh-CN";
            default:
                throw new Exception(string.Format("Unknown {0} {1}", languageType.GetType(), languageType));
        }
    }
}
