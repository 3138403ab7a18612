/*
 * Drives whole play sessions through the Play and Session helpers, which send clicks, keys, typed
 * text and waits and return a text capture of the screen. The tests read shown texts and clickable
 * button names from that capture. Each test starts a new game and checks one area: card text and
 * choices, the console, party stats and the lose screen, resources and the camp toast, the combat
 * countdown, and endings with their summary. Story commands sent through
 * TemporaryStaticGameActions change the run directly, so a test can jump to an event or a state
 * without clicking its way there.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs of the card screen: event cards, the console, the party, resources and camp, combat, endings.</summary>
    public class GameJobsTests
    {
        [Fact]
        public void EventCards_ShowTextAndChoices_AChoiceRunsItsActionsAndLeadsOn()
        {
            var card = Play.NewGame();
            Assert.Equal("The city burns behind you. Sara leads the group through the ruins.", Play.Shown(card, "card"));
            Assert.Equal("Call out for help", Play.Shown(card, "choice2"));
            // It needs 5 morale boosters and there are none: shown greyed, not clickable.
            Assert.Equal(new[] { "choice1", "choice3", "choice4" }, Play.Buttons(card).Where(b => b.StartsWith("choice")));
            // A greyed choice is left out of the clickable buttons, and its image is tinted mid
            // grey.
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f), GameObject.Find("choice2").GetComponent<Image>().color);

            var rubble = Play.Do("click choice1");
            Assert.Equal("Under the bricks: canned food and a bottle of water.", Play.Shown(rubble, "card"));
            // Picking the rubble choice records exactly one summary entry, whose key is later used
            // for the end-of-run summary.
            Assert.Equal("sum_rubble", Assert.Single(Statics.Summaries).SummaryKey);

            var next = Play.Do("click choice1");
            // The food counter already reads 2 on the next card, so counters follow the choice's
            // actions.
            Assert.Equal("2", Play.Shown(next, "food"));
            Assert.Equal("Food! We eat tonight.", Play.Shown(next, "saraSays"));
            Session.Do("wait 1");
            Assert.Null(GameObject.Find("saraSays"));       // a line floats a while, then goes
            Assert.NotNull(Play.Shown(next, "card"));

            // testEvent puts a chosen event on screen, so the first choice of each event can be
            // checked without playing up to it.
            TemporaryStaticGameActions.Do("testEvent city_radio");
            Assert.Equal("The signal leads to an abandoned stash.", Play.Shown(Play.Do("click choice1"), "card"));
            TemporaryStaticGameActions.Do("testEvent city_shop");
            Assert.Equal("A crowbar lies under the counter.", Play.Shown(Play.Do("click choice1"), "card"));
        }

        [Fact]
        public void Console_ATypedLineRunsThroughTheStoryCommands_AFailingCommandShowsItsErrorAndSkipsTheRest()
        {
            Play.NewGame();

            // A pipe separates commands within one console line; both of them run.
            var shown = Play.Do("key BackQuote", "type addResource satiety 3|ms health bob -10", "key Return");

            Assert.Equal("3", Play.Shown(shown, "food"));
            Assert.Equal("93", Play.Shown(shown, "bobHealth"));    // Easy, the default, takes 30% off a loss
            // The console echoes the typed line, with the pipe turned into a newline and an
            // indent.
            Assert.Contains("gui: addResource satiety 3\n    ms health bob -10\n", shown);

            var failed = Play.Do("type foo 1|addResource health 3", "key Return");
            // foo fails, so "addResource health 3" after it never runs, as the next assertion
            // confirms.
            Assert.Contains("    foo 1\n    Command foo 1|addResource health 3 threw an exception\n    Method with name foo not found!\n", failed);
            Assert.False(ManagerBase<BoResourcesManager>.Instance.HasResource("health", 1));

            Play.Do("type addResource health 3", "key BackQuote", "key Return");      // Return with the console closed sends nothing
            Assert.False(ManagerBase<BoResourcesManager>.Instance.HasResource("health", 1));
        }

        [Fact]
        public void Party_StatsChangeWithModifiers_TheWindowOpensFromThePortrait_TheLastDeathLoses()
        {
            Play.NewGame();

            var window = Play.Do("click saraPortrait");
            Assert.Equal("Sara", Play.Shown(window, "saraWindowName"));
            Assert.Equal("No quest yet.", Play.Shown(window, "saraWindowQuest"));
            Assert.Contains("saraCloseWindow", Play.Buttons(window));

            // Worked numbers: bob loses 40 less 30%, that is 28, ending at 72; sara's loss is
            // halved to 20 and then cut by 30% to 14, ending at 86. char1 is the leader, so she is
            // the one who cries out.
            TemporaryStaticGameActions.Do("ms health all -40\nhit char1");
            // Closing the window brings back the party panel with the new values.
            var hit = Play.Do("click saraCloseWindow");
            Assert.Equal("86", Play.Shown(hit, "saraHealth"));     // her Tough perk halves the loss, Easy takes 30% off
            Assert.Equal("72", Play.Shown(hit, "bobHealth"));
            Assert.Equal("Argh!", Play.Shown(hit, "saraSays"));
            Assert.DoesNotContain("saraCloseWindow", Play.Buttons(hit));

            var lost = Play.Do("click choice4");      // Walk into the smoke: ms health all -999
            Assert.Equal("DIED OF WOUNDS.", Play.Shown(lost, "loseReason"));
            // All three members show DEAD on the lose screen.
            Assert.Equal(new[] { "DEAD", "DEAD", "DEAD" }, new[] { "sara", "bob", "mike" }.Select(x => Play.Shown(lost, x + "Dead")));
            // the lose screen lies over the card, the camp and the portraits
            Assert.Equal(new[] { "restart", "backToMenu" }, Play.Buttons(lost));
        }

        [Fact]
        public void ResourcesAndCamp_CountersFollowTheResources_TheCampIsQueuedOnce()
        {
            Play.NewGame();
            // Five morale boosters make the greyed "Call out for help" choice clickable on the
            // restarted start card.
            TemporaryStaticGameActions.Do("addResource morale 5\ntestEvent city_start");
            var card = Play.Do("wait 1");
            Assert.Equal("5", Play.Shown(card, "moraleBoosters"));
            // With exactly 5 held, "hasLessResource morale 5" holds and the one at 4 does not, so
            // the check is true while the count does not exceed the given number.
            Assert.True(TemporaryStaticGameActions.Check("hasLessResource morale 5"));
            Assert.False(TemporaryStaticGameActions.Check("hasLessResource morale 4"));
            Assert.Contains("choice2", Play.Buttons(card));

            var camp = Play.Do("click camp");
            var panel = GameObject.Find("campToast").transform.parent.gameObject;
            panel.SetActive(false);     // out of sight while the toast waits to fade
            panel.SetActive(true);
            // The camp choice uses up all five boosters; the camp button is clicked twice, and the
            // queue check below shows only one camp was queued.
            camp += Play.Do("click camp", "click choice2");
            Assert.Equal("You will camp at the next stop.", Play.Shown(camp, "campToastText"));
            Assert.Equal("0", Play.Shown(camp, "moraleBoosters"));
            Assert.Equal("You find a sheltered corner to rest.", Play.Shown(camp, "card"));
            Assert.False(BoRegionBasedEventQueueEx.Instance.IsNextEventAnCampEvent());      // the second click queued no second camp
            Session.Do("wait 5");
            Assert.Null(GameObject.Find("campToast"));      // its fade started again
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Combat_TheCountdownClicksTheLastClickableChoice_AClickRestartsIt_NotWithTheTimerOff(bool timerOff)
        {
            Play.NewGame();
            // The timer setting is read from Statics, so it is set before combat starts.
            Statics.SettingsState.DisableCombatTimer = timerOff;
            TemporaryStaticGameActions.Do("startCombat 10");

            var rubble = Play.Do("wait 5", "click choice1", "wait 5");      // 8 s after the click, 13 s after the start
            Assert.Equal("COMBAT! Choose before the time runs out.", Play.Shown(rubble, "combat"));
            // Still on the rubble card: the countdown restarted at the click, so it has not fired
            // yet.
            Assert.Equal("Under the bricks: canned food and a bottle of water.", Play.Shown(rubble, "card"));

            // Ten seconds after the click the countdown, when on, has picked Pack it and food
            // reads 2; with the timer off the card waits and no food counter is shown.
            var later = Play.Do("wait 5");
            Assert.Equal(timerOff ? null : "2", Play.Shown(later, "food"));       // Pack it, its only choice
        }

        [Fact]
        public void Endings_LoseScreenBackAndRestart_AddEndingThenWinShowsTheEndingAndSummary()
        {
            Play.NewGame();
            // From the lose screen, backToMenu leads to a menu without a continue button.
            var menu = Play.Do("click choice4", "click backToMenu");
            Assert.Equal(new[] { "newGame", "credits", "options", "exit" }, Play.Buttons(menu));

            // restart on a lost run leads back to the selection screen.
            var select = Play.Do("click newGame", "key Escape", "click select", "click choice4", "click restart");
            Assert.Contains("select", Play.Buttons(select));

            Play.Do("click select", "click choice1");
            TemporaryStaticGameActions.Do("testEvent forest_end");
            var end = Play.Do("click choice1", "wait 3");    // Follow the road: addEnding ending_forest, win
            Assert.Equal("You reached the coast. The boats were still running.", Play.Shown(end, "endingText"));

            // The summary lists a line for each recorded entry: the rubble from early on and the
            // forest ending.
            var summary = Play.Do("click showSummary");
            Assert.Contains("summaryText: We dug food out of the rubble.", summary);
            Assert.Contains("summaryText: We made it out of the forest.", summary);
        }
    }
}
