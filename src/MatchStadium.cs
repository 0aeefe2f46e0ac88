/*
 * Fills a match venue panel: localized titles, an attendance count such as "350/1000", a notice
 * for a parking shortfall or low attendance, and building sprites for five ground facilities.
 * Start sets the localized titles. PopulateData fills the counts, the notice and the sprites. It
 * passes the fan figures to two private checks that read facility levels and parking capacity from
 * the shared ground helpers, not from the clubData argument.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MatchStadium : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI titleText;

    [SerializeField] private TextMeshProUGUI supporterNameText;

    [SerializeField] private TextMeshProUGUI supporterDescText;

    [SerializeField] private TextMeshProUGUI noticeText;

    [SerializeField] private Image parkingLotImage;

    [SerializeField] private Image clubUtilitiesImage;

    [SerializeField] private Image stadiumImage;

    [SerializeField] private Image therapyImage;

    [SerializeField] private Image healthCareImage;

    private void Start() {
        PrepareLocalization();
    }

    private void PrepareLocalization() {
        var localization = LocalizationManager.Instance;
        titleText.text = localization.GetText(LocalizationKeys.Match.venue);
        supporterNameText.text = localization.GetText(LocalizationKeys.Match.attendance);
    }

    /// <summary>
    /// Sets the count text, decides whether to show the notice and picks each facility sprite by
    /// its level in clubData.Ground.
    /// </summary>
    public void PopulateData(ClubData clubData, int fanNumber, int maximumFan) {
        supporterDescText.text = string.Format("{0}/{1}", fanNumber, maximumFan);

        var isParkingLotCapacityEnough = IsParkingLotCapacityEnough(fanNumber, maximumFan);
        var isAttendanceLow = IsAttendanceLow(fanNumber, maximumFan);

        // The notice is shown when either check fails. When both fail, the low-attendance text set
        // next overwrites the parking text.
        noticeText.gameObject.SetActive(!isParkingLotCapacityEnough || isAttendanceLow);

        if (!isParkingLotCapacityEnough) {
            noticeText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.parking_cap);
        }

        if (isAttendanceLow) {
            noticeText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.attendance_low);
        }

        // A facility missing from Ground leaves its level at the default value, and that default
        // is passed to the sprite lookup.
        clubData.Ground.TryGetValue(FacilityType.ParkingLot, out var parkingLotLevel);
        clubData.Ground.TryGetValue(FacilityType.ClubUtilities, out var clubUtilitiesLevel);
        clubData.Ground.TryGetValue(FacilityType.Stadium, out var stadiumLevel);
        clubData.Ground.TryGetValue(FacilityType.Therapy, out var therapyLevel);
        clubData.Ground.TryGetValue(FacilityType.HealthCare, out var healthCareLevel);

        var groundBuildingManager = GroundBuildingManager.Instance;
        parkingLotImage.sprite = groundBuildingManager.GetGroundBuildingSprite(FacilityType.ParkingLot, parkingLotLevel);
        clubUtilitiesImage.sprite = groundBuildingManager.GetGroundBuildingSprite(FacilityType.ClubUtilities, clubUtilitiesLevel);
        stadiumImage.sprite = groundBuildingManager.GetGroundBuildingSprite(FacilityType.Stadium, stadiumLevel);
        therapyImage.sprite = groundBuildingManager.GetGroundBuildingSprite(FacilityType.Therapy, therapyLevel);
        healthCareImage.sprite = groundBuildingManager.GetGroundBuildingSprite(FacilityType.HealthCare, healthCareLevel);
    }

    /// <summary>
    /// Capacity is the Car value of the config entry that matches the current parking lot level. If
    /// several entries match, the last one wins. If none match, capacity stays int.MaxValue and the
    /// result is enough.
    /// </summary>
    private bool IsParkingLotCapacityEnough(int fanNumber, int maximumFan) {
        var stadiumLevel = HomeGroundHelper.GetFacilityLevel(FacilityType.Stadium);
        var parkingLotLevel = HomeGroundHelper.GetFacilityLevel(FacilityType.ParkingLot);

        var parkingLotCapacity = int.MaxValue;
        var parkingLotDatas = DataManager.Instance.GroundConfig.ParkingLotFacility;
        for (var i = 0; i < parkingLotDatas.Count; i++) {
            var parkingLotModel = parkingLotDatas[i];

            if (parkingLotModel.Level != parkingLotLevel) {
                continue;
            }

            parkingLotCapacity = (int) parkingLotModel.Car;
        }

        // Both the maximum and the actual fan count must be above capacity. With capacity 500, 600
        // fans out of 800 gives false, while 400 out of 800 gives true.
        if (maximumFan > parkingLotCapacity && fanNumber > parkingLotCapacity) {
            return false;
        }

        return true;
    }

    private bool IsAttendanceLow(float fanNumber, float maximumFan) {
        // With 150 fans out of 1000 the ratio is 0.15, which is low. A maximum of 0 gives an
        // infinite or NaN float ratio, and neither counts as low.
        float fanPercent = fanNumber / maximumFan;
        if (fanPercent < 0.2f) {
            return true;
        }

        return false;
    }
}
