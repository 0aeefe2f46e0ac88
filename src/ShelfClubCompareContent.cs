/*
 * Fills a shelf view for one club: its name, emblem and jersey, up to three achievement stickers
 * and its fame badge. SetShelfData is the only entry point and overwrites every widget on each
 * call.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShelfClubCompareContent : MonoBehaviour
{
    [SerializeField]
    private SetEmblemTemplate emblem = null;
    [SerializeField]
    private SetJerseyTemplate jersey = null;

    [SerializeField]
    private Image stickerTop = null;

    [SerializeField]
    private Image stickerRight = null;

    [SerializeField]
    private Image stickerLeft = null;

    [SerializeField]
    private TextMeshProUGUI clubName = null;

    [SerializeField]
    private ClubFameBadge clubFameBadge = null;

    public void SetShelfData(ClubCompareData awayClub)
    {
        clubName.text = awayClub.ClubName;

        //emblem
        emblem.SetEmblemPattern(awayClub.ActiveEmblem);

        //jersey
        jersey.SetShirtPattern(awayClub.ActiveJersey);

        //sticker
        stickerTop.gameObject.SetActive(false);
        stickerRight.gameObject.SetActive(false);
        stickerLeft.gameObject.SetActive(false);

        // Every slot was hidden just above, so only slots whose key appears in
        // ActiveAchievementSticker are shown. Keys other than 1 to 3 are skipped, and each value
        // is passed to StickerManager to get the sprite.
        foreach (var achievementSticker in awayClub.ActiveAchievementSticker)
        {
            switch (achievementSticker.Key)
            {
                case 1: //1: top
                    stickerTop.gameObject.SetActive(true);
                    stickerTop.sprite = StickerManager.Instance.GetShelfStickerSprite(achievementSticker.Value);
                    break;
                case 2: //2: right
                    stickerRight.gameObject.SetActive(true);
                    stickerRight.sprite = StickerManager.Instance.GetShelfStickerSprite(achievementSticker.Value);
                    break;
                case 3: //3: left
                    stickerLeft.gameObject.SetActive(true);
                    stickerLeft.sprite = StickerManager.Instance.GetShelfStickerSprite(achievementSticker.Value);
                    break;
            }
        }

        //club fame
        clubFameBadge.SetClubFameBadge(awayClub.ClubFame, awayClub.WorldRanking);
    }
}
