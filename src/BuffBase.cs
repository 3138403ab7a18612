/*
 * Base for timed character effects: each ApplyBuff call runs the subclass effect, counts one turn
 * down and, once none remain, asks the character to remove this buff.
 */
using System;

public abstract class BuffBase : ICloneable
{ 
    public int TurnsLeft;
    public string Id;
    public string BuffAnimationTrigger;
    public bool HasAnimationTrigger { get { return BuffAnimationTrigger != "none"; } }
    public abstract bool IsPositiveEffect { get; }
    public abstract string LocalizedTooltipText { get; }

    protected abstract void ApplyBuffInternal(Character character);

    public BuffBase()
    {
        Id = Guid.NewGuid().ToString();
    }

    public BuffBase(int turnsActive) : this()
    {
        TurnsLeft = turnsActive;
    }

    public abstract string GetStatName();
    public abstract object Clone();

    public virtual void ApplyBuff(Character character)
    {
        ApplyBuffInternal(character);
        // A buff built with 1 turn applies once, drops to 0 and is unregistered at once.
        TurnsLeft--;

        if (TurnsLeft <= 0)
        {
            character.UnregisterBuff(this);
        }
    }
}
