using UnityEngine;

/// <summary>
/// Extras of a button: the translation id of its tooltip.
/// </summary>
public class ButtonAddons : MonoBehaviour
{
    public string TranslationID { get; set; }
}
