using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// This controls the loading of new font assets (i.e. an addendum to the FontAsset) for fonts used in
/// localized text.
///
/// If there is a character to be loaded in any text, any font asset that gets loaded onscreen for the
/// first time this session (because the character with it's .notdef is missing in the loaded font asset,
/// causes a new FontAsset View of that FontAsset to load and render that/those character/s), this
/// LocalizationMaster will generate a new addendum of those specific characters.
/// </summary>
public class TextMeshProLocalizationMaster : LocalizationListener
{
	/// <summary>
	/// If the fallback font gets used we want to make it at a big atlas size so it covers most of the
	/// localized characters - though not all.
	/// </summary>
	[SerializeField]
	int fallbackAtlasSize = 1024;

	/// <summary>
	/// One entry per base font. Each replacement names the font asset that supplies glyphs for one
	/// zone.
	/// </summary>
	[Serializable]
	public class FontConfig
	{
		public TMP_FontAsset BaseFontAsset;
		public LanguageFontReplacement[] FontReplacementNames;

		[HideInInspector]
		public List<TMP_FontAsset> DefaultFallbackFontAssets;
	}

	[Serializable]
	public class LanguageFontReplacement
	{
		public LanguageZone LanguageZone;
		public TMP_FontAsset FontAsset;
		public bool IsFirstFallback;

		[SerializeField]
		string languageZoneAsString;

		public void ParseLanguageZone()
		{
			// Enum.TryParse writes the default value on failure, so the previous value is
			// restored. Text that fails to parse leaves LanguageZone as it was.
			var backup = LanguageZone;

			if (string.IsNullOrEmpty(languageZoneAsString))
			{
				return;
			}

			if (!Enum.TryParse(languageZoneAsString, out LanguageZone))
			{
				LanguageZone = backup;
			}
		}
	}

	[SerializeField]
	FontConfig[] fontConfigs;

	List<TMP_FontAsset> loadedConcreteFontAssets = new List<TMP_FontAsset>();

	/// <summary>
	/// Runs in the editor on inspector changes, so a valid string field overrides the enum field.
	/// </summary>
	void OnValidate()
	{
		if (fontConfigs == null)
		{
			return;
		}

		foreach (var fontConfig in fontConfigs)
		{
			foreach (var fontReplacementName in fontConfig.FontReplacementNames)
			{
				fontReplacementName.ParseLanguageZone();
			}
		}
	}

	public override void Awake()
	{
		foreach (var fontConfig in fontConfigs)
		{
			// The snapshot must be taken before base.Awake, which runs SetLanguage and rewrites
			// the fallback table.
			fontConfig.DefaultFallbackFontAssets = new List<TMP_FontAsset>(fontConfig.BaseFontAsset.fallbackFontAssetTable);
		}
		
		base.Awake();
	}

	public override void OnDestroy()
	{
		// Font assets are shared assets, so their glyphs and fallback lists outlive this component
		// unless restored here.
		UnloadLoadedConcreteFontAssets();
		ResetFallbacksForBaseFontAssets();

		base.OnDestroy();
	}

	protected override void SetLanguage()
	{
		// Every change starts from the captured state, so glyphs and fallbacks from the previous
		// language do not pile up.
		UnloadLoadedConcreteFontAssets();
		ResetFallbacksForBaseFontAssets();

		foreach (var fontConfig in fontConfigs)
		{
			if (fontConfig.FontReplacementNames == null || fontConfig.FontReplacementNames.Length == 0)
			{
				continue;
			}

			// At most one replacement applies per config: the first whose zone equals the current
			// one.
			var fontReplacement = Array.Find(fontConfig.FontReplacementNames, repl => repl.LanguageZone == Language.CurrentZone);
			if (fontReplacement != null)
			{
				var fontAsset = fontReplacement.FontAsset;

				if (fontReplacement.IsFirstFallback)
				{
					// Moves the replacement to the front so it is searched first. Removing it
					// beforehand avoids a duplicate entry.
					var fallbackFontAssets = fontConfig.BaseFontAsset.fallbackFontAssetTable;
					fallbackFontAssets.Remove(fontAsset);
					fallbackFontAssets.Insert(0, fontAsset);
				}

				// A font asset shared by several configs is filled only once per language change.
				if (!loadedConcreteFontAssets.Contains(fontAsset))
				{
					AddEssentialCharactersToFontAsset(fontAsset, fontReplacement.IsFirstFallback, fallbackAtlasSize);
					loadedConcreteFontAssets.Add(fontAsset);
				}
			}
		}
	}

	static void AddEssentialCharactersToFontAsset(TMP_FontAsset fontAsset, bool addAsciiCharacters, int fallbackAtlasSize)
	{
		var chars = Language.CalculateUniqueCharacters();
		// A first fallback is searched before the others, so codes 0 to 254 are added as well.
		if (addAsciiCharacters)
		{
			for (var i = 0; i < 255; i++)
			{
				chars.Add((char) i);
			}
		}

		// Add characters in such an order that they are in the same atlas space - 
		// this ensures that letters with different dots or accents are in the same atlas,
		// not scattered all over the place.
		// Don't need to sort by index - just alphabetic order is sufficient to get similar
		// letters together.
		var charList = new List<char>(chars);
		charList.Sort();
		var charsToAdd = string.Join("", charList);

		AddCharactersToFontAsset(fontAsset, charsToAdd, fallbackAtlasSize);
	}

	static void AddCharactersToFontAsset(TMP_FontAsset fontAsset, string chars, int fallbackAtlasSize)
	{
		var charsRemaining = chars;
		var fontAssetToAddTo = fontAsset;

		try
		{
			// Each pass fills one atlas. Characters that don't fit go into a new dynamic asset
			// appended to fontAsset's fallbacks, for at most 10 passes.
			var infinityGuard = 0;
			while (infinityGuard < 10)
			{
				infinityGuard++;

				// Rebuilds the asset's lookup tables so TryAddCharacters sees the glyphs already
				// present.
				fontAssetToAddTo.ReadFontAssetDefinition();

				if (fontAssetToAddTo.TryAddCharacters(charsRemaining, out string remainingCharacters))
				{
					break;
				}

				charsRemaining = remainingCharacters;
				fontAssetToAddTo = CreateFontAsset(fontAsset, fallbackAtlasSize);
				fontAsset.fallbackFontAssetTable.Add(fontAssetToAddTo);
			}

			if (infinityGuard >= 10)
			{
				// If we exited for infinity guard, log an error.
				Debug.LogError($"Infinite loop adding characters to {fontAsset}:\n{chars}");
			}
		}
		catch
		{
			// If this fails, log an error.
			Debug.LogError($"Error adding characters to {fontAsset}:\n{chars}");
		}
		fontAsset.fallbackFontAssetTable.Add(CreateFontAsset(fontAsset, fallbackAtlasSize));
	}

	static TMP_FontAsset CreateFontAsset(TMP_FontAsset fontAsset, int fallbackAtlasSize)
	{
		// Keeps the source file, point size and padding of the original, but uses a square atlas
		// of fallbackAtlasSize (1024 x 1024 by default). Glyphs are added on demand.
		return TMP_FontAsset.CreateFontAsset(
			fontAsset.sourceFontFile,
			fontAsset.faceInfo.pointSize,
			fontAsset.atlasPadding,
			UnityEngine.TextCore.LowLevel.GlyphRenderMode.SDFAA,
			fallbackAtlasSize,
			fallbackAtlasSize,
			AtlasPopulationMode.Dynamic);
	}

	/// <summary>
	/// Requires Awake to have captured DefaultFallbackFontAssets for every config.
	/// </summary>
	void ResetFallbacksForBaseFontAssets()
	{
		foreach (var fontConfig in fontConfigs)
		{
			var fallbackFontAssets = fontConfig.BaseFontAsset.fallbackFontAssetTable;
			fallbackFontAssets.Clear();
			fallbackFontAssets.AddRange(fontConfig.DefaultFallbackFontAssets);
		}
	}

	void UnloadLoadedConcreteFontAssets()
	{
		foreach (var loadedConcreteFontAsset in loadedConcreteFontAssets)
		{
			// Drops glyphs added for the previous language from the asset and its generated
			// fallbacks before the table is emptied.
			loadedConcreteFontAsset.ClearFontAssetData(true);

			foreach (var fallbackFontAsset in loadedConcreteFontAsset.fallbackFontAssetTable)
			{
				fallbackFontAsset.ClearFontAssetData(true);
			}

			loadedConcreteFontAsset.fallbackFontAssetTable.Clear();
		}
		loadedConcreteFontAssets.Clear();
	}


}
