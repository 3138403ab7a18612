/*
 * Builds each scene the way a scene file would. Register maps scene names to builder methods for
 * EngineHost. Each builder creates its objects inactive through Kit, fills their serialised fields
 * with Kit.Set, and ends with one Kit.Activate, so every Awake sees its fields already set. The
 * shared helpers Canvas, Managers, Options and Tooltips only create objects; the builder that
 * calls them wakes them. The Menu builder reads BoSaveLoadManager.Instance instead of making a
 * save manager, so it relies on the one the Start scene made.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene files: each builder makes the objects, components and serialised fields of one scene.
/// </summary>
public static class Scenes
{
    public const string First = "Start";

    /// <summary>
    /// Every name registered here is also listed in the cursor's sceneNames in BuildStart.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(First, BuildStart);
        EngineHost.RegisterScene("Menu", BuildMenu);
        EngineHost.RegisterScene("Credits", BuildCredits);
        EngineHost.RegisterScene("GameIntro", BuildIntro);
        EngineHost.RegisterScene("Select", BuildSelect);
        EngineHost.RegisterScene("Game", GameScene.Build);
        EngineHost.RegisterScene("DebugWin", WinScene.Build);
        // The project's script execution order: a saved combat resumes once the card and the house are restored.
        EngineHost.ScriptOrder = new List<System.Type> { typeof(CombatOverlayManager) };
    }

    /// <summary>The object "Canvas" with a FadingSceneLoader and its cover, clear at first.</summary>
    public static FadingSceneLoader Canvas(string name = "Canvas")
    {
        var canvas = Kit.Obj(name);
        var loader = Kit.Add<FadingSceneLoader>(canvas);
        // The cover starts fully transparent and lets the pointer through, so the scene is visible
        // and clickable at first. Kit.Set finds the loader's field "cover" by name and throws
        // MissingFieldException if no field or writable property has that name.
        var cover = Kit.Add<CanvasGroup>(Kit.Obj("fadeCover", canvas.transform));
        cover.alpha = 0;
        cover.blocksRaycasts = false;
        Kit.Set(loader, "cover", cover);
        return loader;
    }

    /// <summary>The scene's LocalizationManager and AudioManager.</summary>
    public static void Managers()
    {
        var go = Kit.Obj("Managers");
        // Each call creates a new pair on a new object, so every scene that calls this has its
        // own. The translations asset is set before Kit.Activate, and so before Awake.
        Kit.Set(Kit.Add<LocalizationManager>(go), "translationsFile", GameAssets.Translations);
        Kit.Add<AudioManager>(go);
    }

    private static void BuildStart()
    {
        var gameStart = Kit.Add<GameStart>(Kit.Obj("GameStart"));
        Kit.Set(gameStart, "showLogoTime", 2f);
        Kit.Text("logo", gameStart.transform, "[logo]");
        Kit.Add<BoSaveLoadManager>(Kit.Obj("BoSaveLoadManager"));
        // The cursor drawn where the pointer is, kept across every scene.
        var cursor = Kit.Obj("cursor");
        // RectTransform is added before CursorScript, so the cursor already has one when its
        // scripts wake.
        Kit.Add<RectTransform>(cursor);
        Kit.Add<CursorScript>(cursor);
        // The list repeats every name passed to RegisterScene in Register, Start included.
        Kit.Set(Kit.Add<MultipleScenesObject>(cursor), "sceneNames", new[] { First, "Menu", "Credits", "GameIntro", "Select", "Game", "DebugWin" });
        // Wakes GameStart, its logo, the save manager and the cursor in that order, after all
        // their fields are set.
        Kit.Activate();
    }

    private static void BuildMenu()
    {
        var canvas = Canvas();
        var t = canvas.transform;
        Managers();
        var menu = Kit.Add<MenuWindow>(Kit.Obj("MenuWindow", t));
        var m = menu.transform;
        // The overlay is made inactive, so Kit.Activate leaves it hidden. Its children are
        // activated themselves, so they show as soon as the overlay does.
        var options = Options(t, menu);
        Kit.Set(menu, "fadingSceneLoader", canvas);
        // The menu takes the save manager made by BuildStart rather than one of its own.
        Kit.Set(menu, "saveLoadManager", BoSaveLoadManager.Instance);
        // New game and Continue are also kept in the menu's fields; the other three buttons are
        // reached only through their listeners.
        Kit.Set(menu, "newGameBtn", Kit.Button("newGame", m, menu.StartNewGame, "New game"));
        Kit.Set(menu, "continueBtn", Kit.Button("continue", m, menu.Continue, "Continue"));
        Kit.Button("credits", m, menu.ShowCredits, "Credits");
        Kit.Button("options", m, menu.ShowOptions, "Options");
        Kit.Button("exit", m, menu.ExitTheGame, "Exit");
        Kit.Set(menu, "optionsOverlay", options);
        Kit.Activate();
    }

    /// <summary>The options overlay, hidden at first; OptionsManager saves the settings when it hides.</summary>
    public static GameObject Options(Transform parent, MenuWindow menu)
    {
        var overlay = Kit.Obj("optionsOverlay", parent, false);
        // Naming nothing, the cover takes the pointer off every button outside the overlay while
        // it is shown, leaving only the overlay's own controls usable.
        Kit.Cover(overlay);
        var o = overlay.transform;
        var options = Kit.Add<OptionsManager>(overlay);
        var difficulty = Kit.Add<Dropdown>(Kit.Obj("difficulty", o));
        var volume = Kit.Add<Slider>(Kit.Obj("volume", o));
        var mute = Kit.Add<Toggle>(Kit.Obj("mute", o));
        var timer = Kit.Add<Toggle>(Kit.Obj("disableCombatTimer", o));
        // The dropdown's index argument is dropped; the dropdown itself is passed instead.
        difficulty.onValueChanged.AddListener(i => options.OnDifficultyChange(difficulty));
        mute.onValueChanged.AddListener(options.Mute);
        timer.onValueChanged.AddListener(options.OnDisableTimer);
        Kit.Set(options, "difficultyDropdown", difficulty);
        Kit.Set(options, "volumeSlider", volume);
        Kit.Set(options, "volumeText", Kit.Add<TMPro.TextMeshProUGUI>(Kit.Obj("volumeText", o)));
        Kit.Set(options, "muteToggle", mute);
        Kit.Set(options, "combatTimerToggle", timer);
        Kit.Button("difficultyDown", o, options.DecreaseDifficulty, "<");
        Kit.Button("difficultyUp", o, options.IncreaseDifficulty, ">");
        Kit.Button("volumeDown", o, options.DecreaseVolume, "-");
        Kit.Button("volumeUp", o, options.IncreaseVolume, "+");
        // With a null menu, no Back button is made.
        if (menu != null)
        {
            Kit.Button("optionsBack", o, menu.HideOptions, "Back");
        }
        return overlay;
    }

    private static void BuildCredits()
    {
        var canvas = Canvas();
        Kit.Text("credits", canvas.transform, "Credits");
        // The Credits scene makes no managers; Back fades to the Menu scene through this scene's
        // loader.
        Kit.Button("back", canvas.transform, () => canvas.FadeLoadScene("Menu"), "Back");
        Kit.Activate();
    }

    private static void BuildIntro()
    {
        var canvas = Canvas();
        var t = canvas.transform;
        Managers();
        var panel = Kit.Obj("IntroPanel", t);
        var intro = Kit.Add<GameIntro>(Kit.Obj("GameIntro", t));
        // GameIntro's fields are public, so they are assigned directly instead of through Kit.Set.
        intro.IntroPanel = panel;
        intro.CharactersPanel = Kit.Obj("CharactersPanel", t, false);
        intro.TextElement = Kit.Text("introText", panel.transform);
        intro.NextBtn = Kit.Button("next", panel.transform, null, "Next");
        intro.ClickAnywhere = Kit.Button("clickAnywhere", panel.transform, intro.LoadNextText);
        intro.ElementWithAnimator = Kit.Image("introBackground", panel.transform);
        Kit.Add<Animator>(intro.ElementWithAnimator.gameObject);
        // One voice-over per intro entry, named by index: an IntroEntriesCount of 3 loads intro0,
        // intro1 and intro2.
        intro.VoiceOvers = Enumerable.Range(0, intro.IntroEntriesCount).Select(i => GameAssets.Clip("intro" + i)).ToList();
        Kit.Activate();
    }

    private static void BuildSelect()
    {
        var canvas = Canvas();
        var t = canvas.transform;
        Managers();
        // The rotator lives outside the canvas and gets the full character list, the same list the
        // slots below are built from.
        Kit.Set(Kit.Add<CharactersRotator>(Kit.Obj("CharactersRotator")), "AvailableCharacters", GameAssets.Characters);
        Tooltips(t);
        var selection = Kit.Add<CharacterSelection>(Kit.Obj("CharacterSelection", t));
        var s = selection.transform;
        // One slot per character in list order, named after it: a character named X gives slot_X.
        var slots = GameAssets.Characters.Select(c => Slot("slot_" + c.CharacterName, s, c)).ToList();
        var select = Kit.Button("select", s, selection.Select, "Select");
        Kit.Add<TooltipEntry>(select.gameObject);
        Kit.Button("previous", s, selection.Previous, "<");
        Kit.Button("next", s, selection.Next, ">");
        // When the field's type differs from List<SelectionSlot>, Kit.Set copies the slots into a
        // new list or array of the field's element type, keeping their order.
        Kit.Set(selection, "selectionSlots", slots);
        // The main slot has no character, so Slot gives it no Button and it cannot be clicked.
        Kit.Set(selection, "mainSelectionSlot", Slot("mainSlot", s, null));
        Kit.Set(selection, "characterPortrait", Kit.Add<Animator>(Kit.Obj("portrait", s)));
        Kit.Set(selection, "characterNameText", Kit.Text("characterName", s));
        Kit.Set(selection, "characterBioText", Kit.Text("characterBio", s));
        Kit.Set(selection, "selectButton", select);
        Kit.Set(selection, "lockedSelection", GameAssets.Sprite("locked"));
        Kit.Set(selection, "annSpecialLockedSelection", GameAssets.Sprite("annLocked"));
        Kit.Set(selection, "fadeSceneLoader", canvas);
        Kit.Activate();
    }

    /// <summary>A TooltipManager with its tooltip, hidden at first.</summary>
    public static TooltipManager Tooltips(Transform parent)
    {
        // Nothing here calls Kit.Activate. The manager and the tooltip text wake with the calling
        // builder's Activate, while the tooltip object itself stays inactive.
        var manager = Kit.Add<TooltipManager>(Kit.Obj("TooltipManager", parent));
        var tooltip = Kit.Obj("tooltip", manager.transform, false);
        Kit.Set(manager, "tooltipObject", tooltip);
        Kit.Set(manager, "tooltipText", Kit.Text("tooltipText", tooltip.transform));
        // The hover sound is the first audio play group, so GameAssets.AudioPlayGroups must hold
        // at least one.
        manager.PlayOnHover = GameAssets.AudioPlayGroups[0];
        return manager;
    }

    private static SelectionSlot Slot(string name, Transform parent, Character character)
    {
        var go = Kit.Obj(name, parent);
        var slot = Kit.Add<SelectionSlot>(go);
        Kit.Add<Animator>(go);
        slot.Character = character;
        // The slot's Image sits on the same object as its Animator and any Button.
        Kit.Set(slot, "characterImage", Kit.Add<Image>(go));
        if (character != null)
        {
            // Only slots with a character get a Button, and its listener is the slot's own
            // OnClick.
            Kit.Add<Button>(go).onClick.AddListener(slot.OnClick);
        }
        return slot;
    }
}
