/// <summary>
/// Rarity tiers; None comes first, so a default value means no rarity.
/// </summary>
public enum BoItemRarity
{
    None,
    Common,
    Rare,
    VeryRare
}
