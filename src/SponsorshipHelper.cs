/*
 * Registers a sponsorship choice with the server and, on success, copies the signed option and end
 * date into the club data. It then refreshes the top menu, in-app item amounts and achievements
 * before calling the caller's callback. On failure it hides the loader and the callback is never
 * called.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class SponsorshipHelper
{
    public static void Register(SponsorshipOption option, UnityAction callback)
    {
        NetworkController.Instance.RegisterSponsorship(option, (bool success, JObject data) =>
        {
            UnityEngine.Debug.Log(data);

            if (!success)
            {
                LoaderPopup.Hide();
                return;
            }


            ClubData clubData = Singleton<UserManager>.Instance.ClubData;

            // The server sends the option as an int, which is cast back to the enum.
            clubData.SponsorshipSigned = (SponsorshipOption)NetworkResponseHelper.GetData<int>(NetworkKeys.signedOption, data);
            clubData.SponsorshipEndDate = NetworkResponseHelper.GetData<DateTime>(NetworkKeys.endDate, data);

            TopMenu.Instance.StartUpdatingItemsAmount();

            Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, false);

            AchievementManager.Instance.UpdateAchievements(data);

            callback();
        });
    }

    public static bool NeedToSelectSponsorship()
    {
        ClubData clubData = Singleton<UserManager>.Instance.ClubData;

        // True only when no sponsor is signed and the club has a League entry with a non-empty
        // Guid.
        return clubData.SponsorshipSigned == SponsorshipOption.None && (clubData.Competitives.ContainsKey(CompetitiveType.League) && clubData.Competitives[CompetitiveType.League] != Guid.Empty);
    }
}
