/// <summary>
/// Tells the house that the current room's door was opened, and how.
/// </summary>
public class OpenDoor : IBoMessage
{
    public string Name => nameof(OpenDoor);
    public string MethodUsed { get; private set; }

    public static OpenDoor NormalOpenEvent() => new OpenDoor { MethodUsed = "NormalOpen" };

    public static OpenDoor ForceOpenEvent() => new OpenDoor { MethodUsed = "ForceOpen" };

    public static OpenDoor CrowbarOpenEvent() => new OpenDoor { MethodUsed = "CrowbarOpen" };
}
