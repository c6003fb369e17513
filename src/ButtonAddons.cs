using UnityEngine;

/// <summary>
/// Extras of a button. (Declared; the localization work fills it.)
/// </summary>
public class ButtonAddons : MonoBehaviour
{
    public string TranslationID { get; set; }
}
