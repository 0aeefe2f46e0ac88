using UnityEngine;

/// <summary>
/// Holds the speciality icons (a greyed "_disable" one for a speciality still in training) and the
/// speciality colours.
/// </summary>
public class UIRefSPEC : MonoBehaviour
{
    public Sprite iconCatcher;
    public Sprite iconCatcher_disable;
    public Sprite iconFastBowler;
    public Sprite iconFastBowler_disable;
    public Sprite iconPowerBatsman;
    public Sprite iconPowerBatsman_disable;
    public Sprite iconPrecisionBatsman;
    public Sprite iconPrecisionBatsman_disable;
    public Sprite iconSpinBowler;
    public Sprite iconSpinBowler_disable;
    public Sprite iconWicketKeeper;
    public Sprite iconWicketKeeper_disable;

    /// <summary>
    /// UINodePerformance reads indices 0 to 3.
    /// </summary>
    public Color[] specialityColor = { Color.white, Color.white, Color.white, Color.white };

    /// <summary>
    /// Null for SPEC.NONE.
    /// </summary>
    public Sprite GetIcon(SPEC spec, bool isDisable)
    {
        switch (spec)
        {
            case SPEC.CATCHER: return isDisable ? iconCatcher_disable : iconCatcher;
            case SPEC.FAST_BOWLER: return isDisable ? iconFastBowler_disable : iconFastBowler;
            case SPEC.POWER_BATSMAN: return isDisable ? iconPowerBatsman_disable : iconPowerBatsman;
            case SPEC.PRECISION_BATSMAN: return isDisable ? iconPrecisionBatsman_disable : iconPrecisionBatsman;
            case SPEC.SPIN_BOWLER: return isDisable ? iconSpinBowler_disable : iconSpinBowler;
            case SPEC.WICKETKEEPER: return isDisable ? iconWicketKeeper_disable : iconWicketKeeper;
        }
        return null;
    }
}
