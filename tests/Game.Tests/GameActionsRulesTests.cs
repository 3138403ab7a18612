/*
 * Tests the text-command dispatcher through a Probe subclass whose methods write their arguments
 * into a list, so each test can check both the outcome and whether anything ran at all. A command
 * is a method name followed by space-separated arguments. The tests cover parsing of numeric, bool
 * and string parameters under two cultures, the commands refused without running, the typed and
 * string result forms, and validation that runs nothing. They then cover the story-level condition
 * and action commands that work on the shared Statics state, and the choice markers read from a
 * choice's commands against a three-member team.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Rules of the text-command dispatcher (GenericGameActions) and of the choice markers read from commands.</summary>
    public class GameActionsRulesTests
    {
        /// <summary>The dispatcher is abstract: a subclass with one method per parameter shape, recording what it got.</summary>
        private class Probe : GenericGameActions
        {
            /// <summary>
            /// Filled in call order by every probe method that runs; an empty list proves a refused
            /// command never reached its method.
            /// </summary>
            public readonly List<object> Got = new List<object>();

            public void Take(int i, long l, float f, double d, decimal m, bool b, string s) => Got.AddRange(new object[] { i, l, f, d, m, b, s });
            public void Group(CharacterGroupType group) => Got.Add(group);
            /// <summary>
            /// The default on b lets a test show that the written argument count must match the
            /// declared one: "opt 1" is refused, so nothing is added.
            /// </summary>
            public void Opt(int a, int b = 2) => Got.Add(a + b);
            /// <summary>
            /// Returns bool so it can act as a condition; adding n before returning shows whether a
            /// call got as far as running.
            /// </summary>
            public bool Above(int n)
            {
                Got.Add(n);
                return n > 2;
            }
            public int Twice(int n) => 2 * n;
            public void Fail() => throw new InvalidOperationException();
        }

        [Fact]
        public void InvokeByName_ParsesEverySupportedTypeWhateverTheCaseAndSpacing()
        {
            var probe = new Probe();

            // The upper-case name and the runs of spaces must still resolve to take; 5000000000 is
            // past the int range, so only the long parameter can hold it.
            probe.InvokeByName("TAKE  -3 5000000000   0.5 2.25 1.5 True Word");
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");      // a machine whose decimal separator is a comma
            // The same command under a comma-decimal culture must still read 0.5 as one half, so
            // number parsing must not follow the current culture. The finally puts back the
            // process-wide culture for later tests.
            try { probe.InvokeByName("take -3 5000000000 0.5 2.25 1.5 True Word"); }
            finally { CultureInfo.CurrentCulture = culture; }

            // Both calls must record identical values, so the expected list appears twice.
            var taken = new object[] { -3, 5000000000L, 0.5f, 2.25d, 1.5m, true, "Word" };
            Assert.Equal(taken.Concat(taken), probe.Got);
        }

        [Theory]
        [InlineData("missing 1")]                   // no such method
        [InlineData("take 1 2")]                    // too few arguments
        [InlineData("opt 1")]                       // optional parameter left out: the count must match
        [InlineData("take x 1 1 1 1 true s")]       // text that does not parse
        [InlineData("group loner")]                 // enum parameters are not supported
        [InlineData("above 3")]                     // a condition called as an action
        public void InvokeByName_RefusesABadCommandWithoutRunningOrThrowing(string command)
        {
            var probe = new Probe();

            // Each command is turned down before any probe method runs, and no exception gets out.
            probe.InvokeByName(command);

            Assert.Empty(probe.Got);
        }

        [Fact]
        public void InvokeByName_AskedToThrow_StillOnlyLogsACommandThatFailsWhileRunning()
        {
            // Even with true passed, an exception thrown inside the target method does not escape.
            Assert.Null(Record.Exception(() => new Probe().InvokeByName("fail", true)));
        }

        [Fact]
        public void InvokeByNameOfT_GivesTheResultOrDefaultWhenTheCommandFails()
        {
            var probe = new Probe();

            Assert.True(probe.InvokeByName<bool>("above 3"));
            Assert.False(probe.InvokeByName<bool>("above 1"));
            Assert.Equal(8, probe.InvokeByName<int>("twice 4"));
            Assert.False(probe.InvokeByName<bool>("above"));
            Assert.False(probe.InvokeByName<bool>("nothing 3"));
            // Got ends with only 3 and 1, from the two above calls that ran; "above" with no
            // argument and the unknown "nothing" never ran.
            Assert.Equal(0, probe.InvokeByName<int>("above 5"));    // T must be the return type: not run
            Assert.Equal(new object[] { 3, 1 }, probe.Got);
        }

        [Fact]
        public void AsString_GivesTheResultAsTextAndRethrowsFailures()
        {
            var probe = new Probe();

            // Unlike InvokeByName, AsString lets a failure escape as an exception.
            Assert.Equal("True", probe.AsString("above 3"));
            Assert.Equal("8", probe.AsString("twice 4"));
            Assert.ThrowsAny<Exception>(() => probe.AsString("missing"));
            Assert.ThrowsAny<Exception>(() => probe.AsString("opt 1 2"));    // a void method has no result
            // Only "above 3" ran; neither the missing method nor the void opt left a value.
            Assert.Equal(new object[] { 3 }, probe.Got);
        }

        [Fact]
        public void Validation_ChecksWithoutRunning_IsValidCommandLooksAtTheNameOnly()
        {
            var probe = new Probe();

            // ValidateInvoke checks the name, the argument count and the parsing, as the failures
            // below show; IsValidCommand only needs a known name, so "take 1" passes it.
            Assert.True(probe.ValidateInvoke("take 1 2 0.5 1 1 false s"));
            Assert.True(probe.ValidateInvoke("above 3"));
            Assert.False(probe.ValidateInvoke("take 1"));
            Assert.False(probe.ValidateInvoke("twice x"));
            Assert.False(probe.ValidateInvoke("missing"));
            Assert.True(probe.IsValidCommand("take 1"));
            Assert.False(probe.IsValidCommand("missing 1"));
            Assert.Empty(probe.Got);
        }

        [Fact]
        public void StoryConditions_MarksAndPropertiesIgnoreCase_TurnsCountFromTheGivenOne()
        {
            // Statics is shared by the whole process, so marks and properties from earlier tests
            // are cleared first.
            Statics.Reset();

            // Commands are separated by newlines; Keys and keys add up to 5 because property names
            // ignore case.
            TemporaryStaticGameActions.Do("addMark Gate\naddToProperty Keys 2\naddToProperty keys 3");
            Statics.EventsExecuted = 13;

            // With EventsExecuted at 13, "isAfterTurn 13" holds, so the given turn itself counts.
            Assert.True(TemporaryStaticGameActions.Check("hasMark GATE\nhasProperty keys 5\nisAfterTurn 13"));
            Assert.False(TemporaryStaticGameActions.Check("hasMark gate\nhasProperty keys 6"));
            Assert.False(TemporaryStaticGameActions.Check("hasProperty doors 0"));
            // 13.5 does not parse as a turn, so the check fails.
            Assert.False(TemporaryStaticGameActions.Check("isAfterTurn 13.5"));
        }

        [Fact]
        public void StoryCommands_ACommandThatCannotRunIsOnlyLogged_TheOthersRun()
        {
            Statics.Reset();

            // foo is unknown and "ms hp sara" lacks its amount; each is skipped while a and b are
            // still added, in order.
            TemporaryStaticGameActions.Execute(new List<string> { "addMark a\nfoo 1", "ms hp sara", "addMark b" });
            // The blackout script runner behaves the same way: "ten" does not parse, that line is
            // skipped, and c is still added.
            BlackoutScriptsBase.Execute("ms hp sara ten\naddMark c");

            Assert.Equal(new[] { "a", "b", "c" }, Statics.Marks);
        }

        private static Character Hero(string name)
        {
            var character = ScriptableObject.CreateInstance<Character>();
            character.CharacterName = name;
            return character;
        }

        [Fact]
        public void ChoiceProperties_ReadTheMarkersOfTheChoiceFromItsCommands()
        {
            EngineHost.Reset();
            var team = new List<Character> { Hero("sara"), Hero("bob"), Hero("mike") };
            var choice = new BoEventElementChoice("c")
            {
                Conditions = new List<string> { "isAlive char2", "hasResource food 2", "isAlive sara", "HasResource ammo 1", "isInGroup loner", "isItemEquipped crowbar" },
                Actions = new List<string> { "ms hp bob -5", "modifyStat morale all 3", "ms stamina char3 -1", "addResources satiety 1", "startSearch house 1 2", "addItem knife" }
            };

            // char2 resolves to the second team member, so the first isAlive names bob and the
            // later "isAlive sara" is ignored; hasResource and HasResource both count, in order.
            var properties = new BoChoiceProperties(choice, team);

            Assert.Equal("bob", properties.RequiredCharacter);
            Assert.Equal(new[] { "food", "ammo" }, properties.RequiredResources);
            Assert.Equal(CharacterGroupType.Loner, properties.RequiredCharacterGroup);
            Assert.Equal("crowbar", properties.ItemRequired);
            Assert.Equal(new[] { "satiety" }, properties.AddsResources);
            Assert.True(properties.StartsSearch);
            Assert.Equal("knife", properties.AddsItem);
            // hp is read as health, all covers every member and char3 is mike, while plain "hp" is
            // not taken as a stat name.
            Assert.True(properties.IsModyfingStatForCharacter("Bob", "health"));
            Assert.True(properties.IsModyfingStatForCharacter("sara", "morale"));
            Assert.True(properties.IsModyfingStatForCharacter("mike", "stamina"));
            Assert.False(properties.IsModyfingStatForCharacter("sara", "hp"));
            team[2].Stamina.Value = 0;
            // Once mike's stamina is at zero, the stamina change no longer counts for him.
            Assert.False(properties.IsModyfingStatForCharacter("mike", "stamina"));
        }
    }
}
