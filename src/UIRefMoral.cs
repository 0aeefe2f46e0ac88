using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Morale icons and words by band, the bands the squad nodes use: above 80 excellent, above 60 good,
/// above 40 normal, above 20 poor, else very poor.
/// </summary>
public class UIRefMoral : MonoBehaviour
{
    public Sprite iconMorale_superpoor;
    public Sprite iconMorale_poor;
    public Sprite iconMorale_normal;
    public Sprite iconMorale_good;
    public Sprite iconMorale_excellent;

    private static int GetBand(int morale)
    {
        if (morale > 80) return 4;
        if (morale > 60) return 3;
        if (morale > 40) return 2;
        if (morale > 20) return 1;
        return 0;
    }

    public Sprite GetSprite(int morale)
    {
        Sprite[] sprites = { iconMorale_superpoor, iconMorale_poor, iconMorale_normal, iconMorale_good, iconMorale_excellent };
        return sprites[GetBand(morale)];
    }

    /// <summary>
    /// The band's word in the current language.
    /// </summary>
    public string GetText(int morale)
    {
        string[] keys =
        {
            LocalizationKeys.Match.veryPoor, LocalizationKeys.Match.poor, LocalizationKeys.Match.normal,
            LocalizationKeys.Match.good, LocalizationKeys.Match.excellent
        };
        return Singleton<LocalizationManager>.Instance.GetText(keys[GetBand(morale)]);
    }

    public void SetMoraleSprite(int morale, Image image)
    {
        image.sprite = GetSprite(morale);
    }
}
