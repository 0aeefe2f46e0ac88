/// <summary>
/// Tiers numbered 1 to 3 explicitly, with None taking the implicit value 0.
/// </summary>
public enum BundleTierType
{
    None,
    Development = 1,
    Staging = 2,
    Production = 3
}
