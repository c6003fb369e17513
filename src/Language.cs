/*
 * Loads one language's translations from a CSV text resource into static lookup tables and answers
 * string lookups by id. Load reads the sheet's header row to find the column for the zone, fills
 * the tables from each later row, then raises OnLanguageChanged so listeners re-apply their text.
 * Ids that occur once live in translations, and ids that occur more than once move into
 * translationLists. Lookups for unknown ids return a visible placeholder and log a warning.
 */
using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using Resources = UnityEngine.Resources;

public static class Language
{
    static Dictionary<string, string> translations = new Dictionary<string, string>();
    static Dictionary<string, List<string>> translationLists = new Dictionary<string, List<string>>();
    public static LanguageZone CurrentZone { get; private set; }
    public static bool IsInitialized { get; private set; }

    public static event Action OnLanguageChanged;

    /// <summary>
    /// Skips the reload when this zone is already loaded, unless forceLoad is set. Both tables are
    /// cleared first, so no id from the previous zone survives a switch.
    /// </summary>
    public static void Load(LanguageZone zone, bool forceLoad = false)
    {
        if (!forceLoad && IsInitialized && CurrentZone == zone)
        {
            return;
        }

        translations.Clear();
        translationLists.Clear();

        string path = LanguageConfiguration.TranslationFilePath;
        // The resource name is the configured path, a space, then the zone name; for pt_pt this
        // appends " pt-PT".
        path += " " + zone.ToZoneName();
        var csv = Ideafixxxer.CsvParser.CsvParser.Parse(Resources.Load<UnityEngine.TextAsset>(path).text);
        // Row 0 is the header. The column whose header equals the zone name holds this language's
        // text, and column 0 holds the id.
        var zoneColumnIndex = Array.IndexOf(csv[0], zone.ToZoneName());
        for (var i = 1; i < csv.Length; i++)
        {
            var line = csv[i];

            if (line.Length == 0)
            {
                Debug.LogError("Translation Sheet line " + i + " is empty.\nThis usually happens due to incorrect line endings. Change them to Unix(LF) using Sublime.");
                continue;
            }

            var id = line[0];
            var text = line[zoneColumnIndex];

            // If any ID is listed twice, treat it as a "list" of strings, rather than a single value. Typically, these lists will only contain
            // two values, but more can be added.
            if (translationLists.TryGetValue(id, out List<string> list))
            {
                list.Add(text);
            }
            else if (translations.TryGetValue(id, out string firstText))
            {
                // On the second occurrence the first value moves out of translations, so a
                // repeated id is found only through the list lookups and not through Get or
                // TryGet.
                translationLists[id] = new List<string> {firstText, text};
                translations.Remove(id);
            }
            else
            {
                translations[id] = text;
            }
        }
        IsInitialized = true;
        CurrentZone = zone;

        OnLanguageChanged?.Invoke();
    }

    public static string Get(string id)
    {
        return TryGet(id, out string stringWithId) ? stringWithId : GetUndefinedIdMessage(id);
    }

    public static bool TryGet(string id, out string stringWithId)
    {
        return translations.TryGetValue(id, out stringWithId);
    }

    public static List<string> GetList(string id)
    {
        return TryGetList(id, out List<string> stringsWithId) ? stringsWithId : new List<string> {GetUndefinedIdMessage(id)};
    }

    /// <summary>
    /// An id that occurred once is wrapped in a new one-element list, so GetList works for both
    /// kinds of id.
    /// </summary>
    public static bool TryGetList(string id, out List<string> stringsWithId)
    {
        if (translationLists.TryGetValue(id, out stringsWithId))
        {
            return true;
        }

        if (translations.TryGetValue(id, out string stringWithId))
        {
            stringsWithId = new List<string> {stringWithId};
            return true;
        }

        return false;
    }

    public static HashSet<char> CalculateUniqueCharacters()
    {
        var result = new HashSet<char>();

        foreach (var translationPair in translations)
        {
            var str = translationPair.Value;
            for (var i = 0; i < str.Length; i++)
            {
                result.Add(str[i]);
            }
        }

        foreach (var translationListPair in translationLists)
        {
            foreach (var str in translationListPair.Value)
            {
                for (var i = 0; i < str.Length; i++)
                {
                    result.Add(str[i]);
                }
            }
        }

        return result;
    }

    static string GetLanguageNotInitializedMessage()
    {
        return "[language not initialized]";
    }

    static string GetUndefinedIdMessage(string id)
    {
        var fallbackText = "[undefined (id: " + id + ")]";
        Debug.LogWarning(fallbackText);
        return fallbackText;
    }
}
