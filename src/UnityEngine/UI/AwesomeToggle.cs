using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// A toggle for AwesomeToggleGroup. (Declared; the localization work fills it.)
	/// </summary>
	public class AwesomeToggle : UIBehaviour, IToggle
	{
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn { get; set; }
	}
}
