/*
 * Fills one entry of the supporter report. The entry shows either a supporter with picture, name,
 * role and percentage, or the stadium attendance as a count against capacity. SetNosupporter swaps
 * in the empty group instead.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SupporterReportNode : MonoBehaviour
{
    public enum TYPE
    {
        ATTENDENCE,
        SUPPORTER,
        NO_SUPPORTER,
    }

    [SerializeField]
    private Image supporterProfilePic;
    [SerializeField]
    private TextMeshProUGUI supporterName;
    [SerializeField]
    private TextMeshProUGUI supporterDesc;
    [SerializeField]
    private TextMeshProUGUI supporterPercent;
    [SerializeField]
    private RectTransform supporterGroup;
    [SerializeField]
    private RectTransform noSupporterGroup;

    /// <summary>
    /// The sprite used by the parameterless SetAttendenceData. The four-argument overload uses its
    /// argument instead.
    /// </summary>
    [SerializeField]
    private Sprite attendenceImage;

    public void SetSupporterData()
    {

    }

    public void SetAttendenceData()
    {
        supporterProfilePic.sprite = attendenceImage;
    }

    public void SetNosupporter(bool isNosupport)
    {
        supporterGroup.gameObject.SetActive(!isNosupport);
        noSupporterGroup.gameObject.SetActive(isNosupport);
    }

    public void SetSupporterData(Sprite profilePic, string name, bool isManager, float percent)
    {
        // A null picture keeps whatever sprite is already shown.
        if (profilePic != null)
        {
            supporterProfilePic.sprite = profilePic;
        }
        
        supporterName.text = name;

        // The description is Manager for the manager and Fans for everyone else.
        if (isManager)
        {
            supporterDesc.text = "Manager";
        }
        else
        {
            supporterDesc.text = "Fans";
        }

        // The cast truncates rather than rounds, so 49.9 shows as 49%.
        supporterPercent.text = (int)percent + "%";
    }

    public void SetAttendenceData(Sprite attendenceImage, float fanNumber, float maximumFan, int attendentPercent)
    {
        // As in SetSupporterData, a null sprite leaves the current picture in place.
        if (attendenceImage != null)
        {
            supporterProfilePic.sprite = attendenceImage;
        }

        // Shows the current count over the maximum, both passed through FormatNumberToKilo. This
        // overload leaves the name text unchanged.
        supporterDesc.text = fanNumber.FormatNumberToKilo() + "/" + maximumFan.FormatNumberToKilo();
        supporterPercent.text = attendentPercent + "%";
    }
}
