/// <summary>
/// Thirteen event subtype values, starting at None, such as Camp, Combat or Talk.
/// </summary>
public enum BoEventSubtype
{
    None,
    Camp,
    Combat,
    RegionSpecific,
    Scenario,
    Search,
    Cutscene,
    Death,
    MemberJoined,
    Consequence,
    PersonalQuest,
    Talk,
    RegionChanger
}
