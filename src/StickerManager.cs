/*
 * Maps achievement ids to two sticker sprites, one for the achievement and one for the shelf,
 * using a list set in the inspector. The list is reached through a static Instance that is set in
 * Awake and cleared in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StickerManager : MonoBehaviour
{
    [Serializable]
    public class AchievemntList
    {
        public int achievementId;
        public Sprite achievementStickerSprite;
        public Sprite shelfStickerSprite;
    }

    [SerializeField]
    public List<AchievemntList> achievement;

    public static StickerManager Instance;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public Sprite GetAchievementStickerSprite(int id)
    {
        // If an id appears more than once, the first entry wins. A missing id logs an error and
        // returns null.
        AchievemntList item = achievement.FirstOrDefault(ach => ach.achievementId == id);

        if (item == null)
        {
            Debug.LogError("achievement.FirstOrDefault(ach => ach.achievementId == " + id + ")==null");
            return null;
        }

        return item.achievementStickerSprite;
    }

    public Sprite GetShelfStickerSprite(int id)
    {
        // There is no null check here, so the id must be in the list.
        AchievemntList item = achievement.FirstOrDefault(ach => ach.achievementId == id);

        return item.shelfStickerSprite;
    }
}
