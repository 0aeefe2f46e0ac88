/*
 * A serializable record of a user's highest club tier, world ranking and next calibration date;
 * the constructor stamps the current user's ID.
 */
using System;

[Serializable]
public class RecordedClubTier {

    public Guid userID;
    public string highestClubTier;
    public long worldRanking;
    public DateTime nextDateToCalibrateRank;

    public RecordedClubTier() {
        userID = Singleton<UserManager>.Instance.UserData.ID;
    }

    public bool HasData {
        get {
            if (string.IsNullOrEmpty(highestClubTier)) {
                return false;
            }

            return true;
        }
    }

}
