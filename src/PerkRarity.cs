/// <summary>
/// Perk rarity tiers, with underlying values 0 to 2 in declaration order.
/// </summary>
public enum PerkRarity
{
  Common,
  Rare,
  Unique
}
