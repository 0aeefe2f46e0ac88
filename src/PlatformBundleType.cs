/// <summary>
/// Platforms numbered 1 to 3 explicitly, with None left at 0.
/// </summary>
public enum PlatformBundleType
{
    None,
    Android = 1,
    iOS = 2,
    Windows = 3
}
