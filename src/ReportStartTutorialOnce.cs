using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Reports the tutorial start to analytics only once per player ID on this device, by keeping the
/// last reported ID in PlayerPrefs. A matching stored ID finishes the state without reporting.
/// </summary>
public class ReportStartTutorialOnce : FsmStateAction
{
	public ReportStartTutorialOnce()
	{
	}

	public override void OnEnter()
	{
		// check and report tracking variable
		string _playerIDStr = Singleton<UserManager>.Instance.UserData.ID.ToString();
		string _playerIDTutorialKey = "PlayerIDTutorialStartKey";
		if( PlayerPrefs.HasKey( _playerIDTutorialKey ) )
		{
			string _check = PlayerPrefs.GetString( _playerIDTutorialKey );
			// A different player ID on the same device is reported again and replaces the stored
			// ID.
			if( string.IsNullOrEmpty( _check ) == false && _check == _playerIDStr )
			{
				Finish();
				return;
			}
		}

		// store PlayerID to playerpref
		PlayerPrefs.SetString( _playerIDTutorialKey, _playerIDStr );
		AnalyticManager.Instance.TutorialStart();
		Finish();
	}
}
