/// <summary>
/// Two audio play group kinds: UniqueSample and Ambient.
/// </summary>
public enum AudioPlayGroupType
{
    UniqueSample,
    Ambient
}
