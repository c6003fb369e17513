/*
 * Shows the translation for a serialized id on the object's first supported text component. It
 * refreshes on language changes, or when SetID assigns a new id.
 */
using UnityEngine;
using TMPro;
using UI = UnityEngine.UI;

public class LocalizedText : LocalizationListener
{
	[SerializeField]
	protected string ID;

	[ContextMenu("Set text to English (en-GB)")]
	void UpdateFromLanguage_en_gb()
	{
		// Forcing the load lets this editor context menu reload the sheet even when this zone is
		// already current; it then refreshes this one component directly.
		Language.Load(LanguageZone.en_gb, true);
		SetLanguage();
	}

	[ContextMenu("Set text to Portuguese (pt-PT)")]
	void UpdateFromLanguage_pt_pt()
	{
		Language.Load(LanguageZone.pt_pt, true);
		SetLanguage();
	}

	public void SetID(string newID)
	{
		ID = newID;
		SetLanguage();
	}

	public string GetID()
	{
		return ID;
	}

	protected override void SetLanguage()
	{
		SetString(Language.Get(ID));
	}

	void SetString(string text)
	{
		var textMeshProUGUI = GetComponent<TextMeshProUGUI>();
		if (textMeshProUGUI != null)
		{
			textMeshProUGUI.text = text;
			return;
		}

		var textMeshPro = GetComponent<TextMeshPro>();
		if(textMeshPro != null)
		{
			textMeshPro.text = text;
			return;
		}

		var unityText = GetComponent<UI.Text>();
		if (unityText != null)
		{
			unityText.text = text;
			return;
		}

		var textMesh = GetComponent<TextMesh>();
		if (textMesh != null)
		{
			textMesh.text = text;
			return;
		}

		Debug.LogError("ERROR: Couldn't find a valid text component for localization!");
	}
}
