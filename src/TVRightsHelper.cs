using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// Wraps the TV-rights network calls and the local checks that decide whether the player must still
/// choose an option. Register and Cancel send their request, and in the response callback they
/// store the returned TV rights on the club data, update the in-app item amounts and pass the
/// response's success field to the caller. IsOptionAvailable limits the Gamble option by season
/// day, and NeedToSelectTVRight builds on it.
/// </summary>
public static class TVRightsHelper
{
    public static void Register( TVRightOption option , UnityAction<bool> callback )
    {
        NetworkController.Instance.RegisterTVRight( option , ( success , data ) => {
            Debug.Log( data );
            // The result is read from the response data's success key, not from the callback's own
            // success parameter.
            bool _res = NetworkResponseHelper.GetData<bool>( NetworkKeys.success , data );
            Singleton<UserManager>.Instance.ClubData.TVRights = NetworkResponseHelper.GetData<TVRightModel>( NetworkKeys.tvRights , data );
            // Register also restarts the top menu's item-amount update; Cancel does not.
            TopMenu.Instance.StartUpdatingItemsAmount();
            Singleton<UserManager>.Instance.UpdateInAppItemsAmount( data );
            callback.Invoke( _res );
        });
    }

    public static void Cancel( UnityAction<bool> callback )
    {
        NetworkController.Instance.CancelTVRight( ( success , data ) => {
            Debug.Log( data );
            bool _res = NetworkResponseHelper.GetData<bool>( NetworkKeys.success , data );
            Singleton<UserManager>.Instance.ClubData.TVRights = NetworkResponseHelper.GetData<TVRightModel>( NetworkKeys.tvRights , data );
            // Cancel passes true as the second argument here, while Register uses the one-argument
            // form.
            Singleton<UserManager>.Instance.UpdateInAppItemsAmount( data , true );
            callback.Invoke( _res );
        });
    }

    public static bool IsOptionAvailable( TVRightOption option )
    {
        // Every option except Gamble is available; Gamble is available only on season days 1 to 25
        // inclusive, so on day 26 it is not.
        return
            ( option != TVRightOption.Gamble ) ||
            ( ( Singleton<MatchDataManager>.Instance.CurrentSeasonDay >= 1 ) && ( Singleton<MatchDataManager>.Instance.CurrentSeasonDay <= 25 ) );
    }

    public static bool NeedToSelectTVRight()
    {
        bool _anyOptionsAvailable = false;
        foreach( TVRightOption option in Enum.GetValues( typeof( TVRightOption ) ) )
        {
            if( IsOptionAvailable( option ) )
            {
                _anyOptionsAvailable = true;
                break;
            }
        }

        // Returns true only when at least one option is available and the club's current option is
        // still None.
        return _anyOptionsAvailable && Singleton<UserManager>.Instance.ClubData.CurrentTVRightOption == TVRightOption.None;
    }
}
