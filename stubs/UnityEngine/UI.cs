// Stand-in for UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI, and for the
// Camera, Canvas, CanvasGroup and TextMesh components. Nothing is drawn; clicks come from the host.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>
        /// Only listeners added at runtime are called here; Unity's UnityEvent also calls
        /// persistent listeners set up in the Inspector.
        /// </summary>
        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
                listener();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToArray())
                listener(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public InputButton button;
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        Scroll = 7,
        UpdateSelected = 8,
        Select = 9,
        Deselect = 10,
        Move = 11,
        InitializePotentialDrag = 12,
        BeginDrag = 13,
        EndDrag = 14,
        Submit = 15,
        Cancel = 16
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    /// <summary>
    /// Only click and submit entries ever fire in this stub, unlike Unity's EventTrigger, which
    /// also dispatches the other EventTriggerType events such as PointerEnter or Drag.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class TriggerEvent : Events.UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField]
        private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get { return m_Delegates ??= new List<Entry>(); }
            set { m_Delegates = value; }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToArray())
            {
                if (entry.eventID == id)
                    entry.callback?.Invoke(eventData);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnSubmit(BaseEventData eventData) => Execute(EventTriggerType.Submit, eventData);
    }
}

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
    }

    public class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// Interactable when the selectable and every CanvasGroup above it allow it, up to a group
        /// that ignores its parents.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                        return false;
                    if (group.enabled && group.ignoreParentGroups)
                        return true;
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        private void Press()
        {
            if (IsActive() && IsInteractable())
                m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }
}

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float depth;
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}
