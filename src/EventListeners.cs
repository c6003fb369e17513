/*
 * Provides a global publish/subscribe bus keyed by the event's compile-time type, where each type
 * maps to one combined Action<T> that Raise invokes with the event. EventListenersPack ties
 * subscriptions to a GameObject by recording the matching removals and running them in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Events
{
    /// <summary>
    /// Values are boxed Action&lt;T&gt; delegates whose T matches their key, which is what lets the
    /// casts hold.
    /// </summary>
    private static Dictionary<Type, object> listenersForEachType = new Dictionary<Type, object>();

    public static EventListenersPack AddListenersPack(MonoBehaviour script)
    {
        return script.gameObject.AddComponent<EventListenersPack>();
    }

    public static void AddListener<T>(Action<T> listener)
    {
        if (listenersForEachType.TryGetValue(typeof(T), out var value))
        {
            Action<T> eventDelegate = (Action<T>)value;
            eventDelegate += listener;
            listenersForEachType[typeof(T)] = eventDelegate;
        }
        else
        {
            listenersForEachType[typeof(T)] = listener;
        }
    }

    public static void RemoveListener<T>(Action<T> listener)
    {
        if (listenersForEachType.TryGetValue(typeof(T), out var value))
        {
            Action<T> wrapper = (Action<T>)value;
            // Delegate subtraction drops the last matching subscription; when none remain the key
            // is removed, so Raise finds nothing.
            wrapper -= listener;
            if (wrapper != null)
                listenersForEachType[typeof(T)] = wrapper;
            else
                listenersForEachType.Remove(typeof(T));
        }
        else if (EventsConfiguration.ErrorOnRemovingNonExistentListener)
        {
            Debug.LogError($"Trying to RemoveListener of type {typeof(T)} but listener is not registered");
        }
    }

    public static void Raise<T>(T e)
    {
        if (listenersForEachType.TryGetValue(typeof(T), out var value))
        {
            var eventDelegate = (Action<T>)value;
            // Lookup uses the exact typeof(T), so an event raised as a subclass type does not
            // reach listeners of its base type.
            eventDelegate(e);
        }
    }
}

public class EventListenersPack : MonoBehaviour
{
    private Action removeAllListeners = () => { };

    public EventListenersPack AddListener<T>(Action<T> listener)
    {
        Events.AddListener(listener);
        // Each registration adds its own removal, so a listener added twice is also removed twice.
        removeAllListeners += () => Events.RemoveListener(listener);
        return this;
    }

    private void removeListeners()
    {
        removeAllListeners();
        removeAllListeners = () => { };
    }

    void OnDestroy()
    {
        removeListeners();
    }
}
