using System;

/// <summary>
///IronsourceBanner size: this will set the desired Banner size.
///</summary>
public enum IronSourceBannerSize
{
    /// <summary>
    /// Numbering starts at 1, so 0 is no member. TABLET_BANNER keeps its value 4 but is marked
    /// obsolete.
    /// </summary>
    BANNER = 1, LARGE_BANNER = 2, RECTANGLE_BANNER = 3, [Obsolete] TABLET_BANNER = 4, SMART_BANNER = 5
};

/// <summary>
///IronsourceBanner position: this will set the desired Banner position.
///</summary>
public enum IronSourceBannerPosition
{
    /// <summary>
    /// These start at 1, so the default 0 is no position.
    /// </summary>
    TOP = 1, BOTTOM = 2
};
