/*
 * Drives one run of the game from text commands and reports what the screen shows as text. Start
 * resets the engine host and shared state, points saves at the given folder, loads the first scene
 * and returns the first screen. Do handles one line and, unless the command failed, advances game
 * time by StepTime (or the wait amount) before returning Screen. Screen prints only the values
 * that changed since the previous print, tracked in shown and shownLabels, followed by the names
 * of the clickable buttons. Clicks and pointer events reach only objects that no Cover overlay
 * catches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MoreMountains.InventoryEngine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One run of the game driven by input lines; each line returns what the screen shows afterwards.
/// </summary>
public static class Session
{
    /// <summary>Game seconds that pass after each input line, enough for fades and card flips.</summary>
    public static float StepTime = 3f;

    /// <summary>
    /// Last value printed for each component; an entry is dropped once its component is no longer
    /// found, so its value prints again when it comes back.
    /// </summary>
    private static readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();
    private static string shownLabels = "";

    /// <summary>Starts the game afresh (as a new process would) with its saves in saveFolder.</summary>
    public static string Start(string saveFolder, int seed = 1)
    {
        EngineHost.Reset();
        UnityEngine.Random.InitState(seed);
        // The folder must exist and be set as persistentDataPath before the scene loads, since the
        // save manager opens its files from that path on first use.
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        Statics.Reset();
        Statics.SettingsState = new SettingsState();
        // Emptied so the first screen of a new run prints every value afresh.
        shown.Clear();
        shownLabels = "";
        GameAssets.Load();
        Scenes.Register();
        SceneManager.LoadScene(Scenes.First);
        EngineHost.Advance(0.1f);
        return Screen();
    }

    public static string Do(string line)
    {
        // Only the first space splits: "click  Start" gives the command "click" and, after the
        // trim below, the argument "Start"; later spaces stay in the argument, as type needs.
        var words = line.Trim().Split(new[] { ' ' }, 2);
        var arg = words.Length > 1 ? words[1].Trim() : "";
        string reply = null;
        float time = StepTime;
        switch (words[0])
        {
            case "click":
                reply = Click(arg);
                break;
            case "key":
                // Key names match ignoring case, so "key escape" presses KeyCode.Escape.
                if (Enum.TryParse(arg, true, out KeyCode key))
                    EngineHost.PressKey(key);
                else
                    reply = "no key " + arg;
                break;
            case "type":
                EngineHost.TypeText(arg);
                break;
            case "hover":
            case "leave":
                reply = Point(arg, words[0] == "hover");
                break;
            case "wait":
                // Invariant culture reads "0.5" as half a second whatever the system locale; text
                // that is not a number throws a FormatException.
                time = float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
                break;
            case "quit":
                // Quit returns at once, with no time passing and no screen printed.
                EngineHost.Quit();
                return "";
            // An empty line just lets StepTime pass and prints what changed.
            case "":
                break;
            default:
                reply = "commands: click, key, type, hover, leave, wait, quit";
                break;
        }
        // A failed or unknown command returns its message and lets no time pass.
        if (reply != null)
            return reply + "\n";
        EngineHost.Advance(time);
        return Screen();
    }

    /// <summary>Every active text that changed since the last print, then the clickable buttons.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        var shows = UnityEngine.Object.FindObjectsOfType<Component>()
            .Where(c => (c is Text || c is TMP_Text || c is Toggle || c is Dropdown || c is Inventory || c is InventoryInputManager) && !Hidden(c.transform)).ToList();
        // What went out of sight is printed again when it comes back.
        foreach (var gone in shown.Keys.Except(shows).ToList())
            shown.Remove(gone);
        foreach (var c in shows)
        {
            var value = Shows(c);
            shown.TryGetValue(c, out var last);
            // A missing entry counts as empty, so an empty text seen for the first time is not
            // printed.
            if ((last ?? "") != value)
                text.AppendLine(c.name + ": " + value.Replace("\n", "\n    "));
            shown[c] = value;
        }
        var labels = string.Join("\n", GUI.Labels);
        // The GUI labels print together when their joined text changes, and not at all when there
        // are none.
        if (labels != shownLabels && labels != "")
            text.AppendLine("gui: " + labels.Replace("\n", "\n    "));
        shownLabels = labels;
        // Names are deduplicated, so two buttons named "Ok" are listed once; Click then acts on
        // the first one found.
        text.AppendLine("buttons: " + string.Join(", ", Clickables().Select(s => s.name).Distinct()));
        return text.ToString();
    }

    /// <summary>What a text shows, a toggle's state, a dropdown's caption, what an inventory holds, whether the inventories are open.</summary>
    private static string Shows(Component c)
    {
        if (c is Text t)
            return t.text ?? "";
        if (c is TMP_Text tmp)
            return tmp.text ?? "";
        if (c is Toggle toggle)
            return toggle.isOn ? "on" : "off";
        if (c is InventoryInputManager inventories)
            return inventories.IsOpen ? "open" : "closed";
        if (c is Inventory inventory)
            return string.Join(", ", inventory.Content.OfType<BoItem>().Select(i => i.LocalizedItemName));
        // Only a Dropdown can reach this line after Screen's filter; a dropdown with no options
        // shows an empty caption.
        var dropdown = (Dropdown)c;
        return dropdown.options.Count > 0 ? dropdown.options[dropdown.value].text : "";
    }

    /// <summary>Under a CanvasGroup faded out to nothing: nothing of it is seen.</summary>
    private static bool Hidden(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            // The object's own group counts as well as every ancestor's, so one panel faded to
            // zero hides everything below it.
            if (group != null && group.alpha == 0)
                return true;
        }
        return false;
    }

    /// <summary>The active, interactable buttons and toggles that no overlay covers.</summary>
    private static IEnumerable<Selectable> Clickables()
    {
        return UnityEngine.Object.FindObjectsOfType<Selectable>().Where(s => (s is Button || s is Toggle) && s.IsInteractable() && !Cover.Covered(s.transform));
    }

    private static string Click(string name)
    {
        var target = Clickables().FirstOrDefault(s => s.name == name);
        // Setting isOn goes through the toggle's setter, which raises its onValueChanged
        // listeners.
        if (target is Toggle toggle)
            toggle.isOn = !toggle.isOn;
        else if (target is Button button)
            button.onClick.Invoke();
        else
            return "no active, interactable button " + name;
        // Null tells Do to advance time and print the screen.
        return null;
    }

    private static string Point(string name, bool enter)
    {
        // Every uncovered behaviour on an object with that name is found, and each one that
        // handles entry or exit gets a fresh event; a named object with no such handler still
        // counts as found.
        var handlers = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.name == name && !Cover.Covered(b.transform)).ToList();
        foreach (var h in handlers.OfType<IPointerEnterHandler>().Where(h => enter))
            h.OnPointerEnter(new PointerEventData());
        foreach (var h in handlers.OfType<IPointerExitHandler>().Where(h => !enter))
            h.OnPointerExit(new PointerEventData());
        return handlers.Count > 0 ? null : "nothing to point at named " + name;
    }
}
