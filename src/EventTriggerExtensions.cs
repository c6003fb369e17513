/*
 * Adds callbacks to a Unity EventTrigger. Each call appends a new entry for the event type, and a
 * variant passes on only left-button pointer events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public static class EventTriggerExtensions
{
    public static void AddListener(this EventTrigger eventTrigger, EventTriggerType eventTriggerType, UnityAction<BaseEventData> callback)
    {
        EventTrigger.Entry e = new EventTrigger.Entry();
        e.eventID = eventTriggerType;
        e.callback.AddListener(callback);
        eventTrigger.triggers.Add(e);
    }

    public static void AddListenerForLeftButton(this EventTrigger eventTrigger, EventTriggerType eventTriggerType, UnityAction<PointerEventData> callback)
    {
        eventTrigger.AddListener(eventTriggerType, ev =>
        {
            // Events from other buttons are dropped before the callback.
            if (((PointerEventData)ev).button != PointerEventData.InputButton.Left)
                return;

            callback((PointerEventData)ev);
        });
    }
}
