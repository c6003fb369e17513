/*
 * Holds one layer of input listeners: keys, key sets, named inputs and axes, each a tuple with its
 * callback. In one call, Process runs them in that order, each list in the order its listeners
 * were added, against UnityService and against the keys, inputs and axes that higher contexts
 * already used. Adding an exact duplicate is refused and reported as false, and removing matches
 * the same tuple. Changing Priority raises OnPriorityChange, which InputContextProcessor uses to
 * re-sort its contexts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Listeners under one priority. A listener fires only for a key, input or axis that no context
/// above used; one whose callback returns true uses it up for the contexts below.
/// </summary>
public class InputContext : IInputContext
{
    public event Action OnPriorityChange;

    public int Priority
    {
        get
        {
            return priority;
        }

        set
        {
            // An unchanged value raises nothing, so the processor re-sorts only on a real change.
            if (priority == value)
                return;

            priority = value;
            OnPriorityChange?.Invoke();
        }
    }
    public bool IsExclusive { get; }
    public object Creator { get; set; }

    private int priority;
    private readonly List<(List<KeySet> keySets, KeyState state, Func<List<KeySet>, KeyState, bool> callback)> keySetListeners = new();
    private readonly List<(KeyCode key, KeyState state, Func<KeyCode, KeyState, bool> callback)> keyListeners = new();
    private readonly List<(string input, KeyState state, Func<string, KeyState, bool> callback)> inputListeners = new();
    private readonly List<(string axis, Func<string, float, bool> callback)> axisListeners = new();

    public InputContext(int priority, bool isExclusive)
    {
        this.priority = priority;
        IsExclusive = isExclusive;
    }

    /// <summary>
    /// What a listener uses is added to the sets after the whole context ran, so the other
    /// listeners of this context still see it. Returns whether anything was used.
    /// </summary>
    public bool Process(HashSet<KeyCode> usedKeys, HashSet<string> usedInputs, HashSet<string> usedAxis)
    {
        var keys = new HashSet<KeyCode>();
        var inputs = new HashSet<string>();
        var axes = new HashSet<string>();

        // ToArray copies the list, so a callback may add or remove listeners of this list without
        // breaking the loop; such changes count from the next Process.
        foreach (var (key, state, callback) in keyListeners.ToArray())
        {
            // The callback runs only for a key that is still free and in the given state.
            // Returning false leaves the key free for the contexts below.
            if (!usedKeys.Contains(key) && IsKeyIn(key, state) && callback(key, state))
                keys.Add(key);
        }

        foreach (var (keySets, state, callback) in keySetListeners.ToArray())
        {
            // A set counts only if none of its keys was used above and it is in the state; Up
            // never matches for sets. The callback gets all of the listener's sets, but only the
            // hit sets' keys are marked used. Example: with sets {Ctrl,S} and {F2}, if Ctrl was
            // used above, only {F2} is checked, and if it is down and the callback returns true,
            // F2 alone becomes used.
            var hits = keySets.Where(set => !set.Keys.Any(usedKeys.Contains) && IsKeySetIn(set, state)).ToList();
            if (hits.Count > 0 && callback(keySets, state))
            {
                foreach (var set in hits)
                    keys.UnionWith(set.Keys);
            }
        }

        foreach (var (input, state, callback) in inputListeners.ToArray())
        {
            if (!usedInputs.Contains(input) && IsInputIn(input, state) && callback(input, state))
                inputs.Add(input);
        }

        foreach (var (axis, callback) in axisListeners.ToArray())
        {
            // Axis listeners have no state, so the callback runs on every Process for a free axis,
            // with its current value, even 0.
            if (!usedAxis.Contains(axis) && callback(axis, UnityService.GetAxis(axis)))
                axes.Add(axis);
        }

        usedKeys.UnionWith(keys);
        usedInputs.UnionWith(inputs);
        usedAxis.UnionWith(axes);
        // True when this context used anything. InputContextProcessor does not read this result.
        return keys.Count + inputs.Count + axes.Count > 0;
    }

    private static bool IsKeyIn(KeyCode key, KeyState state)
    {
        switch (state)
        {
            case KeyState.Down: return UnityService.GetKeyDown(key);
            case KeyState.Up: return UnityService.GetKeyUp(key);
            case KeyState.Stay: return UnityService.GetKey(key);
            // Any other KeyState never matches.
            default: return false;
        }
    }

    private static bool IsKeySetIn(KeySet keySet, KeyState state)
    {
        switch (state)
        {
            case KeyState.Down: return keySet.GetDown();
            case KeyState.Stay: return keySet.Get();
            default: return false;
        }
    }

    private static bool IsInputIn(string input, KeyState state)
    {
        switch (state)
        {
            case KeyState.Down: return UnityService.GetButtonDown(input);
            case KeyState.Up: return UnityService.GetButtonUp(input);
            case KeyState.Stay: return UnityService.GetButton(input);
            default: return false;
        }
    }

    private static bool AddNew<T>(List<T> listeners, T listener)
    {
        // Tuples compare by value: the same key or name, the same state, and a callback equal by
        // Delegate.Equals.
        if (listeners.Contains(listener))
            return false;

        listeners.Add(listener);
        return true;
    }

    public bool AddKeySetListener(List<KeySet> keySets, KeyState state, Func<List<KeySet>, KeyState, bool> callback)
    {
        // A List<KeySet> inside a tuple would compare by reference, so the sets are compared
        // element by element with SequenceEqual.
        if (keySetListeners.Any(l => l.keySets.SequenceEqual(keySets) && l.state == state && l.callback == callback))
            return false;

        keySetListeners.Add((keySets, state, callback));
        return true;
    }

    public bool RemoveKeySetListener(List<KeySet> keySets, KeyState state, Func<List<KeySet>, KeyState, bool> callback)
    {
        // Removes every matching entry, though Add lets in only one.
        return keySetListeners.RemoveAll(l => l.keySets.SequenceEqual(keySets) && l.state == state && l.callback == callback) > 0;
    }

    public bool AddKeyListener(KeyCode key, KeyState state, Func<KeyCode, KeyState, bool> callback)
    {
        return AddNew(keyListeners, (key, state, callback));
    }

    public bool RemoveKeyListener(KeyCode key, KeyState state, Func<KeyCode, KeyState, bool> callback)
    {
        // Removes the first equal tuple, and returns true only if one was found.
        return keyListeners.Remove((key, state, callback));
    }

    public bool AddInputListener(string input, KeyState state, Func<string, KeyState, bool> callback)
    {
        return AddNew(inputListeners, (input, state, callback));
    }

    public bool RemoveInputListener(string input, KeyState state, Func<string, KeyState, bool> callback)
    {
        return inputListeners.Remove((input, state, callback));
    }

    public bool AddAxisListener(string axis, Func<string, float, bool> callback)
    {
        return AddNew(axisListeners, (axis, callback));
    }

    public bool RemoveAxisListener(string axis, Func<string, float, bool> callback)
    {
        return axisListeners.Remove((axis, callback));
    }

    public void RemoveAllListeners()
    {
        keySetListeners.Clear();
        keyListeners.Clear();
        inputListeners.Clear();
        axisListeners.Clear();
    }
}
