/*
 * Builds a small ActionsDesigner export in memory from DTO helpers and runs it through
 * ADImportUtility.Import. It then checks the imported events, choices, transitions, folder paths
 * and images, plus the event queue that reads the same export as JSON. Model gives every node one
 * input pin id+"i" and one output pin id+"o", and To points a connection at the input pin of its
 * target, so pin text on either end of a link becomes a choice's conditions or actions. Export
 * puts the flow models and the queue models in two packages and mirrors their nesting in a
 * hierarchy.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ADImportDTOs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// ActionsDesigner import on a small export: event "First" (E1) whose node n1 has four ways out
    /// (to node n2, through hub h1, a jump to the later event "Second" (E2), a jump to the "NULL"
    /// event), "Second" in folder "Woods" with hub h2 back to its node m1 through m2 or on to
    /// "NULL", "NULL" with hub h3 jumping to "Second", and the queue "main" served by
    /// BlackoutEventQueue.
    /// </summary>
    public class ImportRulesTests
    {
        /// <summary>
        /// Targets the input pin named after the node, matching Model's pin naming; a null label is
        /// used for the entry link from an event to its first node.
        /// </summary>
        private static ConnectionDTO To(string label, string target) => new ConnectionDTO { Label = label, Target = target, TargetPin = target + "i" };

        /// <summary>
        /// Pin texts default to empty, and so does the preview image asset unless set, as it is for
        /// n1.
        /// </summary>
        private static ModelDTO Model(string type, string id, string inText = null, string outText = "", ConnectionDTO[] next = null, string name = null)
        {
            return new ModelDTO
            {
                Type = type,
                Properties = new PropertiesDTO
                {
                    Id = id,
                    DisplayName = name ?? id,
                    PreviewImage = new ImageDTO { Asset = "" },
                    InputPins = new[] { new InputPinDTO { Id = id + "i", Owner = id, Text = inText ?? "" } },
                    OutputPins = new[] { new OutputPinDTO { Id = id + "o", Owner = id, Text = outText, Connections = next } }
                },
                Template = new TemplateDTO { EventElement = new EventElementInfoDTO { Sound = "" }, BlackoutEvent = new BlackoutEventInfoDTO() }
            };
        }

        /// <summary>
        /// A queue entry carries the event id, priority, once-only flag and condition text that
        /// BlackoutEventQueue reads.
        /// </summary>
        private static ModelDTO InQueue(string id, string eventId, int priority, bool useOnce, string conditions)
        {
            var model = Model("EventInQueue", id);
            model.Template.EventInQueue = new EventInQueueDTO { Event = eventId, Priority = priority, UseOnce = useOnce, Conditions = conditions };
            return model;
        }

        private static HierarchyElementDTO Node(string id, string type, params HierarchyElementDTO[] children) =>
            new HierarchyElementDTO { Id = id, Type = type, Children = children };

        private static ADProjectDTO Export()
        {
            // E1's input and output pin texts become the event's enter and exit actions.
            var e1 = Model("BlackoutEvent", "E1", "addMark entered", "addMark left", name: "First");
            e1.Properties.InputPins[0].Connections = new[] { To(null, "n1") };
            var e2 = Model("BlackoutEvent", "E2", name: "Second");
            e2.Properties.InputPins[0].Connections = new[] { To(null, "m1") };
            // The hub's input text becomes the condition of the choice that leads to it, and its
            // output text is the script whose true or false result picks n2 or the jump.
            var hub = Model("Hub", "h1", "hasMark open", "hasMark key", new[] { To("true", "n2"), To("false", "j2") });
            // Parent ties the hub to the event it belongs to.
            hub.Properties.Parent = "E1";
            var jumpOut = Model("Jump", "j2", "addMark jumped");
            // The jump and the hub come before E2 and the nodes they lead to, so the importer must
            // bind targets only after reading every model.
            jumpOut.Properties.Target = "E2";
            // Named NULL: a jump to it ends the event instead of entering it, yet it is still
            // imported and its own hub works.
            var end = Model("BlackoutEvent", "nul", name: "NULL");
            end.Properties.InputPins[0].Connections = new[] { To(null, "z") };
            var jumpEnd = Model("Jump", "j1");
            jumpEnd.Properties.Target = "nul";
            var loop = Model("Hub", "h2", outText: "hasMark key", next: new[] { To("true", "m2"), To("false", "j1") });
            loop.Properties.Parent = "E2";
            var hubInNull = Model("Hub", "h3", outText: "hasMark key", next: new[] { To("true", "j2") });
            hubInNull.Properties.Parent = "nul";
            // n1's four ways out cover a node, a hub, a jump to a real event and a jump to NULL;
            // its output text becomes the actions of all four choices.
            var n1 = Model("EventElement", "n1", outText: "addMark picked", next: new[] { To("go on", "n2"), To("by hub", "h1"), To("leave", "j2"), To("quit", "j1") });
            n1.Properties.PreviewImage.Asset = "pic";
            // This asset lies in the second package and refers to a file name that the importer
            // looks up in the resources folder.
            var pic = Model("Asset", "pic");
            pic.AssetRef = "pic.png";
            var flow = new[]
            {
                e1, hub, jumpOut, jumpEnd, e2, end, n1, loop, hubInNull, Model("FlowFragment", "woods", name: "Woods"),
                Model("EventElement", "z", next: new[] { To("out", "h3") }), Model("EventElement", "n2", "hasMark key"),
                Model("EventElement", "m1", next: new[] { To("look", "h2"), To("wait", "m2") }), Model("EventElement", "m2", next: new[] { To("back", "m1") })
            };
            var queues = new[]
            {
                Model("Queue", "q", name: "main"), pic,
                InQueue("qa", "E1", 2, true, "hasMark open"), InQueue("qb", "E2", 0, false, ""), InQueue("qc", "E1", 3, false, "")
            };
            // The hierarchy puts E2 under the woods folder, which gives it the /flow/Woods/Second
            // path.
            return new ADProjectDTO
            {
                Packages = new[] { new PackageDTO { Models = flow }, new PackageDTO { Models = queues } },
                Hierarchy = Node("root", null,
                    Node("flow", "Flow", Node("E1", "FlowFragment", Node("n1", null), Node("n2", null), Node("h1", null)),
                        Node("woods", "FlowFragment", Node("E2", "FlowFragment", Node("m1", null), Node("m2", null), Node("h2", null))), Node("nul", "FlowFragment", Node("z", null), Node("h3", null))),
                    Node("ents", "Entities", Node("q", null, Node("qa", null), Node("qb", null), Node("qc", null))))
            };
        }

        [Fact]
        public void Import_BindsNodeChoicesAndJumpsToEventsDeclaredLater()
        {
            var project = ADImportUtility.Import(Export());

            var first = project.Events["E1"];
            // All three BlackoutEvent models become events keyed by id, NULL included.
            Assert.Equal(new[] { "E1", "E2", "nul" }, project.Events.Keys.OrderBy(x => x));
            Assert.Equal("n1", first.root.id);
            Assert.Equal(new[] { "addMark entered", "addMark left" }, new[] { first.onEventEnter, first.onEventExit });
            var choices = first.root.choices;
            Assert.Equal(new[] { "go on", "by hub", "leave", "quit" }, choices.Select(x => x.text));
            // a choice's conditions are the text of the pin it leads to, its actions that of the pin it leaves
            Assert.Equal(new[] { "hasMark key", "hasMark open", "addMark jumped", "" }, choices.Select(x => x.conditions));
            Assert.All(choices, x => Assert.Equal("addMark picked", x.actions));
            var toNode = choices[0].GetTransition();
            Assert.False(toNode.exitEvent);
            Assert.Equal("n2", toNode.GetElement().id);
            // A jump leaves the event, and its element is the target's root, bound even though E2
            // comes after E1 in the package.
            var toSecond = choices[2].GetTransition();
            Assert.True(toSecond.exitEvent);
            Assert.Same(project.Events["E2"].root, toSecond.GetElement());
            // A jump to NULL exits with no element to go on to.
            Assert.True(choices[3].GetTransition().exitEvent);
            Assert.Null(choices[3].GetTransition().GetElement());
            // A choice that leads into a hub becomes a scripted choice.
            Assert.IsType<BlackoutScriptedChoice>(choices[1]);
        }

        [Fact]
        public void HubChoice_PicksItsTransitionByTheScriptResult()
        {
            // Statics is cleared, so no mark from an earlier test decides the hub script.
            Statics.Reset();
            var project = ADImportUtility.Import(Export());
            var hub = (BlackoutScriptedChoice)project.Events["E1"].root.choices[1];

            // Without the key mark the script is false, so the jump to E2 is taken.
            var whenFalse = hub.GetTransition();
            Assert.True(whenFalse.exitEvent);
            Assert.Same(project.Events["E2"].root, whenFalse.GetElement());
            // Running the transition executes the jump's input text, which adds the jumped mark.
            whenFalse.ExecuteChoice();
            Assert.Contains("jumped", Statics.Marks);

            Statics.Marks.Add("key");
            var whenTrue = hub.GetTransition();
            Assert.False(whenTrue.exitEvent);
            Assert.Equal("n2", whenTrue.GetElement().id);
        }

        [Fact]
        public void Import_AnEventInAFolderGetsThePathFromTheFlowThroughTheFolder()
        {
            var project = ADImportUtility.Import(Export());

            Assert.Equal(new[] { "/flow/First", "/flow/Woods/Second" }, new[] { project.Events["E1"].path, project.Events["E2"].path });
        }

        [Fact]
        public void Import_AHubsJumpToNullEndsTheEvent_AHubsJumpInsideTheNullEventLeadsToItsTarget()
        {
            var project = ADImportUtility.Import(Export());

            // The false branch of h2 jumps to NULL, so it exits with no next event.
            var toNull = ((BlackoutScriptedChoice)project.Events["E2"].root.choices[0]).transitions["false"];
            Assert.True(toNull.exitEvent);
            Assert.Null(toNull.nextEvent);
            var inNull = (BlackoutScriptedChoice)project.Events["nul"].root.choices[0];
            // Inside the NULL event itself, h3's jump still leads to E2's root.
            Assert.Same(project.Events["E2"].root, inNull.transitions["true"].GetElement());
        }

        [Fact]
        public void Import_AHubLeadingBackToItsNodeBindsTheNodesChoicesOnce()
        {
            var project = ADImportUtility.Import(Export());

            // m1, h2 and m2 form a cycle back to m1, yet m1 keeps just its two choices, so
            // revisiting it while binding adds none.
            Assert.Equal(new[] { "look", "wait" }, project.Events["E2"].root.choices.Select(x => x.text));
        }

        [Fact]
        public void Import_ANodesImageIsFoundInTheSecondPackage()
        {
            // An empty pic.png in a temporary resources folder, set on EngineHost so the image
            // lookup finds it; the finally puts the old folder back.
            var folder = Play.Folder();
            Directory.CreateDirectory(Path.Combine(folder, "Generated", "Resources"));
            File.WriteAllBytes(Path.Combine(folder, "Generated", "Resources", "pic.png"), new byte[0]);
            var resources = EngineHost.ResourcesFolder;
            EngineHost.ResourcesFolder = folder;
            try
            {
                // n1 sits in the first package and the asset in the second, so the lookup spans
                // packages.
                Assert.Equal("pic", ADImportUtility.Import(Export()).Events["E1"].root.image?.name);
            }
            finally
            {
                EngineHost.ResourcesFolder = resources;
            }
        }

        [Fact]
        public void ChoiceStatus_NamesTheFirstRequiredCharacterAndTheStatsChanged()
        {
            // Status reads the raw text: the first isAlive name, lower-cased, and stat changes,
            // where HP maps to health and all applies to any member.
            var status = new BlackoutChoice { conditions = "hasMark x\nisAlive Sara\nisAlive bob", actions = "ms HP Bob -5\nmodifyStat morale all 2" }.status;

            Assert.Equal("sara", status.GetRequiredCharacterName());
            Assert.True(status.IsChanging("bob", "health"));
            Assert.True(status.IsChanging("Mike", "morale"));
            // "hp" itself is not accepted as a stat name here.
            Assert.False(status.IsChanging("mike", "hp"));
        }

        [Fact]
        public void EventQueue_ServesUrgentFirstThenTheHighestPriorityWhoseConditionsHold()
        {
            // Fresh engine objects; Kit sets the private fields and then activates the queue,
            // which loads the export from its JSON.
            EngineHost.Reset();
            var queue = Kit.Add<BlackoutEventQueue>(Kit.Obj("queue"));
            Kit.Set(queue, "gameModel", new TextAsset(JsonUtility.ToJson(Export())));
            Kit.Set(queue, "queueId", "main");
            // A top of 2 leaves qc, at priority 3, out.
            Kit.Set(queue, "maxPriority", 2);
            Kit.Activate();
            var served = new List<string>();
            void Next() => served.Add(queue.GetNextEvent().id);

            Next();                                   // E1 at 2 waits for its mark, nothing at 1, E1 at 3 is above the top
            Statics.Marks.Add("open");
            // Now qa's mark holds, and its priority 2 beats qb's 0.
            Next();
            Next();                                   // E1 at 2 was for once only
            // AddEventToExecuteFast serves E1 ahead of any queued priority.
            queue.AddEventToExecuteFast("E1");
            Next();
            // A future entry whose condition never holds is passed over, so E2 comes.
            queue.AddEventForFuture("E1", 1, "hasMark never");
            Next();
            // With no condition, priority 1 beats E2's 0.
            queue.AddEventForFuture("E1", 1);
            Next();

            Assert.Equal(new[] { "E2", "E1", "E2", "E1", "E2", "E1" }, served);
        }
    }
}
