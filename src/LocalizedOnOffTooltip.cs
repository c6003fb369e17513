using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button will have this component if it has a tooltip that must change based on the on/off state of the button.
/// </summary>
[RequireComponent(typeof(ButtonAddons), typeof(AwesomeToggle))]
public class LocalizedOnOffTooltip : MonoBehaviour
{
	/// <summary>
	/// What Tooltip Translation should the user see if they hover over the button while it's ON?
	/// </summary>
	[SerializeField]
	string translationPathWhenOn;

	/// <summary>
	/// What Tooltip Translation should the user see if they hover over the button while it's OFF?
	/// </summary>
	[SerializeField]
	string translationPathWhenOff;

	AwesomeToggle toggle;
	ButtonAddons buttonAddons;

	void Awake ()
	{
		buttonAddons = GetComponent<ButtonAddons>();
		toggle = GetComponent<AwesomeToggle>();

		toggle.onValueChanged.AddListener(OnToggleState);
		// Applies the current state once, because onValueChanged fires only on later changes.
		OnToggleState(toggle.isOn);
	}

	void OnToggleState(bool isOn)
	{
		// Stores a translation ID on ButtonAddons, not translated text.
		buttonAddons.TranslationID = isOn ? translationPathWhenOn : translationPathWhenOff;
	}
}
