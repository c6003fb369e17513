using UnityEngine;

/// <summary>
/// Makes its input context at Awake and hands it to every IInputMapper on its GameObject. The
/// context is processed only between Enable and Disable.
/// </summary>
public class InputContextComponent : MonoBehaviour
{
    [SerializeField]
    private int priority;
    [SerializeField]
    private bool isExclusive;

    public InputContext Context { get; private set; }

    private void Awake()
    {
        Context = new InputContext(priority, isExclusive) { Creator = this };

        foreach (var mapper in GetComponents<IInputMapper>())
            mapper.Register(Context);
    }

    private void OnDestroy()
    {
        Disable();
    }

    public void Enable()
    {
        InputContextProcessor.Add(Context);
    }

    public void Disable()
    {
        InputContextProcessor.Remove(Context);
    }
}
