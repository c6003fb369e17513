/// <summary>
/// Supported language-region codes, written in lowercase with an underscore separator.
/// </summary>
public enum LanguageZone
{
    da_dk, de_de, en_gb, es_es, fr_fr, it_it,
    hr_hr, hu_hu, nl_nl, pt_br, pt_pt, ru_ru, sl_sl, zh_cn,
};
