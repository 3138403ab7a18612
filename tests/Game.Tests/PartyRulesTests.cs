/*
 * Checks party rules by running the game's text commands through TemporaryStaticGameActions on a
 * fresh game each time: how a stat change passes through perks, items and difficulty, what a stat
 * reaching zero does, when a loyalty quest is queued, and how turn-based buffs tick and replace
 * each other. Results are read from the party members, from the state of the region event queue
 * singleton and from the lose window.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>Rules of the party: stat modifiers and difficulty, deaths, loyalty quests, buffs.</summary>
    public class PartyRulesTests
    {
        /// <summary>
        /// Reads the queue state at the moment of the call, so each assertion calls it after the
        /// actions it checks.
        /// </summary>
        private static SerializedQueueState Queue()
        {
            return BoRegionBasedEventQueueEx.Instance.GetQueueState();
        }

        /// <summary>
        /// Sara's Tough perk halves her health changes and her medkit here adds 5 to each; Bob has
        /// neither. Difficulty goes last and takes the sign the change has by then.
        /// </summary>
        [Theory]
        [InlineData(DifficultyLevel.Easy, -20, -3.5, -14)]    // -20, perk -10, item -5: a loss, x 0.7
        [InlineData(DifficultyLevel.Normal, -20, -5, -20)]
        [InlineData(DifficultyLevel.Hard, -20, -5.75, -23)]   // a loss, x 1.15
        [InlineData(DifficultyLevel.Easy, -6, 2.3, -4.2)]     // -6, perk -3, item +2: a gain, x 1.15
        [InlineData(DifficultyLevel.Hard, -6, 1.4, -6.9)]     // a gain, x 0.7
        public void ModifyStat_AppliesPerkThenItemThenDifficulty(DifficultyLevel difficulty, int change, double saraChange, double bobChange)
        {
            Play.NewGame();
            // Rewrites the medkit's first effect to a flat +5 on health, so the expected values
            // depend on that number and not on the item's asset.
            GameAssets.Items.Single(x => x.ItemID == "medkit").Effects[0].StatModifier =
                new StatModifier { StatName = "health", DeltaInfluence = DeltaInfluence.Addition, Value = 5 };
            // The medkit goes to Sara, which is why only her column of expected values carries the
            // +5.
            TemporaryStaticGameActions.Do("addItem medkit");
            // Both start at 50, so each expected value is a plain offset from 50; the largest
            // loss, Bob's -23 on Hard, still leaves 27.
            Play.Member("sara").Health.Value = Play.Member("bob").Health.Value = 50;
            // Set before the change, because difficulty is applied at the moment the stat changes.
            Statics.SettingsState.DifficultyLevel = difficulty;

            // "ms" with "hp" is the short form of the stat command, applied here to every member
            // at once.
            TemporaryStaticGameActions.Do("ms hp all " + change);

            // The precision of 3 decimals absorbs float error from the 1.15 and 0.7 factors, for
            // example -6 to -3 to +2, then x 1.15 gives 2.3.
            Assert.Equal(50 + saraChange, Play.Member("sara").Health.Value, 3);
            Assert.Equal(50 + bobChange, Play.Member("bob").Health.Value, 3);
        }

        [Fact]
        public void AStatAtZeroKills_QueuesItsDeathEvent_TheLastDeathLosesForItsStat()
        {
            Play.NewGame();
            TemporaryStaticGameActions.Do("addItem crowbar\naddItem medkit");     // both to Sara, one a place

            // The member addressed as char3 is the one the test then expects dead of stamina,
            // Mike. The later +50 to Mike checks that a dead member's stat stays at 0.
            TemporaryStaticGameActions.Do("ms stamina char3 -999\nmodifyStat hp bob -999\nms stamina mike 50");

            Assert.True(Play.Member("mike").IsDead());
            Assert.Equal(0, Play.Member("mike").Stamina.Value);        // the dead do not come back
            // Deaths are queued in the order of the commands, so stamina comes before health.
            Assert.Equal(new[] { "death_stamina", "death_health" }, Queue().ExecuteNowQueue);     // an alias names its stat
            // Two members have died, yet the game goes on while one is still alive.
            Assert.Equal(GameState.Game, Statics.GameState);

            // Sara is the last member alive, so her death ends the run with the reason tied to
            // satiety.
            TemporaryStaticGameActions.Do("ms satiety sara -999");
            Assert.Equal("STARVED TO DEATH.", BoWindow.Instance.reasonLabelele.text);
            Assert.True(BoWindow.Instance.loseElement.activeSelf);
            // After the loss, neither item counts as equipped any more.
            Assert.False(CharactersContainer.Instance.IsItemEquipped("crowbar") || CharactersContainer.Instance.IsItemEquipped("medkit"));
        }

        [Fact]
        public void LoyaltyReaching50_QueuesThePersonalQuestOnce_FiveTurnsAhead()
        {
            Play.NewGame();
            // At 49, loyalty is still below the threshold, so no quest is queued yet.
            TemporaryStaticGameActions.Do("setTurn 12\nchangeSimpleProperty loyalty bob 49");
            Assert.DoesNotContain("quest_bob", Queue().PriorityEvents);

            // The +1 reaches exactly 50 and queues the quest. The +10 that follows goes past 50
            // and must not queue it a second time.
            TemporaryStaticGameActions.Do("changeSimpleProperty loyalty bob 1\nchangeSimpleProperty loyalty bob 10");

            Assert.Single(Queue().PriorityEvents, x => x == "quest_bob");
            var quest = BoRegionBasedEventQueueEx.Instance.GetNextEventById("quest_bob");
            // Loyalty reached 50 on turn 12, and 12 + 5 = 17, so the quest's conditions fail on
            // turn 16 and pass from turn 17.
            TemporaryStaticGameActions.Do("setTurn 16");
            Assert.False(TemporaryStaticGameActions.Check(quest.Conditions));
            TemporaryStaticGameActions.Do("setTurn 17");
            Assert.True(TemporaryStaticGameActions.Check(quest.Conditions));
        }

        [Fact]
        public void Buffs_TickOnceATurnForEachMemberThenGo_ANewOneOnTheSameStatReplacesTheOld()
        {
            Play.NewGame();
            var bob = Play.Member("bob");
            var mike = Play.Member("mike");
            bob.Health.Value = mike.Health.Value = 50;
            // Gives every member +5 health for 2 turns.
            TemporaryStaticGameActions.Do("ap health all 5 2");

            // Three ticks: the first two add 5 each (50 to 60), and the third finds the buff gone.
            for (int turn = 0; turn < 3; turn++)
            {
                CharactersContainer.Instance.TriggerTurnBasedBuffs();
            }

            Assert.Equal(new[] { 60f, 60f }, new[] { bob.Health.Value, mike.Health.Value });
            Assert.Empty(bob.Buffs);

            // The second buff on the same stat, through the hp alias, replaces the first instead
            // of stacking, so only one is left.
            TemporaryStaticGameActions.Do("ap health bob 5 3\nap hp bob -10 1");
            Assert.Single(bob.Buffs);
            // One tick of -10 takes Bob from 60 to 50. With a duration of 1, the buff then goes.
            CharactersContainer.Instance.TriggerTurnBasedBuffs();
            Assert.Equal(50, bob.Health.Value);
            Assert.Empty(bob.Buffs);
        }
    }
}
