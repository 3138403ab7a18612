/*
 * Runs the menu side end to end through the Play and Session helpers: logo, menu, options, intro
 * slides, character selection, save and continue, and the pause menu. Tests that call Play.Folder
 * get a save folder of their own, and calling Play.Menu again on it lets them check what comes
 * back from the files: the run, the settings, an unlocked character. Assertions read the text
 * capture each action returns, along with the shared Statics state, AudioListener.volume and
 * Time.timeScale.
 */
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs around the run: menu, options, intro, selection, save and continue, pause.</summary>
    public class MenuJobsTests
    {
        [Fact]
        public void Menu_LogoGivesWayToMenu_ContinueOnlyWithASave_NewGameClearsItAndOpensTheIntro()
        {
            var folder = Play.Folder();
            // The logo is shown first; the menu buttons appear only after a two-second wait.
            var logo = Session.Start(folder);
            Assert.Contains("logo: [logo]", logo);
            Assert.DoesNotContain("newGame", logo);
            Assert.Equal(new[] { "newGame", "credits", "options", "exit" }, Play.Buttons(Play.Do("wait 2")));

            // Quitting on the selection screen keeps the run.
            Play.Do("click newGame", "key Escape", "quit");
            Assert.Contains("continue", Play.Buttons(Play.Menu(folder)));

            // New game removes the existing save before showing the first intro slide.
            var intro = Play.Do("click newGame");

            Assert.False(BoSaveLoadManager.Instance.SaveExists());
            Assert.Equal("The blackout came without warning.", Play.Shown(intro, "introText"));
        }

        [Fact]
        public void Options_ChangesApplyAreSavedAndComeBackNextTime()
        {
            var folder = Play.Folder();
            Play.Menu(folder);
            var options = Play.Do("click options");
            Assert.Equal("EASY", Play.Shown(options, "difficulty"));
            Assert.Equal("100%", Play.Shown(options, "volumeText"));

            // Going down from EASY wraps round to HARD, as the reload shows; volumeUp at 100%
            // stays at 1.
            Play.Do("click difficultyDown", "click volumeUp");
            Assert.Equal(1f, AudioListener.volume);
            // Volume moves in steps of one tenth: 90%.
            Play.Do("click volumeDown");
            Assert.Equal(0.9f, AudioListener.volume, 3);
            // Mute sets the listener to 0 but keeps the 90% level, which unmuting brings back at
            // the end.
            Play.Do("click mute", "click disableCombatTimer");
            Assert.Equal(0f, AudioListener.volume);
            Play.Do("click optionsBack");

            Play.Menu(folder);
            var again = Play.Do("click options");

            Assert.Equal("HARD", Play.Shown(again, "difficulty"));
            Assert.Equal("90%", Play.Shown(again, "volumeText"));
            Assert.Equal("on", Play.Shown(again, "mute"));
            Assert.Equal("on", Play.Shown(again, "disableCombatTimer"));
            Assert.Equal(DifficultyLevel.Hard, Statics.SettingsState.DifficultyLevel);
            Assert.True(Statics.SettingsState.DisableCombatTimer);
            Play.Do("click mute");
            Assert.Equal(0.9f, AudioListener.volume, 3);
        }

        [Fact]
        public void Intro_SlidesAdvanceByButtonAndKeys_TheLastOpensTheSelection()
        {
            Play.Menu();
            Assert.Equal("The blackout came without warning.", Play.Shown(Play.Do("click newGame"), "introText"));

            // Space, RightArrow, the next button and D each move on one slide.
            Assert.Equal("Then the fires started.", Play.Shown(Play.Do("key Space"), "introText"));
            Assert.Equal("The city fell within days.", Play.Shown(Play.Do("key RightArrow"), "introText"));
            Assert.Equal("A few of us stayed together.", Play.Shown(Play.Do("click next"), "introText"));
            Assert.Equal("Now we have to get out.", Play.Shown(Play.Do("key D"), "introText"));
            // After the last slide, a click anywhere opens the selection on its first character.
            var select = Play.Do("click clickAnywhere");

            Assert.Equal("Sara", Play.Shown(select, "characterName"));
            Assert.Contains("select", Play.Buttons(select));
        }

        [Fact]
        public void Continue_FromARunQuitInTheIntro_ResumesAtItsSlide_AndEscapeSkipsIt()
        {
            var folder = Play.Folder();
            Play.Menu(folder);
            // Two slides in, quitting keeps the run on the third slide.
            Play.Do("click newGame", "key Space", "key Space", "quit");
            Play.Menu(folder);

            Assert.Equal("The city fell within days.", Play.Shown(Play.Do("click continue"), "introText"));
            // quit after the last slide, while the fade to the selection still runs
            Play.Do("key Space", "key Space");
            // Half-second steps make the quit land during the fade to the selection rather than
            // after it; the finally restores the shared StepTime.
            var step = Session.StepTime;
            Session.StepTime = 0.5f;
            try { Play.Do("click clickAnywhere", "quit"); }
            finally { Session.StepTime = step; }
            Play.Menu(folder);

            // The run quit during the fade resumes on the last slide, not on the selection.
            Assert.Equal("Now we have to get out.", Play.Shown(Play.Do("click continue"), "introText"));
            Assert.Equal("Sara", Play.Shown(Play.Do("key Escape"), "characterName"));
        }

        [Fact]
        public void Selection_BrowsingWraps_LockedAndAnnCannotLead_SelectPutsTheLeaderFirst()
        {
            Play.Menu();
            Play.Do("click newGame", "key Escape");

            // previous from the first character wraps round to the last slot.
            var lucy = Play.Do("click previous");
            Assert.Equal("Lucy", Play.Shown(lucy, "characterName"));
            Assert.DoesNotContain("select", Play.Buttons(lucy));
            // Space does not start a game with a locked character.
            Assert.Null(Play.Shown(Play.Do("key Space"), "card"));
            Assert.Equal("Unlock this character first.", Play.Shown(Play.Do("hover select"), "tooltipText"));
            Assert.Equal("Sara", Play.Shown(Play.Do("leave select", "click next"), "characterName"));
            var ann = Play.Do("click slot_ann");
            Assert.Equal("Ann", Play.Shown(ann, "characterName"));
            Assert.DoesNotContain("select", Play.Buttons(ann));
            Assert.Equal("Ann cannot lead the group.", Play.Shown(Play.Do("hover select"), "tooltipText"));

            // Selecting mike puts him first, and the others keep their order behind him.
            var game = Play.Do("leave select", "click slot_mike", "click select");

            Assert.Equal(new[] { "mike", "sara", "bob" }, Statics.CharactersRotation.Select(c => c.CharacterName));
            Assert.Single(Object.FindObjectsOfType<CursorScript>());      // made with the logo, kept across the scenes
            Assert.False(Cursor.visible);
            Assert.Contains("Mike leads the group", Play.Shown(game, "card"));
        }

        [Fact]
        public void UnlockedCharacterAndSettings_OutliveNewGamesClearSave_AndTheSlotOffersItNextTime()
        {
            var folder = Play.Folder();
            Play.Menu(folder);
            Play.Do("click options", "click difficultyUp", "click optionsBack", "click newGame", "key Escape", "click select");
            // The unlock is kept apart from the run save, so it survives the next newGame clearing
            // that save.
            TemporaryStaticGameActions.Do("unlockCharacter lucy");

            Play.Menu(folder);
            var lucy = Play.Do("click newGame", "key Escape", "click slot_lucy");

            // The raised difficulty, Normal, is still stored after newGame cleared the run.
            Assert.Equal(DifficultyLevel.Normal, BoSaveLoadManager.Instance.LoadSettingsState().DifficultyLevel);
            Assert.Equal("Lucy", Play.Shown(lucy, "characterName"));
            Assert.Contains("select", Play.Buttons(lucy));
            Play.Do("click select");
            Assert.Equal("lucy", Statics.CharactersRotation[0].CharacterName);
        }

        [Fact]
        public void SaveAndContinue_RestoresCardQueueResourcesPartyAndTurnCount()
        {
            var folder = Play.Folder();
            Play.Menu(folder);
            // Rubble (+2 food), shop left, radio to the stash (+1 of three resources), night: keep walking (stamina).
            var played = Play.Do("click newGame", "key Escape", "click select", "click choice1", "click choice1",
                "click choice2", "click choice1", "click choice1", "click choice2");
            // Card text, both choice labels, turn count, party JSON and queue state are captured
            // to compare after continuing.
            var card = Play.Shown(played, "card");
            var choices = Play.Shown(played, "choice1") + "|" + Play.Shown(played, "choice2");
            var turns = Statics.EventsExecuted;
            var party = JsonConvert.SerializeObject(Statics.CharactersRotation.Select(c => c.GetSerializableCharacter()));
            var queue = JsonConvert.SerializeObject(BoRegionBasedEventQueueEx.Instance.GetQueueState());
            // Walking at night cost the leader stamina, so the restored party differs from a fresh
            // one.
            Assert.True(Statics.CharactersRotation[0].Stamina.Value < 100);

            Play.Do("key Escape", "click saveAndExit");
            Play.Menu(folder);
            var resumed = Play.Do("click continue");

            Assert.Equal(card, Play.Shown(resumed, "card"));
            Assert.Equal(choices, Play.Shown(resumed, "choice1") + "|" + Play.Shown(resumed, "choice2"));
            // Each resource counter comes back from the save, not only the card.
            Assert.Equal(new[] { "1", "3", "1", "0" }, new[] { "medicine", "food", "energyDrinks", "moraleBoosters" }.Select(r => Play.Shown(resumed, r)));
            Assert.Equal(party, JsonConvert.SerializeObject(Statics.CharactersRotation.Select(c => c.GetSerializableCharacter())));
            // Makes sure the saved turn count is more than a starting value.
            Assert.True(turns > 1);
            Assert.Equal(turns, Statics.EventsExecuted);
            Assert.Equal(queue, JsonConvert.SerializeObject(BoRegionBasedEventQueueEx.Instance.GetQueueState()));
        }

        [Fact]
        public void Pause_EscapePausesAndResumes_OptionsGoBackToThePauseMenu()
        {
            Play.NewGame();

            // Escape pauses by setting timeScale to 0 and the state to PauseAndOptions; a second
            // Escape undoes both.
            var paused = Play.Do("key Escape");
            Assert.Equal("Paused", Play.Shown(paused, "paused"));
            Assert.Equal(new[] { "resume", "options", "saveAndExit" }, Play.Buttons(paused));
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(GameState.PauseAndOptions, Statics.GameState);
            Assert.DoesNotContain("resume", Play.Buttons(Play.Do("key Escape")));
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(GameState.Game, Statics.GameState);

            // Options opened from the pause menu hide it, and Escape from options returns to it
            // rather than to the game.
            Assert.DoesNotContain("resume", Play.Buttons(Play.Do("key Escape", "click options")));
            Assert.Contains("resume", Play.Buttons(Play.Do("key Escape")));
            Assert.Contains("choice1", Play.Buttons(Play.Do("click resume")));
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(GameState.Game, Statics.GameState);
        }
    }
}
