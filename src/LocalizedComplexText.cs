/*
 * Builds one string from serialized fragments, each either literal text or a translation id. It
 * writes that string to the first supported text component on the object whenever the language
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UI = UnityEngine.UI;

public class LocalizedComplexText : LocalizationListener
{
    [SerializeField]
    List<Fragment> fragments;

    [Serializable]
    class Fragment
    {
        public FragmentType Type;
        public string String;
    }

    enum FragmentType
    {
        LocalizedID,
        String,
    }

    protected override void SetLanguage()
    {
        var textBuilder = new StringBuilder();

        foreach (var fragment in fragments)
        {
            // Fragments are appended in list order. An unknown id adds the undefined placeholder
            // rather than being skipped.
            if (fragment.Type == FragmentType.String)
                textBuilder.Append(fragment.String);
            else if (fragment.Type == FragmentType.LocalizedID)
                textBuilder.Append(Language.Get(fragment.String));
        }

        SetString(textBuilder.ToString());
    }

    void SetString(string text)
    {
        // Tries TextMeshProUGUI, TextMeshPro, UI.Text and TextMesh in that order and writes only
        // to the first one present. With none present it logs an error and the text stays
        // unchanged.
        var textMeshProUGUI = GetComponent<TMPro.TextMeshProUGUI>();
        if (textMeshProUGUI != null)
        {
            textMeshProUGUI.text = text;
            return;
        }

        var textMeshPro = GetComponent<TMPro.TextMeshPro>();
        if (textMeshPro != null)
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
