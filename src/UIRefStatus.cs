using UnityEngine;

/// <summary>
/// Holds the player status icons; the "2" variants are the full-size ones.
/// </summary>
public class UIRefStatus : MonoBehaviour
{
    public Sprite exhaustIcon;
    public Sprite injuryIcon;
    public Sprite preWarningIcon;
    public Sprite preWarningIcon2;
    public Sprite warningIcon;
    public Sprite warningIcon2;
}
