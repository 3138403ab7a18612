/*
 * Builds the win scene: a BoWinWindow gets the ending text, a hidden summary header and list, the
 * show-summary, end and retry buttons, the loader and the default ending through Kit.Set, and one
 * Kit.Activate then wakes the objects meant to start visible.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "DebugWin" scene: the ending's text and picture, then the run's summary.
/// </summary>
public static class WinScene
{
    public static void Build()
    {
        var loader = Scenes.Canvas();
        var t = loader.transform;
        Scenes.Managers();
        var window = Kit.Add<BoWinWindow>(Kit.Obj("BoWinWindow", t));
        var w = window.transform;
        var wrapper = Kit.Obj("ending", w);
        Kit.Set(window, "textAreaWrapper", wrapper);
        Kit.Set(window, "textArea", Kit.Text("endingText", wrapper.transform));
        // The header is built with Kit.Obj rather than Kit.Text because Kit.Text always makes an
        // active object, and this header starts hidden. The end button below is assembled by hand
        // for the same reason.
        var header = Kit.Add<Text>(Kit.Obj("summaryHeader", w, false));
        header.text = "Your journey";
        Kit.Set(window, "summaryHeader", header.gameObject);
        Kit.Set(window, "summaryWindow", Summary(w));
        Kit.Set(window, "showSummaryBtn", Kit.Button("showSummary", w, window.ShowSummary, "Show the summary").gameObject);
        var theEnd = Kit.Obj("theEnd", w, false);
        Kit.Add<Image>(theEnd);
        Kit.Add<Button>(theEnd).onClick.AddListener(window.OnExit);
        Kit.Text("theEndLabel", theEnd.transform, "The end");
        Kit.Set(window, "theEndBtn", theEnd);
        Kit.Button("tryAgain", w, window.OnTryAgain, "Try again");
        Kit.Set(window, "fadingSceneLoader", loader);
        Kit.Set(window, "mainCanvasTransform", t);
        // First throws if no ending is marked IsDefault.
        Kit.Set(window, "defaultEnding", GameAssets.Endings.First(x => x.IsDefault));
        Kit.Activate();
    }

    /// <summary>The summary list, hidden until shown, and its entry prefab.</summary>
    private static GameObject Summary(Transform parent)
    {
        var go = Kit.Obj("summary", parent, false);
        var summary = Kit.Add<EventsSummaryWindow>(go);
        // The entry prefab stays active but is parked under an inactive holder, so the original
        // never wakes while its instantiated copies do.
        var entry = Kit.Obj("summaryEntry", Kit.Obj("prefabs", null, false).transform);
        Kit.Image("summaryImage", entry.transform);
        Kit.Text("summaryText", entry.transform);
        Kit.Set(summary, "entryPrefab", entry);
        return go;
    }
}
