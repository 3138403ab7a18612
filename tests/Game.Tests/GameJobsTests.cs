using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs of the card screen: event cards, the console, the party, resources and camp, combat, endings.</summary>
    public class GameJobsTests
    {
        /// <summary>The last value printed for an object, or null.</summary>
        private static string Shown(string screen, string name)
        {
            return screen.Split('\n').Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2)).LastOrDefault();
        }

        private static string[] Buttons(string screen)
        {
            return Shown(screen, "buttons").Split(", ");
        }

        [Fact]
        public void EventCards_ShowTextAndChoices_AChoiceRunsItsActionsAndLeadsOn()
        {
            var card = Play.NewGame();
            Assert.Equal("The city burns behind you. Sara leads the group through the ruins.", Shown(card, "card"));
            Assert.Equal("Call out for help", Shown(card, "choice2"));
            // It needs 5 morale boosters and there are none: shown greyed, not clickable.
            Assert.Equal(new[] { "choice1", "choice3", "choice4" }, Buttons(card).Where(b => b.StartsWith("choice")));
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f), GameObject.Find("choice2").GetComponent<Image>().color);

            var rubble = Play.Do("click choice1");
            Assert.Equal("Under the bricks: canned food and a bottle of water.", Shown(rubble, "card"));
            Assert.Equal("sum_rubble", Assert.Single(Statics.Summaries).SummaryKey);

            var next = Play.Do("click choice1");
            Assert.Equal("2", Shown(next, "food"));
            Assert.Equal("Food! We eat tonight.", Shown(next, "saraSays"));
            Assert.NotNull(Shown(next, "card"));

            TemporaryStaticGameActions.Do("testEvent city_radio");
            Assert.Equal("The signal leads to an abandoned stash.", Shown(Play.Do("click choice1"), "card"));
            TemporaryStaticGameActions.Do("testEvent city_shop");
            Assert.Equal("A crowbar lies under the counter.", Shown(Play.Do("click choice1"), "card"));
        }

        [Fact]
        public void Console_ATypedLineRunsThroughTheStoryCommands()
        {
            Play.NewGame();

            var shown = Play.Do("key BackQuote", "type addResource satiety 3|ms health bob -10", "key Return");

            Assert.Equal("3", Shown(shown, "food"));
            Assert.Equal("93", Shown(shown, "bobHealth"));    // Easy, the default, takes 30% off a loss
            Assert.Contains("gui: addResource satiety 3\n    ms health bob -10\n", shown);
        }

        [Fact]
        public void Party_StatsChangeWithModifiers_TheWindowOpensFromThePortrait_TheLastDeathLoses()
        {
            Play.NewGame();

            var window = Play.Do("click saraPortrait");
            Assert.Equal("Sara", Shown(window, "saraWindowName"));
            Assert.Equal("No quest yet.", Shown(window, "saraWindowQuest"));
            Assert.Contains("saraCloseWindow", Buttons(window));

            TemporaryStaticGameActions.Do("ms health all -40\nhit char1");
            var hit = Play.Do("click saraCloseWindow");
            Assert.Equal("86", Shown(hit, "saraHealth"));     // her Tough perk halves the loss, Easy takes 30% off
            Assert.Equal("72", Shown(hit, "bobHealth"));
            Assert.Equal("Argh!", Shown(hit, "saraSays"));
            Assert.DoesNotContain("saraCloseWindow", Buttons(hit));

            var lost = Play.Do("click choice4");      // Walk into the smoke: ms health all -999
            Assert.Equal("DIED OF WOUNDS.", Shown(lost, "loseReason"));
            Assert.Equal(new[] { "DEAD", "DEAD", "DEAD" }, new[] { "sara", "bob", "mike" }.Select(x => Shown(lost, x + "Dead")));
            Assert.Contains("restart", Buttons(lost));
            Assert.Contains("backToMenu", Buttons(lost));
        }

        [Fact]
        public void ResourcesAndCamp_CountersFollowTheResources_TheCampIsQueuedOnce()
        {
            Play.NewGame();
            TemporaryStaticGameActions.Do("addResource morale 5\ntestEvent city_start");
            var card = Play.Do("wait 1");
            Assert.Equal("5", Shown(card, "moraleBoosters"));
            Assert.Contains("choice2", Buttons(card));

            var camp = Play.Do("click camp", "click camp", "click choice2");
            Assert.Equal("You will camp at the next stop.", Shown(camp, "campToastText"));
            Assert.Equal("0", Shown(camp, "moraleBoosters"));
            Assert.Equal("You find a sheltered corner to rest.", Shown(camp, "card"));

            var after = Shown(Play.Do("click choice2"), "card");     // Push on
            Assert.NotNull(after);
            Assert.NotEqual("You find a sheltered corner to rest.", after);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Combat_TheCountdownClicksTheLastClickableChoice_AClickRestartsIt_NotWithTheTimerOff(bool timerOff)
        {
            Play.NewGame();
            Statics.SettingsState.DisableCombatTimer = timerOff;
            TemporaryStaticGameActions.Do("startCombat 10");

            var rubble = Play.Do("wait 5", "click choice1", "wait 5");      // 8 s after the click, 13 s after the start
            Assert.Equal("COMBAT! Choose before the time runs out.", Shown(rubble, "combat"));
            Assert.Equal("Under the bricks: canned food and a bottle of water.", Shown(rubble, "card"));

            var later = Play.Do("wait 5");
            Assert.Equal(timerOff ? null : "2", Shown(later, "food"));       // Pack it, its only choice
        }

        [Fact]
        public void Endings_LoseScreenBackAndRestart_AddEndingThenWinShowsTheEndingAndSummary()
        {
            Play.NewGame();
            var menu = Play.Do("click choice4", "click backToMenu");
            Assert.Equal(new[] { "newGame", "credits", "options", "exit" }, Buttons(menu));

            var select = Play.Do("click newGame", "key Escape", "click select", "click choice4", "click restart");
            Assert.Contains("select", Buttons(select));

            Play.Do("click select", "click choice1");
            TemporaryStaticGameActions.Do("testEvent forest_end");
            var end = Play.Do("click choice1", "wait 3");    // Follow the road: addEnding ending_forest, win
            Assert.Equal("You reached the coast. The boats were still running.", Shown(end, "endingText"));

            var summary = Play.Do("click showSummary");
            Assert.Contains("summaryText: We dug food out of the rubble.", summary);
            Assert.Contains("summaryText: We made it out of the forest.", summary);
        }
    }
}
