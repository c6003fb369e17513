/*
 * Drives the game from the console: Main makes the App Startup object, then alternates one typed
 * command with Settle, which steps frames until the text built from the open dialogs stops
 * changing. Settle prints that text only when it differs from the shown field, which keeps the
 * last print across calls. The click, type and key commands find their target by GameObject name
 * inside the open Dialog objects, then call its click handlers, set an input field's text, or hold
 * a key down for one frame.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the part of Unity's first scene and player: makes the "App Startup" object, steps frames,
/// prints what the open dialogs show and takes typed commands.
/// </summary>
public static class ConsoleHost
{
    private const string Help = "commands: click NAME | type NAME TEXT | key KEYCODE | quit";

    /// <summary>
    /// Empty at start, so the first Settle prints any screen that has text.
    /// </summary>
    private static string shown = "";

    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        new GameObject("App Startup").AddComponent<AppStartup>();
        Settle();
        Console.WriteLine(Help);

        string line;
        // The loop ends when the player has quit, when input ends (ReadLine gives null), or on the
        // quit command.
        while (!Player.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // The first space-separated word is the command and the trimmed remainder its
            // argument: "type Name  Bob" gives "type" and "Name  Bob". An empty line gives command
            // "" and prints the help.
            var command = line.Split(' ')[0];
            var rest = line.Substring(command.Length).Trim();
            if (command == "quit")
                break;
            else if (command == "click")
                Click(rest);
            else if (command == "type")
                Type(rest);
            else if (command == "key")
                Key(rest);
            else
                Console.WriteLine(Help);
            // Runs after every command, unknown ones included, so whatever a command changed is
            // printed once it settles.
            Settle();
        }
        Console.WriteLine("Quit.");
    }

    private static GameObject FindInDialogs(string name)
    {
        // Dialogs are searched in the reverse of FindObjectsOfType's order, and the first dialog
        // holding a match wins. Since GetComponentsInChildren is called without includeInactive,
        // inactive objects are never found.
        foreach (var dialog in UnityEngine.Object.FindObjectsOfType<Dialog>().Reverse())
        {
            var found = dialog.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.gameObject.name == name);
            if (found != null)
                return found.gameObject;
        }
        Console.WriteLine("Nothing named " + name + " is on screen.");
        return null;
    }

    private static void Click(string name)
    {
        var target = FindInDialogs(name);
        if (target == null)
            return;
        // Each click handler on the target gets a left-button event directly, with no raycast, so
        // nothing on top of the target can block the click.
        foreach (var handler in target.GetComponents<IPointerClickHandler>())
            handler.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Left });
    }

    private static void Type(string rest)
    {
        // The text is the remainder after the name, trimmed, so leading and trailing spaces can't
        // be typed. An object without a TMP_InputField is skipped silently, and a missing name is
        // already reported by FindInDialogs.
        var name = rest.Split(' ')[0];
        var field = FindInDialogs(name)?.GetComponent<TMP_InputField>();
        if (field != null)
            field.text = rest.Substring(name.Length).Trim();
    }

    private static void Key(string name)
    {
        // TryParse is case-sensitive and also accepts a number, so "key 13" gives the KeyCode
        // whose value is 13.
        if (!Enum.TryParse(name, out KeyCode key))
        {
            Console.WriteLine("Unknown key " + name);
            return;
        }
        // The key is down for exactly one Step, so GetKeyDown listeners see it in that frame. The
        // release is seen on the next Step, which Settle makes.
        Player.PressKey(key);
        Player.Step();
        Player.ReleaseKey(key);
    }

    /// <summary>
    /// Steps until the screen has not changed for a while, then prints it if it changed.
    /// </summary>
    private static void Settle()
    {
        string screen = Screen();
        // At most 3000 frames, stopping once 40 frames in a row gave the same text. With the 5 ms
        // sleeps, that is between about 200 ms and 15 s of sleeping.
        for (int frame = 0, still = 0; frame < 3000 && still < 40 && !Player.HasQuit; frame++)
        {
            Player.Step();
            Thread.Sleep(5);
            var now = Screen();
            still = now == screen ? still + 1 : 0;
            screen = now;
        }
        if (screen != shown)
            Console.Write(screen);
        shown = screen;
    }

    private static string Screen()
    {
        var text = new StringBuilder();
        var scene = SceneManager.GetActiveScene().name;
        // A scene with an empty name adds no scene line.
        if (scene != "")
            text.AppendLine("-- scene: " + scene);
        foreach (var dialog in UnityEngine.Object.FindObjectsOfType<Dialog>())
        {
            text.AppendLine("== " + dialog.name);
            foreach (var t in dialog.GetComponentsInChildren<Transform>())
                Describe(t.gameObject, text);
        }
        return text.ToString();
    }

    private static void Describe(GameObject go, StringBuilder text)
    {
        var button = go.GetComponent<Button>();
        var field = go.GetComponent<TMP_InputField>();
        var label = go.GetComponent<TMP_Text>();
        // Buttons are checked first and print their child labels as the caption, and the last
        // branch skips labels whose direct parent is a button, so a caption is not printed twice.
        // A label nested deeper under a button is still printed on its own line.
        if (button != null)
        {
            var caption = string.Join(" ", button.GetComponentsInChildren<TMP_Text>().Select(t => t.text).Where(s => s != ""));
            text.AppendLine("  [" + go.name + "] " + caption + (button.IsInteractable() ? "" : " (greyed)"));
        }
        else if (field != null)
            text.AppendLine("  " + go.name + ": \"" + field.text + "\"" + (field.isFocused ? " (focus)" : ""));
        else if (label != null && label.text != "" && go.transform.parent?.GetComponent<Button>() == null)
            text.AppendLine("  " + label.text.Replace("\n", "\n  "));
    }
}
