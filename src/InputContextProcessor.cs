using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Processes the enabled input contexts once a frame, highest priority first; an exclusive context
/// ends the pass. The first Enable of an InputContextComponent creates it, and it is kept across
/// scene loads.
/// </summary>
public class InputContextProcessor : MonoBehaviour
{
    private static InputContextProcessor instance;

    private readonly List<IInputContext> contexts = new List<IInputContext>();
    private bool isSorted;

    public static void Add(IInputContext context)
    {
        if (instance == null)
        {
            instance = new GameObject("Input Context Processor").AddComponent<InputContextProcessor>();
            DontDestroyOnLoad(instance.gameObject);
        }

        if (instance.contexts.Contains(context))
            return;

        instance.contexts.Add(context);
        context.OnPriorityChange += instance.Unsort;
        instance.isSorted = false;
    }

    public static void Remove(IInputContext context)
    {
        if (instance != null && instance.contexts.Remove(context))
            context.OnPriorityChange -= instance.Unsort;
    }

    private void Unsort()
    {
        isSorted = false;
    }

    private void Update()
    {
        if (!isSorted)
        {
            // Stable, so contexts of equal priority keep the order they were enabled in.
            contexts.StableInsertionSort((a, b) => b.Priority.CompareTo(a.Priority));
            isSorted = true;
        }

        var usedKeys = new HashSet<KeyCode>();
        var usedInputs = new HashSet<string>();
        var usedAxis = new HashSet<string>();

        foreach (var context in contexts.ToArray())
        {
            context.Process(usedKeys, usedInputs, usedAxis);
            if (context.IsExclusive)
                break;
        }
    }
}
