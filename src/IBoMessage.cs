/// <summary>
/// Contract for a message that exposes only a read-only Name.
/// </summary>
public interface IBoMessage
{
    string Name { get; }
}
