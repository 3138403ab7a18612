using UnityEngine;

/// <summary>
/// One perk in the character window; the tooltip on the same object names it.
/// </summary>
public class PerkIcon : MonoBehaviour
{
    public void Setup(Perk perk)
    {
        GetComponent<TooltipEntry>().SetText(perk.Name);
    }
}
