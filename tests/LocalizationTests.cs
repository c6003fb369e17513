/*
 * Tests localization: every enabled language sheet must define the ids the program asks for, with
 * as many format placeholders as callers supply. Other tests cover CSV parsing, reload rules,
 * choosing a language from the culture, and zone names. The rest test the components that react to
 * language changes: localized texts, the on/off tooltip with its toggle group, and the font master
 * with its worker. Set writes private serialized fields through reflection, so components are
 * built inactive, filled, and then activated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.TextCore.LowLevel;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests
{
    // Every id the code and prefabs ask for, with the number of arguments its callers format in.
    const string Ids = "app-name ok yes no submit back exit key-checker/insert:1 key-checker/connecting key-checker/error "
        + "key-checker/html-error-code:1 key-checker/wrong-format-from-server key-checker/invalid key-checker/limit "
        + "key-checker/expired-on-date:1 key-checker/needs-update:3 key-checker/server-message key-checker/wrong-format "
        + "key-checker/one-time-mistake-contact:1 key-checker/incompatible-os:1 billing-contacting billing-failed "
        + "duplicate-transaction billing-unavailable billing-restore-failed error-no-microphone-permission "
        + "error-no-microphones error-microphone-timeout question-try-again i-want-to-purchase-app restore-purchases "
        + "i-have-a-license trial-play";

    /// <summary>
    /// A JToken value is converted to the field's own type, so a JSON array can fill a serialized
    /// array or list field; any other value is stored as it is.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        var info = target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
        info.SetValue(target, value is JToken json ? json.ToObject(info.FieldType) : value);
    }

    /// <summary>
    /// TextMeshProUGUI and TextMeshPro both match TMP_Text; any other component gives null.
    /// </summary>
    static string TextIn(Component c) => c switch { TMP_Text t => t.text, Text t => t.text, TextMesh t => t.text, _ => null };

    [Fact]
    public void LanguageLoadsSheetsListsRepeatedIdsAndSkipsReloads()
    {
        foreach (var zone in LanguageConfiguration.GetEnabledLanguages())
        {
            Language.Load(zone, true);
            Assert.Equal("Program", Language.Get("app-name"));
            foreach (var entry in Ids.Split(' ').Select(e => e.Split(':')))
            {
                // The text is formatted with three markers, and markers 0 to count minus one must
                // survive; an id with no count is only required to exist.
                Assert.True(Language.TryGet(entry[0], out var text), zone + " " + entry[0]);
                var formatted = string.Format(text, "<0>", "<1>", "<2>");
                for (var i = 0; i < (entry.Length > 1 ? int.Parse(entry[1]) : 0); i++)
                    Assert.Contains("<" + i + ">", formatted);
            }
        }

        var sheet = Path.Combine(Resources.Folder, "Localization", "Localization hr.csv");
        // The temporary sheet has header ID, Note, hr. Its q value holds a comma, doubled quotes
        // and a line break inside quotes, and the id l appears twice.
        File.WriteAllText(sheet, "ID,Note,hr\nq,x,\"Da, \"\"ne\"\"\nb\"\nl,,P\nl,,Q\n");
        var zones = new List<LanguageZone>();
        Action record = () => zones.Add(Language.CurrentZone);
        Language.OnLanguageChanged += record;
        // The first load raises OnLanguageChanged, the repeated load of the same zone is skipped,
        // and the forced load raises it again, hence two recorded zones.
        Language.Load(LanguageZone.hr_hr);
        Language.Load(LanguageZone.hr_hr);
        Language.Load(LanguageZone.hr_hr, true);
        Language.OnLanguageChanged -= record;
        File.Delete(sheet);

        Assert.Equal(new[] { LanguageZone.hr_hr, LanguageZone.hr_hr }, zones);
        Assert.Equal("Da, \"ne\"\nb", Language.Get("q"));
        Assert.Equal(new[] { "Da, \"ne\"\nb" }, Language.GetList("q"));
        // A repeated id yields both values from GetList, but TryGet fails and Get returns the
        // undefined marker; an unknown id gives a one-item list holding that marker.
        Assert.Equal(new[] { "P", "Q" }, Language.GetList("l"));
        Assert.False(Language.TryGet("l", out _));
        Assert.Equal("[undefined (id: l)]", Language.Get("l"));
        Assert.Equal(new[] { "[undefined (id: z)]" }, Language.GetList("z"));
        // The unique characters are only those of the loaded values, not of the ID or Note
        // columns.
        Assert.True(Language.CalculateUniqueCharacters().SetEquals("Da, \"ne\"\nbPQ"));
    }

    [Fact]
    public void AutoChooseLanguageMatchesTheLanguageThenTheRegion()
    {
        var culture = CultureInfo.CurrentUICulture;
        Func<string, LanguageZone?> pick = name =>
        {
            CultureInfo.CurrentUICulture = new CultureInfo(name);
            return LanguageUtils.AutoChooseLanguage();
        };
        try
        {
            // A region with no zone of its own falls back to its language (de-AT gives de_de); an
            // exact match wins (pt-BR); an unsupported language gives null.
            Assert.Equal(LanguageZone.de_de, pick("de-AT"));
            Assert.Equal(LanguageZone.pt_br, pick("pt-BR"));
            Assert.Null(pick("ru-RU"));
        }
        finally
        {
            // The culture is restored even when an assertion fails, so later code on this thread
            // sees the original.
            CultureInfo.CurrentUICulture = culture;
        }
        Assert.Equal(LanguageZone.pt_pt, LanguageUtils.AutoChooseLanguage("pt", "pt_pt"));
        // With explicit arguments, an unlisted region gives null even though zones exist for its
        // language.
        Assert.Null(LanguageUtils.AutoChooseLanguage("pt", "pt_ao"));
    }

    [Fact]
    public void EveryZoneHasNamesAndTheSheetsHeadTheirZoneName()
    {
        foreach (LanguageZone zone in Enum.GetValues(typeof(LanguageZone)))
        {
            Assert.False(string.IsNullOrEmpty(zone.ToNativeName()));
            Assert.False(string.IsNullOrEmpty(zone.ToZoneName()));
        }
        foreach (var zone in LanguageConfiguration.GetEnabledLanguages())
        {
            var sheet = Resources.Load<TextAsset>("Localization/Localization " + zone.ToZoneName());
            // Each sheet's header row must be exactly ID and the zone name, ending in a newline.
            Assert.StartsWith("ID," + zone.ToZoneName() + "\n", sheet.text);
        }
        // Assert.Throws needs exactly Exception, not a subclass, for a value outside the enum.
        Assert.Throws<Exception>(() => ((LanguageZone)99).ToZoneName());
    }

    [Fact]
    public void LocalizedTextsFillTheFirstTextComponentAtAwakeAndOnEveryChange()
    {
        using var world = new TestWorld();
        Language.Load(LanguageZone.en_gb, true);
        var kinds = new[] { typeof(TextMeshProUGUI), typeof(TextMeshPro), typeof(Text), typeof(TextMesh) };
        var texts = new List<(Component first, Component second, bool complex)>();
        foreach (var complex in new[] { false, true })
        {
            for (var i = 0; i < kinds.Length; i++)
            {
                var go = new GameObject("T");
                // The object stays inactive until the localized component's fields are set, so
                // Awake sees the ID or fragments.
                go.SetActive(false);
                // The next kind in the list is added before the current one; the assertions show
                // the current kind receives the text while the other stays empty, so the choice
                // does not follow the order in which the components were added.
                var second = i + 1 < kinds.Length ? go.AddComponent(kinds[i + 1]) : null;
                var first = go.AddComponent(kinds[i]);
                if (complex)
                    Set(go.AddComponent<LocalizedComplexText>(), "fragments", JArray.Parse("[{Type:'LocalizedID',String:'yes'},{Type:'String',String:' / '},{Type:'LocalizedID',String:'no'}]"));
                else
                    Set(go.AddComponent<LocalizedText>(), "ID", "yes");
                go.SetActive(true);
                texts.Add((first, second, complex));
            }
        }

        Assert.All(texts, t => Assert.Equal(t.complex ? "Yes / No" : "Yes", TextIn(t.first)));
        Assert.All(texts, t => Assert.True(t.second == null || TextIn(t.second) == ""));
        // A language change re-fills every text without a forced load, because en_gb is the
        // current language and de_de differs from it.
        Language.Load(LanguageZone.de_de);
        Assert.All(texts, t => Assert.Equal(t.complex ? "Ja / Nein" : "Ja", TextIn(t.first)));
    }

    [Fact]
    public void OnOffTooltipFollowsItsToggleAndTheGroupKeepsOneOn()
    {
        using var world = new TestWorld();
        var group = new GameObject("Group").AddComponent<AwesomeToggleGroup>();
        AwesomeToggle Make(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            var toggle = go.AddComponent<AwesomeToggle>();
            // The group is set through the private field while the toggle is inactive, so the
            // toggle joins it on activation.
            Set(toggle, "m_Group", group);
            return toggle;
        }
        var t = Make("T");
        var u = Make("U");
        var addons = t.gameObject.AddComponent<ButtonAddons>();
        var tooltip = t.gameObject.AddComponent<LocalizedOnOffTooltip>();
        Set(tooltip, "translationPathWhenOn", "on");
        Set(tooltip, "translationPathWhenOff", "off");
        t.isOn = true;
        t.gameObject.SetActive(true);
        u.gameObject.SetActive(true);
        Assert.Equal("on", addons.TranslationID);

        // Turning U on turns T off and the tooltip switches the ButtonAddons id to "off". Clicking
        // T turns it on again, and a second click leaves it on because the group keeps one toggle
        // on until allowSwitchOff is set.
        u.isOn = true;
        Assert.False(t.isOn);
        Assert.Equal("off", addons.TranslationID);
        TestWorld.Click("T");
        Assert.False(u.isOn);
        Assert.Equal("on", addons.TranslationID);
        TestWorld.Click("T");
        Assert.True(t.isOn);
        group.allowSwitchOff = true;
        TestWorld.Click("T");
        Assert.Equal("off", addons.TranslationID);

        group.allowSwitchOff = false;
        u.isOn = true;
        // SetAllTogglesOff turns every toggle off even though switching off is not allowed, and
        // leaves allowSwitchOff false afterwards.
        group.SetAllTogglesOff();
        Assert.False(u.isOn);
        Assert.False(group.allowSwitchOff);
        t.isOn = true;
        // A toggle turned on while disabled takes effect in the group when re-enabled, turning T
        // off.
        u.enabled = false;
        u.isOn = true;
        u.enabled = true;
        Assert.False(t.isOn);
        Assert.Equal("off", addons.TranslationID);
        u.enabled = false;
        // A disabled toggle cannot be reported on to the group.
        Assert.Throws<ArgumentException>(() => group.NotifyToggleOn(u));
    }

    [Fact]
    public void FontMasterFillsTheZonesFontAssetAndClearsItOnTheNextChange()
    {
        using var world = new TestWorld();
        Language.Load(LanguageZone.en_gb, true);
        TMP_FontAsset Font(AtlasPopulationMode mode) => TMP_FontAsset.CreateFontAsset(null, 12, 4, GlyphRenderMode.SDFAA, 64, 64, mode);
        var baseAsset = Font(AtlasPopulationMode.Static);
        var other = Font(AtlasPopulationMode.Static);
        var zh = Font(AtlasPopulationMode.Dynamic);
        // The base asset starts with fallbacks other, then zh.
        baseAsset.fallbackFontAssetTable.AddRange(new[] { other, zh });
        var go = new GameObject("Master");
        go.SetActive(false);
        var master = go.AddComponent<TextMeshProLocalizationMaster>();
        Set(master, "fallbackAtlasSize", 256);
        // For zh_cn, the zh asset replaces nothing in the base but becomes its first fallback, and
        // extra atlases are sized by fallbackAtlasSize.
        Set(master, "fontConfigs", new[] { new TextMeshProLocalizationMaster.FontConfig { BaseFontAsset = baseAsset, FontReplacementNames = new[] {
            new TextMeshProLocalizationMaster.LanguageFontReplacement { LanguageZone = LanguageZone.zh_cn, FontAsset = zh, IsFirstFallback = true } } } });
        go.SetActive(true);
        var text = new GameObject("Text", typeof(TextMeshProUGUI), typeof(TextMeshProLocalizationWorker)).GetComponent<TextMeshProUGUI>();
        Assert.Equal(0, text.DirtyCount);

        // Loading zh_cn marks the worker's text dirty once and moves zh to the front of the base
        // asset's fallbacks.
        Language.Load(LanguageZone.zh_cn);
        Assert.Equal(1, text.DirtyCount);
        Assert.Equal(new[] { zh, other }, baseAsset.fallbackFontAssetTable);
        var chars = Language.CalculateUniqueCharacters();
        // The set checked is every character of the loaded sheet plus codes 0 to 254.
        chars.UnionWith(Enumerable.Range(0, 255).Select(i => (char)i));
        var added = zh.fallbackFontAssetTable.ToList();
        Assert.Equal(16, chars.Count(zh.HasCharacter));
        // The zh asset holds 16 of these characters, and the added fallback count follows this
        // formula; for example, 16 + 1 + 256 = 273 characters gives 2 + 1 = 3 added assets.
        Assert.Equal(2 + (chars.Count - 16 - 1) / 256, added.Count);
        Assert.All(chars, c => Assert.True(zh.HasCharacter(c) || added.Any(f => f.HasCharacter(c))));

        Language.Load(LanguageZone.en_gb);
        // Loading en_gb restores the original fallback order, empties zh's fallbacks and clears
        // the characters added to zh and to the extra assets.
        Assert.Equal(new[] { other, zh }, baseAsset.fallbackFontAssetTable);
        Assert.Empty(zh.fallbackFontAssetTable);
        Assert.DoesNotContain(chars, c => zh.HasCharacter(c) || added.Any(f => f.HasCharacter(c)));
    }
}
