using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Sprites that scripts and story data pick by name, and the choice icons.
/// </summary>
public class GraphicsBank : ManagerBase<GraphicsBank>
{
    public Sprite ChoiceSearchIcon;
    public Sprite ChoiceIdealistIcon;
    public Sprite ChoiceLonerIcon;
    public Sprite ChoiceSurvivalistIcon;

    [SerializeField] private List<Sprite> sprites;

    /// <summary>
    /// Null for an unknown, empty or null name.
    /// </summary>
    public Sprite GetSpriteByName(string name)
    {
        return sprites.FirstOrDefault(x => x.name == name);
    }
}
