/*
 * Builds a RegionBasedQueue straight from inline JSON event lists and hand-made Region assets,
 * without going through the game scene. Checks the order in which GetNextEvent hands out events,
 * the counters it keeps in Statics, events queued by the story, and how LoadRegion draws a
 * region's pool. Each test resets EngineHost and Statics first, and most seed UnityEngine.Random
 * so random draws repeat from run to run. Queue, Region and Draw only assemble inputs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Which event the region queue hands out next, and how the pool of a region is drawn.</summary>
    public class QueueRulesTests
    {
        /// <summary>
        /// The event list is wrapped in the configuration's JSON shape. Single quotes stand in for
        /// double quotes in the test strings.
        /// </summary>
        private static RegionBasedQueue Queue(string events)
        {
            return new RegionBasedQueue(new EventQueueConfiguration(), "{'Events':[" + events + "]}");
        }

        /// <summary>
        /// Region is a ScriptableObject, so it is made with CreateInstance and its properties are
        /// filled in afterwards.
        /// </summary>
        private static Region Region(BoEventRegion of, int maxEvents, params RegionRule[] rules)
        {
            var region = ScriptableObject.CreateInstance<Region>();
            region.RegionOfEvents = of;
            region.RegionProperties = new RegionProperties { MaxEvents = maxEvents, RegionRules = rules.ToList() };
            return region;
        }

        /// <summary>
        /// A Random rule draws up to that many events of the subtype. With IgnoreRegion set, events
        /// of other regions qualify too, as the last test shows with b1 of Region_2 drawn for
        /// Region_3.
        /// </summary>
        private static RegionRule Draw(BoEventSubtype subtype, int amount, bool ignoreRegion = false)
        {
            return new RegionRule { RegionRuleType = RegionRuleType.Random, BoEventSubtype = subtype, AmountOfEvents = amount, IgnoreRegion = ignoreRegion };
        }

        [Fact]
        public void NextEvent_SlotBeatsExecuteNowWhichBeatsPassingPriorityWhichBeatsRandom()
        {
            EngineHost.Reset();
            Statics.Reset();
            // A fixed seed makes the random draw, and so the order of the random events, the same
            // on every run.
            Random.InitState(1);
            // "hi" has the highest priority but a condition that fails until the mark is added.
            // "r1" is the only random event of Region_1.
            var queue = Queue("{'Id':'slot','EventType':'Triggered'},{'Id':'now','EventType':'Triggered'},"
                + "{'Id':'lo','EventType':'Scenario','EventPriority':1},{'Id':'hi','EventType':'Scenario','EventPriority':5,'Conditions':['hasMark gate']},"
                + "{'Id':'mid','EventType':'Scenario','EventPriority':3},{'Id':'r1','RegionType':'Region_1'}");
            // The static rule puts "slot" at position 0 of the region. The random rule asks for 3
            // events of no subtype but can find only r1.
            queue.LoadRegion(Region(BoEventRegion.Region_1, 10,
                new RegionRule { RegionRuleType = RegionRuleType.Static, ExecuteAtNumber = 0, EventId = "slot" }, Draw(BoEventSubtype.None, 3)));
            queue.EnqueueToExecuteNext("now");
            var taken = new List<string>();

            for (int i = 0; i < 6; i++)
            {
                // The mark is added before the last call only, so "hi" is held back until after
                // the random event.
                if (i == 5)
                {
                    Statics.Marks.Add("gate");
                }
                // Each entry records the event together with the region-local and whole-run counts
                // right after taking it.
                taken.Add($"{queue.GetNextEvent().Id} {Statics.LocalEventsExecuted} {Statics.EventsExecuted}");
            }

            // execute-now counts nowhere; priority events count only in the whole run
            Assert.Equal(new[] { "slot 1 1", "now 1 1", "mid 1 2", "lo 1 3", "r1 2 4", "hi 2 5" }, taken);
            // a saved state loads over the slots of the region loaded before it
            queue.LoadState(queue.GetQueueState(), null);
            // Only the key 0 of the static slot is expected after loading the state back.
            Assert.Equal(new[] { 0 }, queue.GetQueueState().OrderedRegionEvents.Keys);
        }

        [Fact]
        public void NextEvent_OwedCombatComesBeforeOwedSearchAndBeforeRandomEvents()
        {
            const string events = "{'Id':'p1','EventType':'Scenario','EventPriority':2},{'Id':'p2','EventType':'Scenario','EventPriority':1},"
                + "{'Id':'idle','RegionType':'Region_1'},{'Id':'loot','SubType':'Search','RegionType':'Region_1'},{'Id':'fight','SubType':'Combat','RegionType':'Region_1'}";
            EngineHost.Reset();
            Statics.Reset();
            Random.InitState(0);
            var queue = Queue(events);
            // MaxEvents 2 with one of each: one combat and one search are owed every 2 events; a
            // static rule of a subtype owes none
            queue.LoadRegion(Region(BoEventRegion.Region_1, 2, new RegionRule { RegionRuleType = RegionRuleType.Static, ExecuteAtNumber = 9, EventId = "fight", BoEventSubtype = BoEventSubtype.Combat },
                Draw(BoEventSubtype.Search, 1), Draw(BoEventSubtype.None, 1), Draw(BoEventSubtype.Combat, 1)));

            // The two priority events come first, p1 (priority 2) before p2 (priority 1). Then the
            // owed combat, the owed search and the plain random event follow.
            var taken = Enumerable.Range(0, 5).Select(x => queue.GetNextEvent().Id).ToList();

            Assert.Equal(new[] { "p1", "p2", "fight", "loot", "idle" }, taken);
        }

        [Fact]
        public void QueuedByTheStory_AListGivesItsEventThatNeverRanElseTheDefault_APriorityEventTakesEachConditionOnce()
        {
            EngineHost.Reset();
            Statics.Reset();
            var queue = Queue("{'Id':'t1','EventType':'Triggered'},{'Id':'t2','EventType':'Triggered'},{'Id':'d','EventType':'Triggered'}");
            var taken = new List<string>();

            for (int i = 0; i < 3; i++)
            {
                // Each call offers t1 and t2 with d as the default. The first call gives t1, the
                // second gives t2 because t1 has run, and the third gives d because both have run.
                queue.EnqueueToExecuteNowFromListWithConditionCheck(new List<string> { "t1", "t2" }, "d");
                taken.Add(queue.GetNextEvent().Id);
            }
            // An id that is not in the list must not throw.
            queue.AddToPriorityEvents("nosuch", new List<string> { "isAfterTurn 3" });
            queue.AddToPriorityEvents("t1", new List<string> { "isAfterTurn 3" });
            // The same condition added twice for t1 is kept once, as the last assertion checks.
            queue.AddToPriorityEvents("t1", new List<string> { "isAfterTurn 3" });

            Assert.Equal(new[] { "t1", "t2", "d" }, taken);
            Assert.Equal(new[] { "isAfterTurn 3" }, queue.GetNextEventById("t1").Conditions);
        }

        [Fact]
        public void LoadRegion_DrawsUnusedRandomEventsOfTheRegionAndSubtypeAndRestartsTheCount()
        {
            EngineHost.Reset();
            Statics.Reset();
            Random.InitState(3);
            var queue = Queue("{'Id':'a1','RegionType':'Region_1'},{'Id':'a2','RegionType':'Region_1'},{'Id':'b1','RegionType':'Region_2'},"
                + "{'Id':'s1','EventType':'Scenario','RegionType':'Region_1','Conditions':['hasMark x']},{'Id':'t1','EventType':'Triggered','RegionType':'Region_1'},"
                + "{'Id':'c1','SubType':'Combat','RegionType':'Region_1'}");

            // Of the six events, only a1 and a2 are random events of Region_1 with no subtype. b1
            // is in another region, s1 and t1 have other event types, and c1 is a Combat event. So
            // the draw stops at 2 even though 5 are asked for.
            queue.LoadRegion(Region(BoEventRegion.Region_1, 10, Draw(BoEventSubtype.None, 5)));
            Assert.Equal(new[] { "a1", "a2" }, queue.GetQueueState().RegionEvents.OrderBy(x => x));
            // Running one drawn event counts 1 in the region-local total.
            queue.GetNextEvent();
            Assert.Equal(1, Statics.LocalEventsExecuted);

            // a region of other events, taking any region: what was drawn before stays used
            queue.LoadRegion(Region(BoEventRegion.Region_3, 10, Draw(BoEventSubtype.None, 5, ignoreRegion: true)));
            Assert.Equal(new[] { "b1" }, queue.GetQueueState().RegionEvents);
            // Loading a region restarts both the region's executed count and the local count at 0.
            Assert.Equal(0, queue.RegionEventsExecutedCount);
            Assert.Equal(0, Statics.LocalEventsExecuted);
        }
    }
}
