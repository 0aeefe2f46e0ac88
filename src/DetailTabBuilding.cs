/*
 * Fills a detail tab with a level, a days/hours/minutes timer and the construct tab's visibility;
 * the string overload takes level text such as "MAX" instead of a number.
 */
using TMPro;
using UnityEngine;

public class DetailTabBuilding : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private TextMeshProUGUI dayText;
    [SerializeField] private TextMeshProUGUI hourText;
    [SerializeField] private TextMeshProUGUI minText;
    [SerializeField] private RectTransform constructTab;

    /// <summary>
    /// Overwrites every field, so callers pass zeros and false to show no running upgrade.
    /// </summary>
    public void Set(int lv, int day, int hour, int min, bool showConstructTab)
    {
        levelText.text = lv.ToString();
        dayText.text = day.ToString();
        hourText.text = hour.ToString();
        minText.text = min.ToString();
        constructTab.gameObject.SetActive(showConstructTab);
    }

    public void Set(string lv, int day, int hour, int min, bool showConstructTab)
    {
        levelText.text = lv;
        dayText.text = day.ToString();
        hourText.text = hour.ToString();
        minText.text = min.ToString();
        constructTab.gameObject.SetActive(showConstructTab);
    }
}
