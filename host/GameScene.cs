/*
 * Builds the Game scene's object graph in code. Build first creates the Manager object with its
 * managers, then builds the canvas and its parts through the private builders. The pieces are
 * wired to each other and to GameAssets, either through Kit.Set with field names or through public
 * members. GameAssets.Load must run first, because the builders read its lists, and the Sounds and
 * Ambients groups, by index. Objects placed under the "prefabs" holder are templates handed to
 * managers, not live UI, so their buttons get clicks through PrefabClick. ChoiceHover,
 * NamedAfterCharacter and PrefabClick are the small components these built objects carry.
 */
using System.Collections.Generic;
using System.Linq;
using MoreMountains.InventoryEngine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The "Game" scene. Objects wake in creation order: "Manager" (banks, region manager, queue)
/// first, then the characters (rotator before container), then the card window.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Index 0 is the sample group and index 1 the ambient group, following the order
    /// GameAssets.Load creates them in. Many sound slots below share these two groups.
    /// </summary>
    private static AudioPlayGroup Sounds => GameAssets.AudioPlayGroups[0];
    private static AudioPlayGroup Ambients => GameAssets.AudioPlayGroups[1];

    public static void Build()
    {
        // The loader's GameObject doubles as the Manager object, so every manager added below sits
        // on the same object as the FadingSceneLoader.
        var loader = Scenes.Canvas("Manager");
        var manager = loader.gameObject;
        // Kit.Set takes the member name as a string, so every name given to it here and below must
        // exactly match the component's field name.
        Kit.Set(Kit.Add<LocalizationManager>(manager), "translationsFile", GameAssets.Translations);
        var audio = Kit.Add<AudioManager>(manager);
        var graphics = Kit.Add<GraphicsBank>(manager);
        Kit.Add<BoItemsBank>(manager).Items = GameAssets.Items;
        var prefabBank = Kit.Add<PrefabBank>(manager);
        var regions = Kit.Add<RegionTravelManager>(manager);
        var queue = Kit.Add<BoRegionBasedEventQueueEx>(manager);
        var combat = Kit.Add<CombatOverlayManager>(manager);
        var travel = Kit.Add<TravelManager>(manager);
        var weather = Kit.Add<WeatherManager>(manager);
        var dialogs = Kit.Add<DialogManager>(manager);
        var endings = Kit.Add<TemporaryEndingsManager>(manager);
        var toasts = Kit.Add<ToastManager>(manager);
        Kit.Add<_Console.ConsoleGUI>(manager);
        // Templates go under this holder, which is created with false like the endings holder.
        // Objects built under it are handed to managers as prefabs and are not shown directly.
        var prefabs = Kit.Obj("prefabs", null, false).transform;

        // Each name becomes a new bare sprite. The Choice icons set below are separate sprite
        // objects that share these names; they are not these list entries.
        Kit.Set(graphics, "sprites", new[] { "unlocked", "search", "idealist", "loner", "survivalist" }.Select(GameAssets.Sprite).ToList());
        graphics.ChoiceSearchIcon = GameAssets.Sprite("search");
        graphics.ChoiceIdealistIcon = GameAssets.Sprite("idealist");
        graphics.ChoiceLonerIcon = GameAssets.Sprite("loner");
        graphics.ChoiceSurvivalistIcon = GameAssets.Sprite("survivalist");
        Kit.Set(regions, "regions", GameAssets.Regions);
        Kit.Set(queue, "gameJson", GameAssets.Story);
        Kit.Set(queue, "eventQueueConfiguration", new EventQueueConfiguration { PrintDebugInfo = false });
        // The queue is given both the story text and the region manager configured just above.
        Kit.Set(queue, "regionTravelManager", regions);
        Kit.Set(dialogs, "audioManager", audio);
        dialogs.Dialogs = GameAssets.Dialogs;

        var canvas = Kit.Add<Canvas>(Kit.Obj("Canvas"));
        var c = canvas.transform;
        var landscape = Landscape(c, travel, weather, audio);
        // Characters must be built before Card and MiniWindow, because both take the
        // CharactersRotator from the container's object.
        var characters = Characters(c, prefabs);
        dialogs.CharactersContainer = characters;
        // Card hands back the card's front face through cardFront, which travel then uses as its
        // fade-out element below.
        var boWindow = Card(c, queue, loader, travel, combat, characters.GetComponent<CharactersRotator>(), out var cardFront);
        // The mini window template is the prefab bank's only entry.
        Kit.Set(prefabBank, "prefabs", new List<GameObject> { MiniWindow(prefabs, characters.GetComponent<CharactersRotator>()) });
        var resources = ResourcesPanel(c);

        var overlay = Kit.Obj("combatOverlay", c, false);
        Kit.Text("combat", overlay.transform, "COMBAT! Choose before the time runs out.");
        Kit.Set(combat, "combatOverlay", overlay);
        Kit.Set(combat, "timebarBorderImage", Kit.Add<Image>(Kit.Obj("timebarBorder", c, false)));
        Kit.Set(combat, "timebarImage", Kit.Add<Image>(Kit.Obj("timebar", c, false)));
        Kit.Set(combat, "combatAudio", Kit.Add<AudioSource>(Kit.Obj("combatAudio", c)));
        Kit.Set(combat, "dangerClip", Sounds);
        Kit.Set(combat, "hearthbeatClip", GameAssets.Clip("heartbeat"));
        Kit.Set(combat, "dynamicCombatClip", GameAssets.Clip("combat"));
        Kit.Set(combat, "disabledChoiceColor", new Color(0.4f, 0.4f, 0.4f));
        Kit.Set(combat, "travelManager", travel);
        Kit.Set(combat, "audioManager", audio);

        // This line must come after Card, because cardFront only exists once Card has returned.
        travel.FadeOutElements = new List<GameObject> { cardFront };

        var search = Kit.Add<SearchManager>(Kit.Obj("SearchManager", c));
        Kit.Set(search, "mainCanvas", canvas);
        Kit.Set(search, "sceneLoader", loader);
        Kit.Set(search, "housePrefabs", new List<GameObject> { House(prefabs) });
        // Search and cutscenes both hide this same landscape object.
        search.ElementsToHide = new List<GameObject> { landscape };
        search.SearchAmbients = Ambients;
        search.ForceDoorOpenedClips = Sounds;
        search.TinkerDoorOpenedClips = Sounds;

        var cutscenes = Kit.Add<CutscenesManager>(Kit.Obj("CutscenesManager", c));
        // The camp cutscene template takes its name from CutscenesManager.CampCustsceneName.
        var camp = Kit.Obj(CutscenesManager.CampCustsceneName, prefabs);
        Kit.Add<Canvas>(camp);
        Kit.Text("campfire", camp.transform, "The party sits around a campfire.");
        var sit = Kit.Button("sitByTheFire", camp.transform, null, "Sit by the fire");
        // The sit button gets two PrefabClick handlers: one calls ShowUiElements(true) on the card
        // window, and the other calls SetActive(false) on the button's own object.
        Click(sit, boWindow, nameof(BoWindow.ShowUiElements), true);
        Click(sit, sit.gameObject, nameof(GameObject.SetActive), false);
        Kit.Set(cutscenes, "mainCanvas", canvas);
        Kit.Set(cutscenes, "sceneLoader", loader);
        Kit.Set(cutscenes, "cutscenesPrefabs", new List<GameObject> { camp });
        Kit.Set(cutscenes, "uiElementsToHide", new List<CanvasGroup> { resources });
        // The manager receives the whole "characters" holder, which is the container's parent, not
        // the container itself.
        Kit.Set(cutscenes, "charactersObj", characters.transform.parent.gameObject);
        cutscenes.ElementsToHide = new List<GameObject> { landscape };

        // ToList gives the manager its own list, separate from GameAssets.Endings.
        endings.AllEndings = GameAssets.Endings.ToList();
        var winScreen = Kit.Obj("winScreen", c, false);
        Kit.Cover(winScreen);
        Kit.Set(endings, "winScreen", winScreen);
        Kit.Set(endings, "winText", Kit.Text("winText", winScreen.transform));
        Kit.Set(endings, "fadingSceneLoader", loader);
        // The win screen is live UI rather than a template, so OnBack is passed directly as the
        // button's action.
        Kit.Button("winBack", winScreen.transform, boWindow.OnBack, "Back to menu");

        var toast = Kit.Obj("toast", prefabs);
        Kit.Add<CanvasGroup>(toast);
        var oneToast = Kit.Add<OneToast>(toast);
        // Assembles the toast template from a CanvasGroup, a TextMeshPro text and an icon. The
        // toast manager creates toasts from it inside the "toasts" container.
        oneToast.Text = Kit.Add<TextMeshProUGUI>(Kit.Obj("toastText", toast.transform));
        oneToast.Icon = Kit.Image("toastIcon", toast.transform);
        Kit.Set(toasts, "toastPrefab", toast);
        Kit.Set(toasts, "toastsContainer", Kit.Obj("toasts", c).transform);

        Pause(c, boWindow, loader);
        Scenes.Tooltips(c);
        Kit.Activate();
    }

    /// <summary>The landscape behind the card: sky, sun, moon, mountains, weather.</summary>
    private static GameObject Landscape(Transform parent, TravelManager travel, WeatherManager weather, AudioManager audio)
    {
        var landscape = Kit.Obj("landscape", parent);
        var l = landscape.transform;
        // The sky and the mountains are images, and travel keeps their GameObjects. The sun and
        // moon are plain objects.
        travel.TravelBackGround = Kit.Image("sky", l).gameObject;
        travel.SunObject = Kit.Obj("sun", l);
        travel.MoonObject = Kit.Obj("moon", l);
        travel.MountainObject = Kit.Image("mountains", l).gameObject;
        travel.RandomBackgroundStuff = Kit.Obj("birdsAndClouds", l);
        Kit.Add<Animator>(travel.RandomBackgroundStuff);
        travel.StartingTimeOfTheDay = 8;
        // What one travel loop costs each member.
        travel.FoodPerLoop = -2;
        travel.EnergyPerLoop = -2;
        Kit.Set(travel, "travelAudioClips", Sounds);
        // The weather animator gets its own "weather" object inside the landscape.
        Kit.Set(weather, "weatherAnimator", Kit.Add<Animator>(Kit.Obj("weather", l)));
        Kit.Set(weather, "audioManager", audio);
        // There is one weather description: rain, with its own clip and PlaySoundEachSeconds set
        // to 10.
        Kit.Set(weather, "weatherDescriptions", new List<WeatherDescription>
        {
            new WeatherDescription { Name = "rain", AudioClip = GameAssets.Clip("rain"), PlaySoundEachSeconds = 10 },
        });
        return landscape;
    }

    /// <summary>
    /// "characters" holds the portraits' container and the character windows made beside it. The
    /// rotator sits before the container on its object: it restores a saved party in Awake, where
    /// it reads the container's perks, and the container reads the party in its own Awake.
    /// </summary>
    private static CharactersContainer Characters(Transform parent, Transform prefabs)
    {
        var holder = Kit.Obj("characters", parent);
        var go = Kit.Obj("CharactersContainer", holder.transform);
        Kit.Add<VerticalLayoutGroup>(go);
        // The rotator is added before the container on the same object. Swapping these two lines
        // would let the container read the party in Awake before the rotator has restored it.
        Kit.Add<CharactersRotator>(go).AvailableCharacters = GameAssets.Characters;
        var container = Kit.Add<CharactersContainer>(go);
        container.AvailablePerks = GameAssets.Perks;
        container.CharacterPanelSprites = new List<Sprite> { GameAssets.BlankSprite };
        // The panel template is built under prefabs. Panel also places the panel's floating text
        // template there, because that is where the prefabs argument points.
        container.CharacterUIPrefab = Panel("characterPanel", prefabs, prefabs).gameObject;
        // On each copy of the panel, this component renames the texts and buttons after the copy's
        // character.
        Kit.Add<NamedAfterCharacter>(container.CharacterUIPrefab);
        container.CharacterUnlockedClip = GameAssets.BlankClip;
        container.PerkUnlockedClip = GameAssets.BlankClip;
        container.BuffRegisteredClip = GameAssets.BlankClip;
        Kit.Set(container, "statIncreaseClip", GameAssets.Clip("statUp"));
        Kit.Set(container, "statDecreaseClip", GameAssets.Clip("statDown"));
        Kit.Set(container, "inventoryInputManager", Kit.Add<InventoryInputManager>(Kit.Obj("inventoryInput", holder.transform)));

        var window = Kit.Obj("characterWindow", prefabs);
        var w = window.transform;
        // The window template starts invisible and ignores input through its CanvasGroup: alpha 0,
        // not interactable, and not blocking raycasts.
        var hidden = Kit.Add<CanvasGroup>(window);
        hidden.alpha = 0;
        hidden.interactable = false;
        hidden.blocksRaycasts = false;
        var characterWindow = Kit.Add<CharacterWindow>(window);
        Kit.Add<NamedAfterCharacter>(window);
        var stats = Kit.Obj("stats", w);
        Kit.Set(characterWindow, "statsPanel", stats);
        // The window's stats panel reuses Panel with the prefix "status", which gives parts such
        // as "statusHealth" and "statusPortrait".
        var status = Panel("status", stats.transform, prefabs, "status");
        // Index 0 is the status portrait, because Panel creates it before any other button. The
        // true argument includes inactive children in the search.
        status.GetComponentsInChildren<Button>(true)[0].interactable = false;
        Kit.Set(characterWindow, "oneCharacterPanel", status);
        Kit.Set(characterWindow, "characterName", Kit.Text("windowName", w));
        Kit.Set(characterWindow, "groupType", Kit.Text("windowGroups", w));
        Kit.Set(characterWindow, "characterBio", Kit.Text("windowBio", w));
        Kit.Set(characterWindow, "questDescription", Kit.Text("windowQuest", w));
        Kit.Set(characterWindow, "perksPanel", Kit.Obj("perksAndBuffs", w));
        var perkIcon = Kit.Image("perkIcon", prefabs);
        Kit.Add<TooltipEntry>(perkIcon.gameObject);
        Kit.Add<PerkIcon>(perkIcon.gameObject);
        Kit.Set(characterWindow, "perkIconPrefab", perkIcon.gameObject);
        var buffIcon = Kit.Image("buffIcon", prefabs);
        Kit.Add<TooltipEntry>(buffIcon.gameObject);
        Kit.Set(Kit.Add<BuffIcon>(buffIcon.gameObject), "positiveBuffIcon", GameAssets.Sprite("buff"));
        // The BuffIcon is read back with GetComponent because the line above kept only the Kit.Set
        // call, not the component it added.
        Kit.Set(buffIcon.GetComponent<BuffIcon>(), "negativeBuffIcon", GameAssets.Sprite("debuff"));
        Kit.Set(characterWindow, "buffIconPrefab", buffIcon.gameObject);
        // Two places, each its own one-place inventory shown by its own display and slot.
        var inventories = new List<Inventory>();
        var displays = new List<InventoryDisplay>();
        // The loop runs twice, for i = 1 and i = 2, giving "Inventory1" and "Inventory2" with
        // one-slot Content arrays.
        for (int i = 1; i <= 2; i++)
        {
            var inventory = Kit.Add<Inventory>(Kit.Obj("Inventory" + i, w));
            inventory.Content = new InventoryItem[1];
            var display = Kit.Add<InventoryDisplay>(Kit.Obj("inventoryDisplay" + i, w));
            // The display finds its inventory by name, so this string must equal the object name
            // "Inventory" + i given two lines up.
            display.TargetInventoryName = "Inventory" + i;
            Kit.Add<InventorySlot>(Kit.Obj("itemSlot" + i, display.transform));
            inventories.Add(inventory);
            displays.Add(display);
        }
        Kit.Set(characterWindow, "inventories", inventories);
        Kit.Set(characterWindow, "inventoryDisplays", displays);
        Kit.Set(characterWindow, "inventoryOpenAudio", GameAssets.Clip("inventoryOpen"));
        Kit.Set(characterWindow, "inventoryCloseAudio", GameAssets.Clip("inventoryClose"));
        // The close button goes through PrefabClick because the window is a template, and its
        // copies need the click too.
        Click(Kit.Button("closeWindow", w, null, "Close"), characterWindow, nameof(CharacterWindow.OnClose));
        Kit.Set(container, "characterWindowPrefab", window);
        return container;
    }

    /// <summary>
    /// A character's panel: portrait, name, the four stats, the buffs (shown while the pointer is
    /// over the portrait), the floating text prefab for its lines and a dead mark.
    /// </summary>
    private static OneCharacterPanel Panel(string name, Transform parent, Transform prefabs, string prefix = "")
    {
        var go = Kit.Obj(name, parent);
        var t = go.transform;
        Kit.Add<Image>(go);
        var panel = Kit.Add<OneCharacterPanel>(go);
        // With a prefix, Named turns "portrait" into something like "statusPortrait"; the plain
        // panel keeps "portrait".
        var portrait = Kit.Button(Named(prefix, "portrait"), t);
        Kit.Set(panel, "portraitButton", portrait);
        var details = Kit.Add<CanvasGroup>(Kit.Obj(Named(prefix, "details"), t));
        details.alpha = 0;
        // The portrait's ShowOnMouseOver reveals the details group, which starts at alpha 0.
        Kit.Add<ShowOnMouseOver>(portrait.gameObject).Elements = new List<CanvasGroup> { details };
        Kit.Set(panel, "buffs", Kit.Text(Named(prefix, "buffs"), details.transform));
        Kit.Set(panel, "characterName", Kit.Text(Named(prefix, "name"), t));
        foreach (var stat in new[] { "health", "satiety", "stamina", "morale" })
        {
            // The stat strings double as the panel's field names for Kit.Set, so they must match
            // those fields.
            Kit.Set(panel, stat, Kit.Text(Named(prefix, stat), t));
        }
        // The floating text is created under prefabs rather than the panel, so it is a separate
        // template. Its own NamedAfterCharacter renames its copies.
        var says = Kit.Text(Named(prefix, "says"), prefabs);
        Kit.Add<FloatingTextController>(says.gameObject);
        Kit.Add<NamedAfterCharacter>(says.gameObject);
        Kit.Set(panel, "floatingText", says);
        // The dead mark starts inactive, with a "DEAD" text inside it.
        var dead = Kit.Obj(Named(prefix, "deadMark"), t, false);
        Kit.Text(Named(prefix, "dead"), dead.transform, "DEAD");
        Kit.Set(panel, "deadMark", dead);
        return panel;
    }

    private static string Named(string prefix, string name)
    {
        // For example, Named("status", "health") gives "statusHealth", while an empty prefix
        // returns "health" unchanged.
        return prefix == "" ? name : prefix + name.CapitalizeFirsLetter();
    }

    /// <summary>The card window: both faces of the card, four choices and the lose screen.</summary>
    private static BoWindow Card(Transform parent, BoRegionBasedEventQueueEx queue, FadingSceneLoader loader,
        TravelManager travel, CombatOverlayManager combat, CharactersRotator rotator, out GameObject cardFront)
    {
        var go = Kit.Obj("BoWindow", parent);
        var t = go.transform;
        var boWindow = Kit.Add<BoWindow>(go);
        Kit.Set(boWindow, "animator", Kit.Add<Animator>(go));
        Kit.Set(boWindow, "cardAnimationTime", 0.5f);
        // Faces fills the window's four photo and text fields, sets cardFront and returns the back
        // face, which then gets its own event type icon.
        var back = Faces(boWindow, t, "card", out cardFront);
        Kit.Set(boWindow, "frontEventTypeIcon", Kit.Image("questIcon", cardFront.transform));
        Kit.Set(boWindow, "backEventTypeIcon", Kit.Image("questIconBack", back.transform));
        // Creates the four main choices, named choice1 to choice4.
        Kit.Set(boWindow, "choiceUIElements", Choices("choice", 4, t, rotator));
        Kit.Set(boWindow, "eventQueue", queue);
        Kit.Set(boWindow, "fadingSceneLoader", loader);
        Kit.Set(boWindow, "travelManager", travel);
        Kit.Set(boWindow, "combatManager", combat);
        // This is the same front face that travel fades out.
        Kit.Set(boWindow, "uiElementsToHide", new List<GameObject> { cardFront });
        Kit.Set(boWindow, "choiceOnClickSounds", Sounds);
        Kit.Set(boWindow, "loseScreenAmbients", Ambients);

        // The lose screen starts inactive and covers the area. Unlike the win screen, it sits
        // inside the card window.
        var lose = Kit.Obj("loseScreen", t, false);
        Kit.Cover(lose);
        var l = lose.transform;
        Kit.Text("loseTitle", l, "Your journey ends here.");
        // These members are assigned directly instead of through Kit.Set.
        boWindow.loseElement = lose;
        boWindow.reasonLabelele = Kit.Text("loseReason", l);
        boWindow.distanceLabelele = Kit.Text("loseDistance", l);
        Kit.Button("restart", l, boWindow.Restart, "Restart");
        Kit.Button("backToMenu", l, boWindow.OnBack, "Back to menu");
        // This starts inactive, and no buttons are added to it here.
        boWindow.additionalButtonsElement = Kit.Obj("additionalButtons", l, false);
        return boWindow;
    }

    /// <summary>A card's front face (shown) and back face (turned away, as at rest after the flip).</summary>
    private static GameObject Faces(Component window, Transform parent, string name, out GameObject front)
    {
        // The front starts active and the back inactive. The base name also names the front text,
        // so "card" gives a "card" text on the front and "cardTextBack" on the back.
        front = Kit.Obj(name + "Front", parent);
        var back = Kit.Obj(name + "Back", parent, false);
        // BoWindow and BoMiniWindow both receive these fields by the same names, which is why
        // window is typed as a Component.
        Kit.Set(window, "eventFrontPhoto", Kit.Image(name + "Photo", front.transform));
        Kit.Set(window, "eventFrontText", Kit.Text(name, front.transform));
        Kit.Set(window, "eventBackPhoto", Kit.Image(name + "PhotoBack", back.transform));
        Kit.Set(window, "eventBackText", Kit.Text(name + "TextBack", back.transform));
        return back;
    }

    /// <summary>Choice buttons named prefix1..count, each with its text (same name), icon and hover.</summary>
    private static List<BoChoiceWindow> Choices(string prefix, int count, Transform parent, CharactersRotator rotator)
    {
        var list = new List<BoChoiceWindow>();
        for (int i = 1; i <= count; i++)
        {
            // The button and its text share one name, for example "choice2" for both.
            var button = Kit.Button(prefix + i, parent);
            var choice = Kit.Add<BoChoiceWindow>(button.gameObject);
            Kit.Add<ChoiceHover>(button.gameObject).Choice = choice;
            var icon = Kit.Image(prefix + i + "Icon", button.transform);
            Kit.Set(choice, "text", Kit.Text(prefix + i, button.transform));
            Kit.Set(choice, "bgImage", button.GetComponent<Image>());
            Kit.Set(choice, "charactersRotator", rotator);
            Kit.Set(choice, "button", button);
            Kit.Set(choice, "specialPortrait", icon);
            Kit.Set(choice, "specialPortraitTooltip", Kit.Add<TooltipEntry>(icon.gameObject));
            // Three color pairs for the background and the text, for the active, hover and
            // inactive states of the choice.
            Kit.Set(choice, "activeColor", new Color(0.9f, 0.9f, 0.9f));
            Kit.Set(choice, "hoverColor", Color.white);
            Kit.Set(choice, "notActiveColor", new Color(0.5f, 0.5f, 0.5f));
            Kit.Set(choice, "activeTextColor", Color.black);
            Kit.Set(choice, "hoverTextColor", Color.black);
            Kit.Set(choice, "notActiveTextColor", new Color(0.3f, 0.3f, 0.3f));
            list.Add(choice);
        }
        return list;
    }

    /// <summary>The small card a search shows its door, reward and combat events on.</summary>
    private static GameObject MiniWindow(Transform prefabs, CharactersRotator rotator)
    {
        var go = Kit.Obj("miniWindow", prefabs);
        var t = go.transform;
        Kit.Cover(go, "room1", "room2", "room3");
        var mini = Kit.Add<BoMiniWindow>(go);
        Kit.Set(mini, "animator", Kit.Add<Animator>(go));
        Kit.Set(mini, "cardAnimationTime", 0.5f);
        // The back face Faces returns is not kept here; only the front is used, as the element to
        // hide.
        Faces(mini, t, "miniCard", out var front);
        // Creates three choices, named miniChoice1 to miniChoice3.
        Kit.Set(mini, "choiceUIElements", Choices("miniChoice", 3, t, rotator));
        Kit.Set(mini, "uiElementsToHide", new List<GameObject> { front });
        return go;
    }

    /// <summary>The resource counters and the camp button; the CanvasGroup is the cutscene's to fade.</summary>
    private static CanvasGroup ResourcesPanel(Transform parent)
    {
        var go = Kit.Obj("resources", parent);
        var t = go.transform;
        var group = Kit.Add<CanvasGroup>(go);
        var manager = Kit.Add<BoResourcesManager>(go);
        var names = new[] { "health", "satiety", "stamina", "morale" };
        var labels = new[] { "medicine", "food", "energyDrinks", "moraleBoosters" };
        // names and labels are parallel arrays. Index 1, for example, pairs "satiety" with the
        // "food" text, which fills the manager's "satietyCounter" field.
        for (int i = 0; i < 4; i++)
        {
            var resource = Kit.Obj(names[i] + "Resource", t);
            var controller = Kit.Add<OneResourceController>(resource);
            var count = Kit.Text(labels[i], resource.transform);
            Kit.Set(controller, "resourceName", names[i]);
            Kit.Set(controller, "risingColor", new Color(0, 0.6f, 0));
            Kit.Set(controller, "fallingColor", new Color(0.7f, 0, 0));
            Kit.Set(controller, "animator", Kit.Add<Animator>(resource));
            Kit.Set(controller, "valueImage", Kit.Image(labels[i] + "Icon", resource.transform));
            Kit.Set(controller, "arrowImage", Kit.Image(labels[i] + "Arrow", resource.transform));
            Kit.Set(controller, "displayValue", count);
            // The manager's counter and the controller's displayValue are the same Text object.
            Kit.Set(manager, names[i] + "Counter", count);
        }
        manager.HealthResourceChoiceSprite = GameAssets.Sprite("medicine");
        manager.SatietyResourceChoiceSprite = GameAssets.Sprite("food");
        manager.StaminaResourceChoiceSprite = GameAssets.Sprite("energyDrinks");
        manager.MoraleResourceChoiceSprite = GameAssets.Sprite("moraleBoosters");
        manager.UnknownResourceChoiceSprite = GameAssets.Sprite("misc");
        Kit.Set(manager, "resourcesPanel", t);
        Kit.Set(manager, "resourceGainClip", GameAssets.Clip("resourceGain"));
        Kit.Set(manager, "resourceLostClip", GameAssets.Clip("resourceLost"));

        // The camp button is live UI, so ForceCampEvent is passed directly as its click action.
        manager.CampButton = Kit.Button("camp", t, manager.ForceCampEvent, "Set a camp");
        Kit.Add<TooltipEntry>(manager.CampButton.gameObject).TextKey = "Set a camp.";
        manager.AnimationController = Kit.Add<Animator>(manager.CampButton.gameObject);
        manager.CampEventId = "camp";

        // The camp toast starts inactive and is wired into the manager as its ToastWindow.
        var toast = Kit.Obj("campToast", t, false);
        var toastWindow = Kit.Add<ToastWindow>(toast);
        Kit.Set(toastWindow, "localizationKey", "camp_toast");
        Kit.Set(toastWindow, "imageObj", Kit.Add<Image>(toast));
        Kit.Set(toastWindow, "textObj", Kit.Text("campToastText", toast.transform));
        Kit.Set(manager, "toastWindow", toastWindow);
        return group;
    }

    /// <summary>A house with three rooms' slots, each with its door; rooms are drawn from the room prefabs.</summary>
    private static GameObject House(Transform prefabs)
    {
        var go = Kit.Obj("house", prefabs);
        var t = go.transform;
        var house = Kit.Add<House>(go);
        var slots = new List<RoomSlot>();
        for (int i = 1; i <= 3; i++)
        {
            // Creates three slots, room1 to room3, each with a door button (door1 to door3) that
            // is given no click action here.
            var slot = Kit.Add<RoomSlot>(Kit.Obj("room" + i, t));
            Kit.Set(slot, "doorButton", Kit.Button("door" + i, slot.transform, null, "Open the door"));
            slots.Add(slot);
        }
        Kit.Set(house, "roomSlots", slots);
        // Three furnished rooms, each with three search spots. The empty room below has no spots.
        Kit.Set(house, "availableRooms", new List<GameObject>
        {
            Room("kitchen", prefabs, "fridge", "cupboard", "sink"),
            Room("bedroom", prefabs, "wardrobe", "bed", "nightstand"),
            Room("bathroom", prefabs, "cabinet", "bathtub", "laundry"),
        });
        Kit.Set(house, "emptyRoomPrefabs", new List<GameObject> { Room("emptyRoom", prefabs) });
        Kit.Set(house, "dangerBar", Kit.Image("danger", t).gameObject);
        Kit.Set(house, "combatEvents", new List<SearchReward> { Reward(1f, "house_combat") });
        // Two rewards: the medkit with chance 0.5, marked unique, and food with chance 1.
        Kit.Set(house, "rewards", new List<SearchReward> { Reward(0.5f, "reward_medkit", true), Reward(1f, "reward_food") });
        Kit.Set(house, "doorEvents", new List<SearchReward> { Reward(1f, "door_locked") });
        Kit.Set(house, "searchCompletedAudioClip", Sounds);
        Kit.Set(house, "onDoorOpenedAudioClip", Sounds);
        Kit.Set(house, "dangerRisingAudioClip", GameAssets.Clip("dangerRising"));
        Kit.Set(house, "singleHearthBeat", Sounds);
        Kit.Set(house, "nightWindows", Kit.Obj("nightWindows", t, false));
        var exit = Kit.Button("exitHouse", t, null, "Leave the house");
        // global:: picks the House type, because inside this class the bare name House refers to
        // the builder method.
        Click(exit, house, nameof(global::House.Exit));
        Kit.Set(house, "exitBtn", exit.gameObject);
        return go;
    }

    private static GameObject Room(string name, Transform prefabs, params string[] spots)
    {
        var go = Kit.Obj(name, prefabs);
        var room = Kit.Add<Room>(go);
        // A room without spots is marked empty, which is how "emptyRoom" gets Empty set to true.
        room.Empty = spots.Length == 0;
        // The closed-room overlay is named after the room plus "Dark", for example "kitchenDark".
        room.closedRoomOverlay = Kit.Image(name + "Dark", go.transform);
        Kit.Cover(room.closedRoomOverlay.gameObject, name);
        foreach (var spot in spots)
        {
            // Spot buttons get text such as "Search the fridge" and no click action here.
            Kit.Button(spot, go.transform, null, "Search the " + spot);
        }
        return go;
    }

    private static SearchReward Reward(float chance, string eventId, bool unique = false)
    {
        return new SearchReward { Chance = chance, EventId = eventId, Unique = unique };
    }

    /// <summary>Escape's pause menu and its options overlay.</summary>
    private static void Pause(Transform parent, BoWindow boWindow, FadingSceneLoader loader)
    {
        var go = Kit.Obj("PauseAndOptionsManager", parent);
        var pause = Kit.Add<PauseAndOptionsManager>(go);
        var menu = Kit.Obj("pauseMenu", go.transform, false);
        Kit.Cover(menu);
        var m = menu.transform;
        Kit.Text("paused", m, "Paused");
        // The resume, options and save-and-exit buttons are live UI, so each one takes the pause
        // manager's method directly.
        Kit.Set(pause, "resumeButton", Kit.Button("resume", m, pause.HideMenuOverlay, "Resume"));
        Kit.Set(pause, "optionsButton", Kit.Button("options", m, pause.ShowOptionsOverlay, "Options"));
        Kit.Set(pause, "exitButton", Kit.Button("saveAndExit", m, pause.ExitGame, "Save and exit"));
        var options = Scenes.Options(go.transform, null);
        // This Back button is added on top of what Scenes.Options builds, and it calls
        // HideOptionsOverlay.
        Kit.Button("optionsBack", options.transform, pause.HideOptionsOverlay, "Back");
        Kit.Set(pause, "menuOverlay", menu);
        Kit.Set(pause, "optionsOverlay", options);
        Kit.Set(pause, "boWindow", boWindow);
        Kit.Set(pause, "fadingSceneLoader", loader);
    }

    /// <summary>Wires a prefab button's persistent click handler (copied with the prefab).</summary>
    private static void Click(Button button, Object target, string method, bool argument = false)
    {
        // Each call adds one more PrefabClick, so two calls on the same button, as with the sit
        // button, give it two handlers.
        var click = Kit.Add<PrefabClick>(button.gameObject);
        click.Target = target;
        click.Method = method;
        // Argument is stored even for methods that take no parameters. PrefabClick passes it only
        // to methods with exactly one parameter.
        click.Argument = argument;
    }
}

/// <summary>
/// The choice's EventTrigger: pointer enter and exit call BoChoiceWindow.SetHover.
/// </summary>
public class ChoiceHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Choices sets this to the BoChoiceWindow on the same button.
    /// </summary>
    public BoChoiceWindow Choice;

    public void OnPointerEnter(PointerEventData eventData)
    {
        Choice.SetHover(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Choice.SetHover(false);
    }
}

/// <summary>
/// Names a character's panel or window parts, or a floating text made on a panel, after the
/// character ("sara" + "Health" gives "saraHealth"), so each party member's texts and buttons read
/// apart; Inventory objects keep the names the inventories are found by.
/// </summary>
public class NamedAfterCharacter : MonoBehaviour
{
    private void Start()
    {
        // Walks up from this object to the nearest ancestor, or itself, that has a panel
        // controller or a CharacterWindow. If there is none, owner becomes null and the next
        // GetComponent call throws.
        var owner = transform;
        while (owner.GetComponent<ICharacterPanelController>() == null && owner.GetComponent<CharacterWindow>() == null)
        {
            owner = owner.parent;
        }
        // When an object has both components, the panel controller wins. The window's character is
        // read only when there is no controller.
        var character = owner.GetComponent<ICharacterPanelController>()?.Character ?? owner.GetComponent<CharacterWindow>().Character;
        // Includes inactive children and this object itself. Only objects with a Text or a
        // Selectable are renamed, so other parts keep their names.
        foreach (var part in GetComponentsInChildren<Transform>(true))
        {
            if (part.GetComponent<Text>() != null || part.GetComponent<Selectable>() != null)
            {
                // "(Clone)" is stripped first, so on sara's copy a text named "says(Clone)"
                // becomes "saraSays" and "health" becomes "saraHealth".
                part.name = character.CharacterName + part.name.Replace("(Clone)", "").CapitalizeFirsLetter();
            }
        }
    }
}

/// <summary>
/// A persistent click handler of a button inside a prefab: the stand-in's Instantiate copies no
/// runtime listeners, so the copy adds its call (with its bool argument, if the method takes one)
/// when it wakes.
/// </summary>
public class PrefabClick : MonoBehaviour
{
    public Object Target;
    public string Method;
    public bool Argument;

    private void Awake()
    {
        // Looks up a public method by name on Target's runtime type. GetMethod throws if several
        // overloads share that name, and returns null if none matches.
        var method = Target.GetType().GetMethod(Method);
        // A one-parameter method gets Argument as its only value; any other method gets null,
        // which Invoke takes as no arguments.
        var arguments = method.GetParameters().Length == 1 ? new object[] { Argument } : null;
        // The method and its arguments are looked up once in Awake, and every click reuses them.
        GetComponent<Button>().onClick.AddListener(() => method.Invoke(Target, arguments));
    }
}
