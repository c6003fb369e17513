/*
 * Contract for an input layer that has a priority and an exclusivity flag and raises
 * OnPriorityChange. It registers callbacks for single keys, key sets, named inputs and axes, and
 * each one is removed by passing the same arguments used to add it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IInputContext
{
    event Action OnPriorityChange;

    int Priority { get; }
    bool IsExclusive { get; }
    object Creator { get; set; }

    /// <summary>
    /// Receives the key codes, input names and axis names already claimed, as mutable sets, and
    /// returns a bool.
    /// </summary>
    bool Process(HashSet<KeyCode> usedKeys, HashSet<string> usedInputs, HashSet<string> usedAxis);

    bool AddKeySetListener(List<KeySet> keySets, KeyState state, Func<List<KeySet>, KeyState, bool> callback);

    bool RemoveKeySetListener(List<KeySet> keySets, KeyState state, Func<List<KeySet>, KeyState, bool> callback);

    bool AddKeyListener(KeyCode key, KeyState state, Func<KeyCode, KeyState, bool> callback);

    bool RemoveKeyListener(KeyCode key, KeyState state, Func<KeyCode, KeyState, bool> callback);

    bool AddInputListener(string input, KeyState state, Func<string, KeyState, bool> callback);

    bool RemoveInputListener(string input, KeyState state, Func<string, KeyState, bool> callback);

    bool AddAxisListener(string axis, Func<string, float, bool> callback);

    bool RemoveAxisListener(string axis, Func<string, float, bool> callback);

    void RemoveAllListeners();
}
