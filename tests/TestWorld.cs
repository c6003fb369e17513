using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A fresh player for one test: no live objects, no input, and a new persistent data folder.
/// </summary>
public sealed class TestWorld : IDisposable
{
    public string DataPath { get; }

    public TestWorld()
    {
        Player.Reset();
        DataPath = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Application.persistentDataPath = DataPath;
    }

    public void Dispose()
    {
        Player.Reset();
        Directory.Delete(DataPath, true);
    }

    public static void Steps(int frames)
    {
        for (int i = 0; i < frames; i++)
            Player.Step();
    }

    /// <summary>
    /// The live, active object of that name; the newest where several share it.
    /// </summary>
    public static GameObject Find(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == name);
    }

    public static void Click(string name)
    {
        var target = Find(name) ?? throw new InvalidOperationException("nothing named " + name);
        foreach (var handler in target.GetComponents<IPointerClickHandler>())
            handler.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Left });
    }

    public static string TextOf(string name)
    {
        return Find(name).GetComponent<TMPro.TMP_Text>().text;
    }
}
