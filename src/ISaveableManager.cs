/// <summary>
/// Contract for a manager that exposes one parameterless Save operation.
/// </summary>
public interface ISaveableManager
{
    void Save();
}
