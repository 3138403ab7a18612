using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using ADImportDTOs;



/// <summary>
/// Utility class for managing the import and managing of blackout event data in Unity.
/// </summary>
public static class ADImportUtility {
    /// <summary>
    /// Import blackout events from a JSON string and convert them to database.
    /// </summary>
    /// <param name="json">The JSON string containing the events projected with ActionsDesigner.</param>
    /// <returns>A blackout project object with events and queues.</returns>
    public static BlackoutProject Import(string json) {
        return Import(json, out _);
    }

    /// <summary>
    /// Import blackout events from a JSON string and convert them to database.
    /// </summary>
    /// <param name="json">The JSON string containing the events projected with ActionsDesigner.</param>
    /// <param name="projectDTO">Object imported from json</param>
    /// <returns>A blackout project object with events and queues.</returns>
    public static BlackoutProject Import(string json, out ADProjectDTO projectDTO) {
        // JsonUtility only fills fields marked serializable on the DTO types; a malformed string
        // throws here before any state is reset.
        projectDTO = JsonUtility.FromJson<ADProjectDTO>(json);
        return Import(projectDTO);
    }

    /// <summary>
    /// Import blackout events from a project object and convert them to database.
    /// </summary>
    /// <param name="project">Object containing imported events, projected with ActionsDesigner.</param>
    /// <returns>A blackout project object with events and queues.</returns>
    public static BlackoutProject Import(ADProjectDTO project) {
        // Import state lives in static fields, so each call starts a fresh event table; calls must
        // not overlap.
        events = new Dictionary<string, BlackoutEvent>();

        // Package 0 must be loaded before walking the flow, since every hierarchy lookup goes
        // through modelLibrary.
        var firstPackageModels = project.Packages[0].Models;
        modelLibrary = new Dictionary<string, ModelDTO>();
        foreach(var model in firstPackageModels) {
            modelLibrary[model.Properties.Id] = model;
        }
        HierarchyElementDTO hierarchy = project.Hierarchy;
        // Only the first child typed "Flow" is walked; First throws if the hierarchy has none.
        ProceedHiererchyElement(
           hierarchy.Children.First(h => h.Type == "Flow"));

        // Package 1 models are added after events are built, so they are visible only to the
        // deferred onAfterAll work and to queue lookup, such as sprite assets resolved there.
        foreach(var model in project.Packages[1].Models) {
            modelLibrary[model.Properties.Id] = model;
        }

        // Runs deferred work (sprites, cross-event jumps) once every event exists, so jumps to
        // events declared later still resolve.
        onAfterAll?.Invoke();
        // Cleared so handlers from this import do not run again on the next one.
        onAfterAll = null;

        // Queues are built last because they look events up by id and throw on an id with no
        // event.
        var queues = GetQueues(hierarchy.Children.First(h => h.Type == "Entities"));
        return new BlackoutProject(events, queues);
    }

    /// <summary>
    /// Only "FlowFragment" and "Flow" elements are followed; any other type is silently skipped
    /// with its children.
    /// </summary>
    private static void ProceedHiererchyElement(HierarchyElementDTO element, string path = "") {
        switch(element.Type) {
        //Flow fragment is first folder inside "flow". It connect all events within container.
        case "FlowFragment":
            ProceedFlowFragment(element, path);
            break;
        //Flow cointainer
        case "Flow":
            ProceedContainer(element, path);
            break;
        }
    }

    /// <summary>
    /// A fragment whose model is a "BlackoutEvent" becomes an event; any other fragment is treated
    /// as a folder.
    /// </summary>
    private static void ProceedFlowFragment(HierarchyElementDTO element, string path = "") {
        var model = modelLibrary[element.Id];
        switch(model.Type) {
        case "BlackoutEvent":
            path += @"/" + model.GetName();
            CreateEvent(element, model, path);
            break;
        default:
            ProceedContainer(element, path);
            break;
        }
    }

    /// <summary>
    /// Elements without children add nothing to the path and produce no events.
    /// </summary>
    private static void ProceedContainer(HierarchyElementDTO element, string path = "") {
        if(element.Children != null) {
            path += @"/" + element.GetName();
            foreach(var child in element.Children)
                ProceedHiererchyElement(child, path);
        }
    }

    /// <summary>
    /// Create event model from given imported event.
    /// </summary>
    /// <param name="element">Hierarchy element of the imported event</param>
    /// <param name="model">Model of the imported event</param>
    /// <param name="eventPath">Folder path of the event</param>
    private static void CreateEvent(HierarchyElementDTO element, ModelDTO model, string eventPath) {
        // Assumes at least one input and one output pin; their text holds the enter and exit
        // scripts.
        BlackoutEvent importedEvent = new BlackoutEvent() {
            id = model.Properties.Id,
            name = model.GetName(),
            path = eventPath,
            onEventEnter = model.Properties.InputPins[0].Text,
            onEventExit = model.Properties.OutputPins[0].Text,
            entranceTimePassing = model.Template.BlackoutEvent.EntranceTimePassing,
            entranceDistancePassing = model.Template.BlackoutEvent.EntranceDistancePassing
        };
        // The sprite is deferred because its preview asset may live in package 1, which is not
        // loaded yet.
        onAfterAll += () => {
            importedEvent.sprite = model.GetSprite();
        };
        // Add throws on a duplicate event id rather than overwriting.
        events.Add(importedEvent.id, importedEvent);
        //Collecting the elements that make up the event
        var elemetsInEvent = new Dictionary<string, BlackoutEventElement>();
        if(element.Children != null) {
            foreach(var elementChild in element.Children) {
                ModelDTO elementModel = modelLibrary[elementChild.Id];
                // Only "EventElement" children become nodes; hubs and jumps stay as models reached
                // through connections.
                if(elementModel.Type == "EventElement") {
                    var eventElement = GetEventElement(elementModel, importedEvent);
                    eventElement.path = eventPath;
                    // Deferred as the event's sprite is: the preview asset may live in package 1.
                    onAfterAll += () => eventElement.image = elementModel.GetSprite();
                    elemetsInEvent[elementChild.Id] = eventElement;
                }
            }
        }
        // Captured before references are bound; the element objects are shared, so later choice
        // binding is visible through this array.
        importedEvent.allElements = elemetsInEvent.Values.ToArray();

        //Finding the first element and binding references
        InputPinDTO eventInput = model.Properties.InputPins[0];
        // Any missing connection, pin or model leaves root null and logs the event name instead of
        // aborting the whole import.
        try {
            ModelDTO eventDestination = modelLibrary[eventInput.Connections[0].Target];
            InputPinDTO destinationPin = eventDestination.Properties.InputPins
            .First(inPin => inPin.Id == eventInput.Connections[0].TargetPin);
            importedEvent.root = SetReferences(destinationPin, elemetsInEvent);
        }
        catch(Exception) {
            Debug.LogError(importedEvent.name + " is invalid!!!");
        }
    }


    /// <summary>
    /// Get event element (node) from model.
    /// </summary>
    /// <param name="model">Model to convert.</param>
    /// <returns></returns>
    private static BlackoutEventElement GetEventElement(ModelDTO model, BlackoutEvent parentEvent) {
        return new BlackoutEventElement() {
            id = model.Properties.Id,
            name = model.Properties.DisplayName,
            text = model.Properties.Text,
            audio = GetAudio(model.Template.EventElement.Sound),
            parentEvent = parentEvent
        };
    }

    /// <summary>
    /// Bind references beetween elements using output.
    /// </summary>
    /// <param name="input">Input pin in current element.</param>
    /// <param name="elements">All elements, used by reference.</param>
    /// <returns>Returns current element.</returns>
    private static BlackoutEventElement SetReferences(InputPinDTO input, Dictionary<string, BlackoutEventElement> elements) {
        // A pin whose owner is not a node of this event cannot be bound; null is returned to the
        // caller.
        if(!elements.ContainsKey(input.Owner)) {
            Debug.LogError("No owner of input pin: " + input.Id);
            return null;
        }
        var currentElement = elements[input.Owner];
        //If element has been visited, do not check it again
        if(currentElement.choices != null)
            return currentElement;
        else
            currentElement.choices = new List<IBlackoutChoice>();
        var curElModel = modelLibrary[input.Owner];
        var outputPins = curElModel.Properties.OutputPins;
        //For each moment of choice
        foreach(var outPin in outputPins) {
            // The output pin text becomes the actions of every choice leaving through that pin.
            var actionsChoice = outPin.Text;
            if(outPin.Connections == null)
                continue;
            //Check each connection (Means a choice on the current element)
            foreach(var connection in outPin.Connections) {
                var choiceText = connection.Label;
                var nextModel = modelLibrary[connection.Target];
                var nextInputPin = nextModel.Properties.InputPins
                    .FirstOrDefault(pin => pin.Id == connection.TargetPin);
                // A connection to a pin not found on the target aborts the remaining choices of
                // this node, keeping those added so far.
                if(nextInputPin == null) {
                    Debug.LogError("Coś poszło nie tak! Chyba masz połączenie do końca eventu!");
                    return currentElement;
                }
                var conditions = nextInputPin.Text;
                switch(nextModel.Type) {
                case "EventElement":
                    var transition = new BlackoutTransition() {
                        exitEvent = false,
                        nextElement = elements[nextModel.Properties.Id]
                    };
                    var choice = new BlackoutChoice() {
                        text = choiceText,
                        actions = actionsChoice,
                        conditions = conditions,
                        transition = transition
                    };
                    currentElement.choices.Add(choice);
                    SetReferences(nextInputPin, elements);
                    break;
                //When got hub, make several transitions
                case "Hub":
                    // Only the first hub output pin is used; its text is the script whose result
                    // picks a transition label.
                    var hubOutPin = nextModel.Properties.OutputPins[0];
                    BlackoutScriptedChoice multipleChoice = new BlackoutScriptedChoice() {
                        text = choiceText,
                        actions = actionsChoice,
                        conditions = conditions,
                        script = hubOutPin.Text
                    };
                    Dictionary<string, BlackoutTransition> hubTransitions = new Dictionary<string, BlackoutTransition>();
                    foreach(var hubOutConnection in hubOutPin.Connections) {
                        var hubTarget = modelLibrary[hubOutConnection.Target];
                        var hubInput = hubTarget.Properties.InputPins
                            .First(pin => pin.Id == hubOutConnection.TargetPin);
                        var hubTransition = new BlackoutTransition() {
                            actions = hubInput.Text
                        };
                        // Assignment inside the condition: exitEvent is set for every Jump target; a
                        // jump to the event named "NULL" keeps nextEvent null, as a plain jump does.
                        if((hubTransition.exitEvent = hubTarget.Type == "Jump")
                            && modelLibrary[hubTarget.Properties.Target].Properties.DisplayName != "NULL") {
                            // Deferred because the target event may not be created yet; an unknown
                            // target leaves nextEvent null.
                            onAfterAll += () => {
                                if(events.ContainsKey(hubTarget.Properties.Target)) {
                                    hubTransition.nextEvent = events[hubTarget.Properties.Target];
                                }
                            };
                        }
                        else if(!hubTransition.exitEvent) {
                            hubTransition.nextElement = elements[hubTarget.Properties.Id];
                            SetReferences(hubInput, elements);
                        }
                        // Add throws if two hub connections share a label.
                        hubTransitions.Add(hubOutConnection.Label, hubTransition);
                    }
                    multipleChoice.transitions = hubTransitions;
                    currentElement.choices.Add(multipleChoice);
                    break;
                case "Jump":
                    BlackoutTransition jumpTransition = new BlackoutTransition() {
                        exitEvent = true
                    };
                    // A jump whose target is named "NULL" keeps nextEvent null, which GetElement
                    // turns into a null element.
                    if(modelLibrary[nextModel.Properties.Target].Properties.DisplayName != "NULL")
                        onAfterAll += () => {
                            if(events.ContainsKey(nextModel.Properties.Target)) {
                                jumpTransition.nextEvent = events[nextModel.Properties.Target];
                            }
                        };
                    var jumpChoice = new BlackoutChoice() {
                        text = choiceText,
                        actions = actionsChoice,
                        conditions = conditions,
                        transition = jumpTransition
                    };
                    currentElement.choices.Add(jumpChoice);
                    break;
                default:
                    Debug.LogError("Obsługa typu: " + nextModel.Type + "nie jest jeszcze zaimplementowana!");
                    break;
                }
            }
        }
        return currentElement;
    }

    /// <summary>
    /// Each child of the entities folder is one queue keyed by display name; a repeated name
    /// overwrites the earlier queue.
    /// </summary>
    private static Dictionary<string, Dictionary<int, List<IBlackoutEventQueueElement>>> GetQueues(HierarchyElementDTO hierarchyElementDTO) {
        Dictionary<string, Dictionary<int, List<IBlackoutEventQueueElement>>> queues = new Dictionary<string, Dictionary<int, List<IBlackoutEventQueueElement>>>();
        foreach(var queue in hierarchyElementDTO.Children) {
            queues[modelLibrary[queue.Id].Properties.DisplayName] = GetQueue(queue.Children.Select(h => modelLibrary[h.Id]));
        }
        return queues;
    }

    /// <summary>
    /// Get queue element
    /// </summary>
    /// <param name="children"></param>
    private static Dictionary<int, List<IBlackoutEventQueueElement>> GetQueue(IEnumerable<ModelDTO> children) {
        // Elements are bucketed by priority; order inside a bucket follows the hierarchy order.
        var queue = new Dictionary<int, List<IBlackoutEventQueueElement>>();
        foreach(var child in children) {
            IBlackoutEventQueueElement queueElement = null;
            // If is event
            switch(child.Type) {
            case "EventInQueue":
                // Get Data From Model
                EventInQueueDTO dto = child.Template.EventInQueue;
                // Throws KeyNotFoundException if the queued event id was not imported.
                queueElement = new BlackoutEventInQueue(events[dto.Event], dto.Conditions, dto.Priority, dto.UseOnce);
                break;
            case "EventGroupInQueue":
                EventGroupInQueueDTO dtoGroup = child.Template.EventGroupInQueue;
                queueElement = new BlackoutEventGroup(dtoGroup.Events.Select(id => events[id]).ToList(), dtoGroup.Conditions, dtoGroup.Priority, dtoGroup.UseOnce);
                break;
            default:
                Debug.LogError("Unknown type of queue: " + child.Type);
                // continue skips the bucketing below, since queueElement is still null.
                continue;
            }
            if(queue.ContainsKey(queueElement.Priority))
                queue[queueElement.Priority].Add(queueElement);
            else
                queue[queueElement.Priority] = new List<IBlackoutEventQueueElement>() { queueElement };
        }
        return queue;
    }

    private static string GetName(this ModelDTO model) => model.Properties.DisplayName;
    /// <summary>
    /// Falls back to the raw id when the element has no model.
    /// </summary>
    private static string GetName(this HierarchyElementDTO element) =>
        modelLibrary.ContainsKey(element.Id) ? GetName(modelLibrary[element.Id]) : element.Id;

    /// <summary>
    /// Get sprite from model.
    /// </summary>
    /// <param name="model">Model to convert.</param>
    /// <returns></returns>
    private static Sprite GetSprite(this ModelDTO model) {
        // Non-asset models point at their preview asset; a missing asset id gives null.
        if(model.Type != "Asset") {
            if(modelLibrary.ContainsKey(model.Properties.PreviewImage.Asset))
                model = modelLibrary[model.Properties.PreviewImage.Asset];
            else
                return null;
        }
        return GetSprite(model.AssetRef);
    }

    /// <summary>
    /// Get Sprite
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private static Sprite GetSprite(string path) {
        // Sprites load from a Resources subfolder with the ".png" extension stripped, since
        // Resources.Load takes extensionless paths.
        path = "Generated/Resources/" + path.Replace(".png", "");
        return Resources.Load<Sprite>(path);
    }

    private static AudioClip GetAudio(string id) {
        if(!modelLibrary.ContainsKey(id))
            return null;
        var path = modelLibrary[id].AssetRef;
        // Both audio extensions are stripped; Resources.Load returns null when nothing exists at
        // the path.
        path = "Assets/" + path.Replace(".ogg", "").Replace(".wav", "");
        return Resources.Load<AudioClip>(path);
    }

    private static Dictionary<string, ModelDTO> modelLibrary;
    private static Dictionary<string, BlackoutEvent> events;

    private static event Action onAfterAll;
}
