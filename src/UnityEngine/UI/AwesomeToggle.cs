using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// A toggle for AwesomeToggleGroup. It is in its group while enabled, and joining it while on turns
	/// the others off. A click flips it, but the last toggle on in a group that does not allow
	/// switching off stays on.
	/// </summary>
	public class AwesomeToggle : UIBehaviour, IToggle, IPointerClickHandler
	{
		[SerializeField] private bool m_IsOn;
		[SerializeField] private AwesomeToggleGroup m_Group;

		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;

				var inGroup = m_Group != null && IsActive();
				if (inGroup && !value && !m_Group.allowSwitchOff && !AnyOtherToggleOn())
					return;

				m_IsOn = value;
				if (inGroup && m_IsOn)
					m_Group.NotifyToggleOn(this);

				onValueChanged.Invoke(m_IsOn);
			}
		}

		private bool AnyOtherToggleOn ()
		{
			foreach (var toggle in m_Group.ActiveToggles()) {
				if (toggle != this)
					return true;
			}
			return false;
		}

		protected virtual void OnEnable ()
		{
			if (m_Group == null)
				return;
			m_Group.RegisterToggle(this);
			if (m_IsOn)
				m_Group.NotifyToggleOn(this);
		}

		protected virtual void OnDisable ()
		{
			if (m_Group != null)
				m_Group.UnregisterToggle(this);
		}

		public virtual void OnPointerClick (PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive())
				isOn = !isOn;
		}
	}
}
