// The start, the user's part: the commands that move and press the pointer, type, slide, wait
// and show the screen.
using System;
using System.Globalization;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each command's first word picks the case, the second names an object that Find looks up, and the
/// third holds a number or the text to type.
/// </summary>
public static class Commands
{
    /// <summary>Runs one command line, then lets a quarter of a second pass.</summary>
    public static void Run(string line)
    {
        // Splits into at most three parts, so the third keeps its inner spaces: "type codeField AB
        // CD" gives words[2] = "AB CD".
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        switch (words[0])
        {
            case "click":
                if (PointAt(words, words.Length > 2 ? Number(words[2]) : (float?)null))
                {
                    // Host.Frame runs once with the pointer at its new place. PointerHeld is then
                    // true across exactly one more Host.Frame and is false again before the
                    // closing Host.Run.
                    Host.Frame();
                    Host.PointerHeld = true;
                    Host.Frame();
                    Host.PointerHeld = false;
                }
                break;
            case "hold":
                if (PointAt(words, null))
                {
                    Host.Frame();
                    Host.PointerHeld = true;
                    // The pointer stays held for words[2] seconds, so "hold joaca 2" keeps it
                    // pressed through Host.Run(2).
                    Host.Run(Number(words[2]));
                    Host.PointerHeld = false;
                }
                break;
            case "hover":
                if (words.Length == 1)
                    Host.Pointer = new Vector2(-1000, -1000);
                else
                    PointAt(words, null);
                break;
            case "type":
                var field = Find(words[1])?.GetComponent<TMP_InputField>();
                if (field != null && field.interactable)
                    field.text = field.characterLimit > 0 && words[2].Length > field.characterLimit ? words[2].Substring(0, field.characterLimit) : words[2];
                break;
            case "slide":
                var slider = Find(words[1])?.GetComponent<Slider>();
                if (slider != null && slider.interactable)
                    slider.value = Number(words[2]);
                break;
            case "wait":
                Host.Run(Number(words[1]));
                break;
            case "show":
                Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
                foreach (var root in Host.Roots)
                    Show(root, 0);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
        Host.Run(0.25f);
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" reads as one half in any locale. Text that is not a
    /// number throws out of Run.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static GameObject Find(string name)
    {
        var found = Host.Find(name);
        if (found == null)
            Console.WriteLine("No active object named " + name);
        return found;
    }

    /// <summary>The pointer to the object's centre, or to x units from its left edge.</summary>
    private static bool PointAt(string[] words, float? x)
    {
        var target = Find(words[1]);
        if (target == null)
            return false;
        var rect = (RectTransform)target.transform;
        // With x, the left edge is position.x minus width times pivot.x. supportText at x 0, width
        // 29 and pivot 0 has its left edge at 0, so "click supportText 3" points at (3, 5).
        // Without x, the pointer goes to rect.position.
        Host.Pointer = new Vector2(x.HasValue ? rect.position.x - rect.sizeDelta.x * rect.pivot.x + x.Value : rect.position.x, rect.position.y);
        return true;
    }

    private static void Show(GameObject shown, int depth)
    {
        if (!shown.activeInHierarchy)
            return;
        var line = new string(' ', 2 * depth) + shown.name;
        // TMP_Text is tried before Text. Line breaks print as a backslash and n, so each object
        // stays on one output line.
        var text = shown.GetComponent<TMP_Text>()?.text ?? shown.GetComponent<Text>()?.text;
        if (text != null)
            line += ": \"" + text.Replace("\r", "").Replace("\n", "\\n") + "\"";
        var field = shown.GetComponent<TMP_InputField>();
        if (field != null)
            line += " [" + field.text + "]";
        var slider = shown.GetComponent<Slider>();
        if (slider != null)
            line += " = " + slider.value.ToString("0.###", CultureInfo.InvariantCulture);
        // Compares with false, so an object without a Selectable, which gives null, is not marked
        // locked.
        if (shown.GetComponent<Selectable>()?.interactable == false)
            line += " (locked)";
        Console.WriteLine(line);
        foreach (var child in Host.Children(shown))
            Show(child, depth + 1);
    }
}
