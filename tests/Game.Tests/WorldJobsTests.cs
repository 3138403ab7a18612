/*
 * Plays whole features through the running Game scene, with Play and Session sending clicks, keys
 * and waits and reading back the printed "name: value" lines. Covered are the house search with
 * its doors, danger and looters' combat; travel and the clock; the camp cutscene, also across a
 * save; items carried by the leader; loading a region; toasts, tooltips and achievements; and an
 * ActionsDesigner export served by BlackoutEventQueue and shown by ChoiceUIStuff. Scene objects
 * are found by name with FindObjectsOfType, and game settings are changed through the manager
 * singletons before the actions that depend on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Jobs of the world (search, travel and time, cutscenes, items, regions, toasts and tooltips,
    /// the ActionsDesigner import) played through the Game scene, and the house's rules.
    /// </summary>
    public class WorldJobsTests
    {
        /// <summary>
        /// Names of the search spots, used to tell spot buttons apart from door, choice and
        /// mini-event buttons.
        /// </summary>
        internal static readonly string[] Spots = { "fridge", "cupboard", "sink", "wardrobe", "bed", "nightstand", "cabinet", "bathtub", "laundry" };

        /// <summary>
        /// FindObjectsOfType returns only active objects by default, so a hidden or destroyed
        /// object counts as not shown.
        /// </summary>
        private static bool Shown(string name)
        {
            return Object.FindObjectsOfType<Component>().Any(x => x.name == name);
        }

        /// <summary>
        /// Danger is read as the x scale of the single "danger" image. Single throws if there is
        /// not exactly one such image.
        /// </summary>
        private static float Danger()
        {
            return Object.FindObjectsOfType<Image>().Single(x => x.name == "danger").transform.localScale.x;
        }

        /// <summary>A new game whose houses have every room behind a locked door.</summary>
        private static void LockedHouses()
        {
            Play.NewGame();
            // With both chances at 1, every room door is closed and locked, so each door opens
            // through the locked-door event.
            ManagerBase<SearchManager>.Instance.ClosedDoorChance = 1;
            ManagerBase<SearchManager>.Instance.LockedDoorChance = 1;
        }

        [Fact]
        public void Search_HouseOpensWithRooms_LockedDoorRunsItsEvent_SpotGivesAReward_ExitEndsIt()
        {
            LockedHouses();
            TemporaryStaticGameActions.Do("testEvent city_search");
            // Waits one step so the event's card is on screen before its choice is clicked.
            Session.Do("wait 1");

            // Entering the house replaces the card's choices with the house buttons.
            var house = Play.Buttons(Play.Do("click choice1"));
            Assert.Contains("exitHouse", house);
            Assert.DoesNotContain(house, x => x.StartsWith("choice"));
            // two rooms behind their doors, their spots under the dark of a closed room, and an empty room
            var doors = house.Where(x => x.StartsWith("door")).ToList();
            Assert.Equal(2, doors.Count);
            Assert.DoesNotContain(house, Spots.Contains);

            // While the locked-door event is up, only its first mini choice is offered, and the
            // second door cannot be clicked.
            var doorEvent = Play.Do("click " + doors[0]);
            Assert.Contains("miniCard: The door is locked.", doorEvent);
            Assert.DoesNotContain("miniChoice2", Play.Buttons(doorEvent));
            Assert.DoesNotContain(doors[1], Play.Buttons(doorEvent));
            // Forcing the door removes it and the event's button, costs Sara some health, and
            // uncovers the room's two spots.
            var opened = Play.Buttons(Play.Do("click miniChoice1"));
            Assert.DoesNotContain(doors[0], opened);
            Assert.DoesNotContain("miniChoice1", opened);
            Assert.True(Play.Member("sara").Health.Value < 100);
            var spots = opened.Where(Spots.Contains).ToList();
            Assert.Equal(2, spots.Count);

            // The reward is one of two cards, so the check after it accepts either the satiety
            // resource or the equipped medkit.
            var reward = Play.Do("click " + spots[0]);
            Assert.Matches("miniCard: (A tin of beans, still sealed|A first-aid kit, nearly full)", reward);
            Assert.DoesNotContain(spots[0], Play.Buttons(Play.Do("click miniChoice1")));
            Assert.True(ManagerBase<BoResourcesManager>.Instance.HasResource("satiety", 2) || ManagerBase<CharactersContainer>.Instance.IsItemEquipped("medkit"));

            // Leaving the house brings back the street card and its choices.
            var street = Play.Do("click exitHouse");
            Assert.Contains("card: You slip back out into the street.", street);
            Assert.DoesNotContain("exitHouse", Play.Buttons(street));
            Assert.Contains("choice1", Play.Buttons(street));
        }

        [Fact]
        public void House_DoorDangerFollowsHowTheDoorWasOpened()
        {
            LockedHouses();
            // The crowbar is given first, because the door tests below use all three ways of
            // opening a door.
            TemporaryStaticGameActions.Do("addItem crowbar\nstartSearch house 2 2");
            var doors = Play.Buttons(Session.Do("wait 1")).Where(x => x.StartsWith("door")).ToList();

            // The third mini choice leaves the door closed: it stays among the buttons and danger
            // stays at 0.
            Assert.Contains(doors[0], Play.Buttons(Play.Do("click " + doors[0], "click miniChoice3")));
            Assert.Equal(0, Danger());
            Play.Do("click " + doors[0], "click miniChoice1");
            // Forcing the door with the first choice adds 0.15 x 2 = 0.3.
            Assert.Equal(0.15f * 2, Danger(), 4);
            Play.Do("click " + doors[1], "click miniChoice2");
            // The second choice on the other door adds 0.15 x 1.5 = 0.225, for a total of 0.525.
            Assert.Equal(0.15f * 2 + 0.15f * 1.5f, Danger(), 4);

            // a door shut but not locked opens at once, without an event
            ManagerBase<SearchManager>.Instance.LockedDoorChance = 0;
            TemporaryStaticGameActions.Do("startSearch house 2 2");
            doors = Play.Buttons(Session.Do("wait 3")).Where(x => x.StartsWith("door")).ToList();
            var opened = Play.Do("click " + doors[0]);
            Assert.DoesNotContain("miniCard", opened);
            Assert.DoesNotContain(doors[0], Play.Buttons(opened));
            // The new search starts from 0 danger, so one plain opening leaves exactly 0.15 and
            // not 0.525 + 0.15.
            Assert.Equal(0.15f, Danger(), 4);
        }

        [Fact]
        public void House_Danger100BringsCombat_NoOtherEventNorExitThen_TheFightEndsTheSearch()
        {
            LockedHouses();
            // With the combat timer off, the fight waits for the player while the test clicks
            // around it.
            Statics.SettingsState.DisableCombatTimer = true;
            TemporaryStaticGameActions.Do("startSearch house 3 2");
            var house = Play.Buttons(Session.Do("wait 1"));
            var doors = house.Where(x => x.StartsWith("door")).ToList();

            // two forced doors at 20 a step make 80, from where the danger rises by itself
            Play.Do("click " + doors[0], "click miniChoice1", "click " + doors[1]);
            var spot = Play.Buttons(Play.Do("click miniChoice1")).First(Spots.Contains);
            // Twelve steps let the danger climb from 80 to the full 100 on its own, which brings
            // the looters' event and combat.
            var fight = Session.Do("wait 12");
            Assert.Contains("miniCard: Looters burst in!", fight);
            Assert.Contains("combat: COMBAT!", fight);

            // During combat the spots no longer take clicks.
            Assert.StartsWith("no active, interactable button", Play.Do("click " + spot));
            // Exiting during the fight opens a mini event instead of leaving, and its second
            // choice is the way out.
            var stay = Play.Buttons(Play.Do("click exitHouse"));
            Assert.Contains("miniChoice2", stay);
            Assert.DoesNotContain("exitHouse", stay);

            // That choice ends both the fight and the search: no spots or mini buttons remain, and
            // the street choices are back.
            var street = Play.Buttons(Play.Do("click miniChoice2"));
            Assert.DoesNotContain(street, x => Spots.Contains(x) || x.StartsWith("mini"));
            Assert.Contains("choice1", street);
            Assert.False(Shown("combat"));
        }

        [Fact]
        public void Travel_BetweenEventsHidesTheCard_PassesTime_CostsStaminaAndSatiety_AddsDistance()
        {
            Play.NewGame();
            var travel = ManagerBase<TravelManager>.Instance;
            // A distance of 20000 is expected to show up as 20 in DistanceInKm after the trip.
            travel.DefaultTravelDistance = 20000;
            var start = travel.GetCurrentTime();

            // The third choice starts the road: the card and all its choices are hidden while the
            // party travels.
            var road = Play.Buttons(Play.Do("click choice3"));
            Assert.DoesNotContain(road, x => x.StartsWith("choice"));
            Assert.False(Shown("card"));

            var arrived = Play.Do("wait 20");
            Assert.Contains("card: ", arrived);
            Assert.Contains("choice1", Play.Buttons(arrived));
            Assert.Equal(20, Statics.DistanceInKm, 3);
            // The trip must advance the clock by at least four hours.
            Assert.True(travel.GetCurrentTime() - start >= TimeSpan.FromHours(4));
            // Each member must have lost both stamina and satiety; the member's name is the
            // failure message.
            Assert.All(ManagerBase<CharactersContainer>.Instance.GetCharacters(), x => Assert.True(x.Stamina.Value < 100 && x.Satiety.Value < 100, x.CharacterName));
        }

        [Fact]
        public void Clock_SetTimeTurnsToThatHour_AnEarlierHourOnTheNextDay()
        {
            Play.NewGame();
            var travel = ManagerBase<TravelManager>.Instance;
            var start = travel.GetCurrentTime();

            // Going to hour 20 is expected to move the clock 12 hours from the start. The next
            // call, hour 6, lies earlier in the day, so it lands on the following morning: 10 more
            // hours, for 22 in all.
            TemporaryStaticGameActions.Do("setTime 20");
            Session.Do("wait 40");
            Assert.Equal(start.AddHours(12), travel.GetCurrentTime());
            TemporaryStaticGameActions.Do("setTime 6");
            Session.Do("wait 40");
            Assert.Equal(start.AddHours(22), travel.GetCurrentTime());
        }

        [Fact]
        public void Cutscene_CampLoadsInPlaceOfTheCardAndUnloadsWhenTheCampEnds()
        {
            Play.NewGame();
            TemporaryStaticGameActions.Do("testEvent camp");
            Session.Do("wait 1");

            // The camp's choice loads the camp cutscene in place of the card, hides the landscape
            // and shows the campfire.
            var camp = Play.Do("click choice1");
            Assert.Contains("campfire: The party sits around a campfire.", camp);
            Assert.DoesNotContain(Play.Buttons(camp), x => x.StartsWith("choice"));
            Assert.False(Shown("landscape"));
            Assert.True(ManagerBase<CutscenesManager>.Instance.IsInCampCutscene());
            // The cutscene's own button shows the fire card.
            Assert.Contains("card: The fire crackles. The night is quiet.", Play.Do("click sitByTheFire"));

            // The camp's second choice ends the cutscene and restores the landscape.
            Play.Do("click choice2");
            Assert.False(ManagerBase<CutscenesManager>.Instance.IsInCampCutscene());
            Assert.False(Shown("campfire"));
            Assert.True(Shown("landscape"));
        }

        [Fact]
        public void Cutscene_ARunSavedInTheCampContinuesInTheCamp()
        {
            Play.NewGame();
            TemporaryStaticGameActions.Do("testEvent camp");
            // The game is saved and left from the pause menu while the camp cutscene is running.
            Play.Do("wait 1", "click choice1", "key Escape", "click saveAndExit");

            // The menu is restarted on the same data folder, so Continue finds that save.
            Play.Menu(Application.persistentDataPath);
            Assert.Contains("campfire: The party sits around a campfire.", Play.Do("click continue"));
            Assert.True(ManagerBase<CutscenesManager>.Instance.IsInCampCutscene());
        }

        [Fact]
        public void Items_AddedToTheLeader_ModifyItsStatChanges_UsedUpByDropItem()
        {
            // Mike is made leader, so the item added next goes to him and shows in his inventory.
            Play.NewGame("mike");
            TemporaryStaticGameActions.Do("addItem medkit");
            Assert.Contains("mikeInventory1: Medkit", Play.Do("click mikePortrait"));

            // the medkit halves every health change of its carrier
            TemporaryStaticGameActions.Do("ms health all -80");
            // With Bob at 20 after -80, Mike is expected at 100 - 0.5 x 80 = 60.
            Assert.Equal(100 - 0.5f * (100 - Play.Member("bob").Health.Value), Play.Member("mike").Health.Value, 3);

            TemporaryStaticGameActions.Do("testEvent forest_river");
            Play.Do("wait 1", "click choice1");
            // Health is recorded before the choice that uses up the medkit.
            var mike = Play.Member("mike").Health.Value;
            var bob = Play.Member("bob").Health.Value;
            var used = Play.Do("click choice1");
            // After the medkit is used up, its slot prints empty, and from then on Mike and Bob
            // must change by the same amount.
            Assert.Contains("mikeInventory1: \n", used);
            Assert.False(ManagerBase<CharactersContainer>.Instance.IsItemEquipped("medkit"));
            Assert.Equal(Play.Member("bob").Health.Value - bob, Play.Member("mike").Health.Value - mike, 3);
        }

        [Fact]
        public void Region_LoadRegionStartsTheNewRegionsFirstEventAndDrawsFromItsQueue()
        {
            Play.NewGame();
            TemporaryStaticGameActions.Do("testEvent city_gate");
            Session.Do("wait 1");

            // The gate's choice loads the forest region: it starts the region's first card, adds
            // the "forest" mark and sets off the rain trigger on the weather animator.
            Assert.Contains("card: Tall pines close in around you. Rain starts to fall.", Play.Do("click choice1"));
            Assert.Equal("forest", ManagerBase<RegionTravelManager>.Instance.GetCurrentRegion().name);
            Assert.Contains("forest", Statics.Marks);
            Assert.Contains("rain", Object.FindObjectsOfType<Animator>().Single(x => x.name == "weather").Triggers);
            // The next card is drawn from the forest queue, so either of two texts is accepted.
            Assert.Matches("card: (A cold, fast river blocks the way|Smoke rises from a hunter's cabin)", Play.Do("click choice1"));
        }

        [Fact]
        public void Toast_Tooltip_Achievement_PerkToastShows_HoverShowsTheTooltip_UnlockReachesSteam()
        {
            Play.NewGame();
            // The list is cleared so that only this test's unlocks are compared.
            SteamUserStats.Achievements.Clear();

            TemporaryStaticGameActions.Do("addPerk bob perk_tough");
            Assert.Contains("toastText: BOB gained a new perk!", Session.Do("wait 1"));
            // Hovering the icon of the second choice shows its tooltip, and leaving the icon hides
            // it again.
            Assert.Contains("tooltipText: Needs morale boosters.", Play.Do("hover choice2Icon"));
            Play.Do("leave choice2Icon");
            Assert.False(Shown("tooltipText"));

            // Of the two unlock calls, only REGION_2, in upper case, is expected to reach Steam.
            TemporaryStaticGameActions.Do("unlockAchivement Region_2\nunlockAchivement region_0");
            Assert.Equal(new[] { "REGION_2" }, SteamUserStats.Achievements);
        }

        /// <summary>
        /// Event "Gate" (node n1 with a hub choice and a jump choice to event "Road"), queued once at
        /// priority 1 before "Road" at 0. Texts are translation keys.
        /// </summary>
        private const string Export = @"{'Packages':[{'Models':[
{'Type':'BlackoutEvent','Template':{'BlackoutEvent':{}},'Properties':{'Id':'E1','DisplayName':'Gate','PreviewImage':{'Asset':''},
 'InputPins':[{'Id':'E1i','Text':'','Connections':[{'Target':'n1','TargetPin':'n1i'}]}],'OutputPins':[{'Id':'E1o','Text':''}]}},
{'Type':'BlackoutEvent','Template':{'BlackoutEvent':{}},'Properties':{'Id':'E2','DisplayName':'Road','PreviewImage':{'Asset':''},
 'InputPins':[{'Id':'E2i','Text':'','Connections':[{'Target':'m1','TargetPin':'m1i'}]}],'OutputPins':[{'Id':'E2o','Text':''}]}},
{'Type':'EventElement','Template':{'EventElement':{'Sound':''}},'Properties':{'Id':'n1','Text':'city_gate','PreviewImage':{'Asset':''},
 'InputPins':[{'Id':'n1i','Owner':'n1','Text':''}],'OutputPins':[{'Id':'n1o','Owner':'n1','Text':'addMark key',
 'Connections':[{'Label':'city_gate_1','Target':'h1','TargetPin':'h1i'},{'Label':'city_gate_2','Target':'j1','TargetPin':'j1i'}]}]}},
{'Type':'Hub','Properties':{'Id':'h1','Parent':'E1','InputPins':[{'Id':'h1i','Text':'isAlive bob'}],
 'OutputPins':[{'Id':'h1o','Text':'hasMark key','Connections':[{'Label':'true','Target':'n2','TargetPin':'n2i'},{'Label':'false','Target':'j1','TargetPin':'j1i'}]}]}},
{'Type':'Jump','Properties':{'Id':'j1','Target':'E2','InputPins':[{'Id':'j1i','Text':'hasMark never'}]}},
{'Type':'EventElement','Template':{'EventElement':{'Sound':''}},'Properties':{'Id':'n2','Text':'forest_start','PreviewImage':{'Asset':''},
 'InputPins':[{'Id':'n2i','Owner':'n2','Text':'addMark inside'}],'OutputPins':[{'Id':'n2o','Owner':'n2','Text':''}]}},
{'Type':'EventElement','Template':{'EventElement':{'Sound':''}},'Properties':{'Id':'m1','Text':'city_night','PreviewImage':{'Asset':''},
 'InputPins':[{'Id':'m1i','Owner':'m1','Text':''}],'OutputPins':[{'Id':'m1o','Owner':'m1','Text':''}]}}]},
{'Models':[{'Type':'Queue','Properties':{'Id':'q','DisplayName':'main'}},
 {'Type':'EventInQueue','Properties':{'Id':'q1'},'Template':{'EventInQueue':{'Priority':1,'UseOnce':true,'Conditions':'isAlive sara','Event':'E1'}}},
 {'Type':'EventInQueue','Properties':{'Id':'q2'},'Template':{'EventInQueue':{'Priority':0,'UseOnce':false,'Conditions':'','Event':'E2'}}}]}],
'Hierarchy':{'Children':[
 {'Id':'flow','Type':'Flow','Children':[{'Id':'E1','Type':'FlowFragment','Children':[{'Id':'n1'},{'Id':'n2'},{'Id':'h1'},{'Id':'j1'}]},
  {'Id':'E2','Type':'FlowFragment','Children':[{'Id':'m1'}]}]},
 {'Id':'ents','Type':'Entities','Children':[{'Id':'q','Children':[{'Id':'q1'},{'Id':'q2'}]}]}]}}";

        [Fact]
        public void ActionsDesigner_ImportedEventServedByTheQueue_ItsChoicesShownByChoiceUIStuff_OnlyAnAvailableOneClicks()
        {
            Play.NewGame();
            // Builds the queue and a choice button in the scene by hand and wires their serialized
            // fields. The queue id "main" matches the DisplayName of the export's queue.
            var queue = Kit.Add<BlackoutEventQueue>(Kit.Obj("blackoutQueue"));
            Kit.Set(queue, "gameModel", new TextAsset(Export));
            Kit.Set(queue, "queueId", "main");
            Kit.Set(queue, "maxPriority", 1);
            var button = Kit.Button("adChoice", null);
            var ui = Kit.Add<ChoiceUIStuff>(button.gameObject);
            Kit.Set(ui, "button", button);
            Kit.Set(ui, "bgImage", button.GetComponent<Image>());
            Kit.Set(ui, "text", Kit.Text("adChoiceText", button.transform));
            Kit.Set(ui, "specialPortrait", Kit.Image("adPortrait", button.transform));
            // The objects are activated before Init is called.
            Kit.Activate();
            ui.Init();
            IBlackoutChoice clicked = null;
            ui.onClick += x => clicked = x;

            // Gate comes first because its queue entry has priority 1, above Road's 0.
            var gate = BlackoutEventQueue.Instance.GetNextEvent();
            Assert.Equal("Gate", gate.name);

            // Choice 0 is the hub link to the forest node, and choice 1 is the jump to Road. The
            // jump's condition "hasMark never" does not pass, so that button is shown but cannot
            // be clicked.
            var choices = gate.root.choices;
            ui.Set(choices[1]);
            Assert.Contains("adChoiceText: Turn back into the city", Session.Do("wait 1"));
            Assert.StartsWith("no active, interactable button", Play.Do("click adChoice"));
            ui.Set(choices[0]);
            Assert.Contains("adChoiceText: Head into the forest", Play.Do("click adChoice"));
            // The click event hands back the same choice object that was set on the UI.
            Assert.Same(choices[0], clicked);
            // The portrait for the hub choice is expected to be bob_portrait. The hub's own
            // condition is on Bob.
            Assert.Equal("bob_portrait", Object.FindObjectsOfType<Image>().Single(x => x.name == "adPortrait").sprite.name);
        }
    }
}
