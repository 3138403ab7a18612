/// <summary>
/// Changes one named stat by a fixed amount each turn through Character.ModifyStat, so deaths and
/// low-stat remarks follow as for any stat change. A positive amount counts as a buff for the icon.
/// The tooltip key is built from the animation trigger, empty when it is "none", and Clone copies
/// the remaining turns.
/// </summary>
public class StatBuffDebuff : BuffBase
{
    public string StatName;
    public float ValuePerTurn;

    public StatBuffDebuff()
    {
    }

    public StatBuffDebuff(string statName, float valuePerTurn, int turnsActive, string buffAnimationTriggerName): base(turnsActive)
    {
        StatName = statName;
        ValuePerTurn = valuePerTurn;
        BuffAnimationTrigger = buffAnimationTriggerName;
    }

    public override string GetStatName()
    {
        return StatName;
    }

    public override bool IsPositiveEffect { get { return ValuePerTurn > 0f; } }

    public override string LocalizedTooltipText {
        get {
            if (this.HasAnimationTrigger)
            {
                return ManagerBase<LocalizationManager>.Instance.GetLocalizedString(string.Format("BuffDebuff_{0}", BuffAnimationTrigger));
            }
            return "";
        }
    }

    public override object Clone()
    {
        return new StatBuffDebuff(StatName, ValuePerTurn, TurnsLeft, BuffAnimationTrigger);
    }

    protected override void ApplyBuffInternal(Character character)
    {
        character.ModifyStat(StatName, ValuePerTurn);
    }
}
