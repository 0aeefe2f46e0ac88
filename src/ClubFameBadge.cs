/*
 * Shows a club tier badge in one of two forms: a plain badge, or an extra badge that also prints
 * the world ranking as text. Each SetClubFameBadge overload activates one of the two badge
 * GameObjects, deactivates the other, and then sets the sprite on the matching Image. The Sprite
 * overload uses the sprite it is given. The string and int overloads fetch the sprite from
 * ClubFameBadgeManager.Instance, so that manager's Awake must already have run.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class ClubFameBadge : MonoBehaviour {
    [SerializeField]
    private Image clubFameImage;

    [SerializeField]
    private Image clubFameExtraImage;

    [SerializeField]
    private GameObject clubFameBadge;

    [SerializeField]
    private GameObject clubFameExtraBadge;

    [SerializeField]
    private TextMeshProUGUI clubFameText;

    /// <summary>
    /// Passed to ClubFameBadgeManager to choose the high-resolution sprite over the low-resolution
    /// one. The Sprite overload ignores it.
    /// </summary>
    public bool IsHighResolutionImage = false;


    private void Start() {
    }

    /// <summary>
    /// Set club fame badge based on the club tier sprite
    /// </summary>
    public void SetClubFameBadge(Sprite clubFameSprite, long worldRanking) {
        // Here any ranking from 1 to 100 selects the extra badge, whatever tier the sprite shows.
        // The string and int overloads also require tier 8.
        if (worldRanking > 0 && worldRanking <= 100) {
            clubFameBadge.SetActive(false);
            clubFameExtraBadge.SetActive(true);

            clubFameExtraImage.sprite = clubFameSprite;
            clubFameText.text = worldRanking.ToString();
        } else {
            clubFameBadge.SetActive(true);
            clubFameExtraBadge.SetActive(false);

            clubFameImage.sprite = clubFameSprite;
        }
    }

    /// <summary>
    /// Set club fame badge based on the club tier with its fame point
    /// </summary>
    public void SetClubFameBadge(long clubFame, long worldRanking) {
        // GetClubTier returns a string tier, so this call goes to the string overload, not the
        // Sprite one.
        SetClubFameBadge(Singleton<DataManager>.Instance.GetClubTier(clubFame), worldRanking);
    }

    public void SetClubFameBadge(string clubTier, long worldRanking) {
        // Example: tier "8" with ranking 42 shows the extra badge with the text "42". Tier "8"
        // with ranking 0 or 150 falls through to the plain badge.
        if (clubTier == "8" && worldRanking > 0 && worldRanking <= 100) {
            clubFameBadge.SetActive(false);
            clubFameExtraBadge.SetActive(true);

            clubFameExtraImage.sprite = ClubFameBadgeManager.Instance.GetClubFameSprite(clubTier, worldRanking, IsHighResolutionImage);

            clubFameText.text = worldRanking.ToString();
        } else {
            clubFameBadge.SetActive(true);
            clubFameExtraBadge.SetActive(false);


            clubFameImage.sprite = ClubFameBadgeManager.Instance.GetClubFameSprite(clubTier, worldRanking, IsHighResolutionImage);
        }
    }

    public void SetClubFameBadge(int clubTier, long worldRanking) {
        if (clubTier == 8 && worldRanking > 0 && worldRanking <= 100) {
            clubFameBadge.SetActive(false);
            clubFameExtraBadge.SetActive(true);

            clubFameExtraImage.sprite = ClubFameBadgeManager.Instance.GetClubFameSprite(clubTier, worldRanking, IsHighResolutionImage);

            clubFameText.text = worldRanking.ToString();
        } else {
            clubFameBadge.SetActive(true);
            clubFameExtraBadge.SetActive(false);


            clubFameImage.sprite = ClubFameBadgeManager.Instance.GetClubFameSprite(clubTier, worldRanking, IsHighResolutionImage);
        }
    }

}
