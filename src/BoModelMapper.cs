/*
 * Parses a project from JSON, then repairs object links that deserialization leaves as separate
 * instances.
 */
using System.Linq;

public static class BoModelMapper
{
    public static BoProject LoadFrom(string content)
    {
        return JsonApi.FromJson<BoProject>(content);
    }

    public static void OnAfterModelLoad(BoProject boProject)
    {
        foreach (var boEvent in boProject.Events)
        {
            // After parsing, RootElement is a separate object. It is replaced by the Elements
            // entry with the same Id; First throws if none matches.
            boEvent.RootElement = boEvent.Elements.First(x => x.Id == boEvent.RootElement.Id);

            foreach (var boEventElement in boEvent.Elements)
            {
                foreach (var boEventElementChoice in boEventElement.Choices)
                {
                    // Placeholder next-elements have an empty Id and become null, meaning that no
                    // element follows.
                    if (boEventElementChoice.NextElement.IsEmptyDefault)
                    {
                        boEventElementChoice.NextElement = null;
                    }
                }
            }
        }
    }
}
