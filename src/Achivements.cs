/// <summary>
/// Names achievements: six REGION values, four END values and eight others.
/// </summary>
public enum Achivements
{
    REGION_1,
    REGION_2,
    REGION_3,
    REGION_4,
    REGION_5,
    REGION_6,
    END_1,
    END_2,
    END_3,
    END_4,
    SAVED_GIRL,
    MURDER,
    BULLETPROOF,
    SAVIOR,
    CHILD_SAVE,
    CORPSE_SCAVENGE,
    SAFE,
    SCOUT
}
