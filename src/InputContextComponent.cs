using UnityEngine;

/// <summary>
/// Holds an input context. (Declared; the dialogs work fills it.)
/// </summary>
public class InputContextComponent : MonoBehaviour
{
    public InputContext Context => throw new System.NotImplementedException();

    public void Enable() => throw new System.NotImplementedException();

    public void Disable() => throw new System.NotImplementedException();
}

public abstract class InputContext : IInputContext
{
    public abstract event System.Action OnPriorityChange;
    public int Priority { get; set; }
    public abstract bool IsExclusive { get; }
    public abstract object Creator { get; set; }
    public abstract bool Process(System.Collections.Generic.HashSet<KeyCode> usedKeys, System.Collections.Generic.HashSet<string> usedInputs, System.Collections.Generic.HashSet<string> usedAxis);
    public abstract bool AddKeySetListener(System.Collections.Generic.List<KeySet> keySets, KeyState state, System.Func<System.Collections.Generic.List<KeySet>, KeyState, bool> callback);
    public abstract bool RemoveKeySetListener(System.Collections.Generic.List<KeySet> keySets, KeyState state, System.Func<System.Collections.Generic.List<KeySet>, KeyState, bool> callback);
    public abstract bool AddKeyListener(KeyCode key, KeyState state, System.Func<KeyCode, KeyState, bool> callback);
    public abstract bool RemoveKeyListener(KeyCode key, KeyState state, System.Func<KeyCode, KeyState, bool> callback);
    public abstract bool AddInputListener(string input, KeyState state, System.Func<string, KeyState, bool> callback);
    public abstract bool RemoveInputListener(string input, KeyState state, System.Func<string, KeyState, bool> callback);
    public abstract bool AddAxisListener(string axis, System.Func<string, float, bool> callback);
    public abstract bool RemoveAxisListener(string axis, System.Func<string, float, bool> callback);
    public abstract void RemoveAllListeners();
}
