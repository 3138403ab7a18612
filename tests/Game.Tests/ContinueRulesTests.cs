using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Save and continue: a run saved after a buff, in a house (a card open, a fight on), while
    /// travelling, or lost, comes back as it was saved, or not at all.
    /// </summary>
    public class ContinueRulesTests
    {
        private static string SaveAndContinue()
        {
            return Play.Do("key Escape", "click saveAndExit", "click continue");
        }

        /// <summary>A new game in that folder whose houses have every room behind a locked door.</summary>
        private static void LockedHouses(string folder = null)
        {
            Play.Menu(folder);
            Play.Do("click newGame", "key Escape", "click select");
            ManagerBase<SearchManager>.Instance.ClosedDoorChance = 1;
            ManagerBase<SearchManager>.Instance.LockedDoorChance = 1;
        }

        private static string[] Doors(string screen)
        {
            return Play.Buttons(screen).Where(x => x.StartsWith("door")).ToArray();
        }

        /// <summary>Each room slot with the room in it.</summary>
        private static string[] Rooms()
        {
            return Object.FindObjectsOfType<Room>().Select(x => x.transform.parent.name + x.name).OrderBy(x => x).ToArray();
        }

        [Fact]
        public void AfterABuffAndACamp_ThePartyComesFromTheSaveInFreshCopies_EachPanelShowsItsBuffsOnHover()
        {
            Play.NewGame();
            Play.Do("click choice3");       // Rest by the fire: everyone heals for two turns
            TemporaryStaticGameActions.Do("testEvent camp");
            Play.Do("wait 1", "click choice1", "click sitByTheFire");       // the camp cutscene hides the party
            var before = Statics.CharactersRotation.ToList();

            var resumed = SaveAndContinue();

            Assert.Equal(new[] { "Sara", "Bob", "Mike" }, new[] { "sara", "bob", "mike" }.Select(x => Play.Shown(resumed, x + "Name")));
            Assert.DoesNotContain(Statics.CharactersRotation, before.Contains);
            Assert.Equal("Healing", Play.Shown(Play.Do("hover bobPortrait"), "bobBuffs"));
        }

        [Fact]
        public void QuitInAHouseWithADoorCardOpen_TheRoomsAndTheCardComeBack_ThenASpotGivesItsReward()
        {
            var folder = Play.Folder();
            LockedHouses(folder);
            TemporaryStaticGameActions.Do("startSearch house 1 2");
            var doors = Doors(Session.Do("wait 1"));
            var rooms = Rooms();
            Play.Do("click " + doors[0], "quit");

            Play.Menu(folder);
            var resumed = Play.Do("click continue");

            Assert.Equal(rooms, Rooms());
            Assert.Equal("The door is locked.", Play.Shown(resumed, "miniCard"));
            Assert.DoesNotContain(Play.Buttons(resumed), x => x.StartsWith("choice"));
            // the restored card ends; the next search shows the spot's reward, not the door card again
            Play.Do("click miniChoice3", "click " + doors[1]);
            var spot = Play.Buttons(Play.Do("click miniChoice1")).First(WorldJobsTests.Spots.Contains);
            Assert.Matches("^(A tin of beans|A first-aid kit)", Play.Shown(Play.Do("click " + spot), "miniCard"));
        }

        [Fact]
        public void InAHouseFight_TheCountdownResumesOnTheFightsCard_AndPicksItsLastChoice()
        {
            LockedHouses();
            TemporaryStaticGameActions.Do("startSearch house 3 2");
            var doors = Doors(Session.Do("wait 1"));
            // two forced doors at 40 make 80, from where the danger rises by itself to the fight
            Play.Do("click " + doors[0], "click miniChoice1", "click " + doors[1], "click miniChoice1", "wait 11");

            var resumed = SaveAndContinue();
            Assert.Equal("Looters burst in!", Play.Shown(resumed, "miniCard"));
            var fled = Play.Do("wait 8");

            Assert.DoesNotContain("exitHouse", Play.Buttons(fled));
            Assert.True(Play.Member("sara").Stamina.Value < 100);       // Flee, the last choice, costs stamina
        }

        [Fact]
        public void DuringATravel_TheTravelDoesNotResume_TheNextCardComes()
        {
            Play.NewGame();
            TemporaryStaticGameActions.Do("testEvent camp");
            Session.Do("wait 1");
            TemporaryStaticGameActions.Do("travelEx 200000");

            SaveAndContinue();
            var next = Play.Do("click choice2");        // Push on: no travel before the next card

            Assert.NotNull(Play.Shown(next, "card"));
        }

        [Fact]
        public void QuitOnTheLoseScreen_TheLostRunCannotBeContinued()
        {
            var folder = Play.Folder();
            Play.Menu(folder);
            Play.Do("click newGame", "key Escape", "click select");
            SaveAndContinue();
            Play.Do("click choice4", "quit");       // Walk into the smoke: all die

            Assert.DoesNotContain("continue", Play.Buttons(Play.Menu(folder)));
        }
    }
}
