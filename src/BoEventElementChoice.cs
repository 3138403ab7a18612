/*
 * One choice offered by an event element. It holds conditions that gate it, actions it runs, and
 * where it leads: a next element, another event by id, or a jump to an element id. It also holds
 * an icon and a summary entry. The two constructors differ only in whether the id is generated or
 * supplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BoEventElementChoice : BoBase
{
    public List<string> Conditions;

    public List<string> Actions;

    public BoEventElement NextElement;

    public string NextEventId;

    public string NextEventName;

    public string JumpToElementId;

    public string IconPath;

    public BoSummary Summary;

    public BoEventElementChoice() : base(Guid.NewGuid().ToString(), "Choice")
    {
        TextKey = "Empty";
        Conditions = new List<string>();
        Actions = new List<string>();
        NextEventId = "";
        Summary = new BoSummary();
    }

    public BoEventElementChoice(string id) : base(id, "Choice")
    {
        TextKey = "Empty";
        Conditions = new List<string>();
        Actions = new List<string>();
        NextEventId = "";
        Summary = new BoSummary();
    }

    public Sprite Icon
    {
        get
        {
            // The icon is looked up by name from the graphics bank and is null when no bank exists
            // in the scene.
            if (ManagerBase<GraphicsBank>.Instance == null)
            {
                return null;
            }

            return ManagerBase<GraphicsBank>.Instance.GetSpriteByName(IconPath);
        }
    }

    /// <summary>
    /// Availability is decided entirely by checking the Conditions list through
    /// TemporaryStaticGameActions.
    /// </summary>
    public bool IsAvailable()
    {
        return TemporaryStaticGameActions.Check(Conditions);
    }

    /// <summary>
    /// A non-empty NextEventId marks the choice as leaving the current event.
    /// </summary>
    public bool IsExitNode()
    {
        return !string.IsNullOrEmpty(NextEventId);
    }

    public bool IsJumpNode()
    {
        return !string.IsNullOrEmpty(JumpToElementId);
    }


    /// <summary>
    /// Condition and action lists are copied, and Summary is a new instance. Only SummaryKey and
    /// SummaryPriority are copied into it, so its ImagePath and AddedAt start at their defaults.
    /// NextElement is not carried over.
    /// </summary>
    public override BoBase Copy(string id)
    {
        return new BoEventElementChoice(id)
        {
            TextKey = TextKey,
            Conditions = Conditions.ToList(),
            Actions = Actions.ToList(),
            NextEventId = NextEventId,
            NextEventName = NextEventName,
            JumpToElementId = JumpToElementId,
            IconPath = IconPath,
            Summary = new BoSummary() { SummaryKey = Summary.SummaryKey, SummaryPriority = Summary.SummaryPriority }
        };
    }
}
