/// <summary>
/// Contract for anything that can be consumed through one parameterless call.
/// </summary>
public interface IConsumable
{
    void Consume();
}
