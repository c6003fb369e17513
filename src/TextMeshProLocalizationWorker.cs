using UnityEngine;

/// <summary>
/// This forces a font asset to read new data from the default atlas and the addendum generated - so that it contains
/// the glyphs needed for our language
/// </summary>
public class TextMeshProLocalizationWorker : MonoBehaviour
{
	TMPro.TMP_Text textMeshPro;

	void Awake()
	{
		textMeshPro = GetComponent<TMPro.TextMeshProUGUI>();

		if (textMeshPro == null)
		{
			textMeshPro = GetComponent<TMPro.TextMeshPro>();

			if (textMeshPro == null)
			{
				Debug.LogError($"No TextMesh Pro component for this worker! ({name})", this);
			}
		}

		// Unlike LocalizationListener, nothing runs at Awake; only later language loads trigger a
		// refresh.
		Language.OnLanguageChanged += SetLanguage;
	}

	void OnDestroy()
	{
		Language.OnLanguageChanged -= SetLanguage;
	}

	void SetLanguage()
	{
		if (textMeshPro == null)
		{
			return;
		}

		// Marks the text for a full rebuild so it picks up glyphs added to font assets after the
		// change.
		textMeshPro.SetAllDirty();
	}


}
