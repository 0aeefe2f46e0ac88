/*
 * Fills a match attendance panel. Start puts localized titles and the parking notice text into its
 * labels. SetAttendenceFinal shows the fan count against the maximum and decides whether that
 * notice is visible. The decision reads the current stadium and parking lot levels and looks up
 * their seat and car capacities in the ground config.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FanContent : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI attendenceDesc;
    [SerializeField] private Image attendenceImage;
    [SerializeField] private TextMeshProUGUI venueTitle;
    [SerializeField] private TextMeshProUGUI attendenceTitle;
    [SerializeField] private TextMeshProUGUI noticeText;

    private void Start()
    {
        var localization = Singleton<LocalizationManager>.Instance;
        venueTitle.text = localization.GetText(LocalizationKeys.Match.venue);
        attendenceTitle.text = localization.GetText(LocalizationKeys.Match.attendance);
        noticeText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Match.parking_cap);
    }

    /// <summary>
    /// A null sprite leaves the image already assigned in place; the count is shown as plain
    /// "fan/max" text, for example "3000/5000".
    /// </summary>
    public void SetAttendenceFinal(Sprite attendenceImage, int fanNumber, int maximumFan)
    {
        if (attendenceImage != null)
        {
            this.attendenceImage.sprite = attendenceImage;
        }

        attendenceDesc.text = fanNumber + "/" + maximumFan;

        var stadiumLevel = HomeGroundHelper.GetFacilityLevel(FacilityType.Stadium);
        var parkingLotLevel = HomeGroundHelper.GetFacilityLevel(FacilityType.ParkingLot);

        int? stadiumCapacity = null;
        int? parkingLotCapacity = null;

        var stadiumFacility = DataManager.Instance.GroundConfig.StadiumFacility;
        // Linear scan for the entry whose Level matches the current level; if several entries
        // share a level, the last one wins.
        for (int i = 0; i < stadiumFacility.Count; i++)
        {
            var item = stadiumFacility[i];
            if (item.Level != stadiumLevel) continue;
            stadiumCapacity = (int)item.Seat;
        }

        var parkingLotFacility = DataManager.Instance.GroundConfig.ParkingLotFacility;
        for (int i = 0; i < parkingLotFacility.Count; i++)
        {
            var item = parkingLotFacility[i];
            if (item.Level != parkingLotLevel) continue;
            parkingLotCapacity = (int)item.Car;
        }

        // A level with no config entry leaves its capacity null, so the notice is hidden and only
        // a warning is logged.
        if (stadiumCapacity == null || parkingLotCapacity == null)
        {
            Debug.LogWarning("FanContent: unable to find stadiumCapacity or parkingLotCapacity. Cannot show capacity warning limitation.");            
            noticeText.gameObject.SetActive(false);
            return;
        }

        // Example: 5000 seats, 3000 cars and 3000 fans shows the notice; 2999 fans, or 2000 seats
        // against 3000 cars, hides it.
        if (stadiumCapacity.Value > parkingLotCapacity.Value && fanNumber >= parkingLotCapacity.Value)
        {
            noticeText.gameObject.SetActive(true);
        }
        else
        {
            noticeText.gameObject.SetActive(false);
        }
    }
}
