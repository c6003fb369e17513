/*
 * Unity UI component that keeps a list of registered toggles and switches all the others off when
 * one reports being turned on, so toggles that report through this path leave at most one on.
 * Toggles add and remove themselves with RegisterToggle and UnregisterToggle, and NotifyToggleOn
 * throws for any toggle not registered first.
 */
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Awesome Toggle Group"), DisallowMultipleComponent]
	public class AwesomeToggleGroup : UIBehaviour
	{
		[SerializeField] private bool m_AllowSwitchOff;
		public bool allowSwitchOff { get {return m_AllowSwitchOff;} set { m_AllowSwitchOff = value; } }

		private List<IToggle> m_Toggles = new List<IToggle> ();
		protected AwesomeToggleGroup() { }

		private void ValidateToggleIsInGroup (IToggle toggle)
		{
			if (toggle == null || !m_Toggles.Contains(toggle))
				throw new ArgumentException(string.Format("IToggle {0} is not part of ToggleGroup {1}", new object[] { toggle, this }));
		}

		public void NotifyToggleOn (IToggle toggle)
		{
			ValidateToggleIsInGroup(toggle);

			// Sets isOn false on every other toggle; the one passed in is left as it is.
			for (int index = 0; index < m_Toggles.Count; ++index) {
				if (m_Toggles[index] != toggle) {
					m_Toggles[index].isOn = false;
				}
			}
		}

		public void UnregisterToggle (IToggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		public void RegisterToggle (IToggle toggle)
		{
			// Duplicates are ignored, so a toggle registered twice is listed once and one
			// Unregister removes it.
			if (!m_Toggles.Contains(toggle)) {
				m_Toggles.Add(toggle);
			}
		}

		public bool AnyTogglesOn ()
		{
			for (int index = 0; index < m_Toggles.Count; ++index) {
				if (m_Toggles[index].isOn)
					return true;
			}
			return false;
		}

		public IEnumerable<IToggle> ActiveToggles ()
		{
			for (int i = 0; i < m_Toggles.Count; ++i) {
				var toggle = m_Toggles[i];
				if (toggle.isOn) {
					yield return toggle;
				}
			}
		}

		public void SetAllTogglesOff ()
		{
			// allowSwitchOff is forced true only for the loop and restored afterwards, so any
			// toggle that reads it while being switched off sees true.
			bool oldAllowSwitchOff = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			for (int index = 0; index < m_Toggles.Count; ++index) {
				m_Toggles[index].isOn = false;
			}
			m_AllowSwitchOff = oldAllowSwitchOff;
		}
	}
}
