/*
 * Switches Unity scenes by name through a single shared instance. The static LoadScene resolves
 * Instance from the Singleton base and starts a coroutine. The static isLoadSceneInstant flag
 * picks synchronous SceneManager.LoadScene; otherwise an async load in Single mode replaces all
 * loaded scenes. Either path first starts a time capture when TimeCapturingHelper's recording flag
 * is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneManager : Singleton<LoadSceneManager> {

	public const string HOME = "MainScene";

	public const string LOADING = "Loading";
	public const string LOADINGASSETBUNDLE = "LoadingAssets";

	public const string SPLASH = "Splash";


	public const string HOME_CONTENT = "HomeContent";
	public const string SQUAD_CONTENT = "SquadContent";
	public const string ASSOCIATIONS_CONTENT = "AssociationsContent";
	public const string CHAMPION_CONTENT = "ChampionLeagueContent";
	public const string CLUB_CONTENT = "ClubContent";
	public const string SHOP_CONTENT = "ClubShopContent";
	public const string CUP_CONTENT = "CupContent";
	public const string FINANCE_CONTENT = "FinanceContent";
	public const string GROUND_CONTENT = "GroundContent";
	public const string LEAGUE_CONTENT = "LeagueContent";
	public const string MANAGER_CONTENT = "ManagerContent";
	public const string TRANING_CONTENT = "TrainingContent";
	public const string TRANFER_CONTENT = "TransferContent";

	public static void LoadScene(string scene) {
		Instance.Load(scene);
	}

	public void Load(string scene) {
		StartCoroutine (LoadNewScene (scene));
	}

	private IEnumerator LoadNewScene(string scene) {

		// Checked when the coroutine runs, so the flag's value at that moment picks the path.
		if (isLoadSceneInstant) {
			LoadNewSceneInstant (scene);
			yield break;
		}

            if(TimeCapturingHelper.isRecordLoadTimeSegment)
            {
                TimeCapturingHelper.StartCapture(TimeCapturingHelper.changeToSceneKey,"THIS IS LOAD ASYNC, Scene Name: "+ scene);
            }

            // Single mode unloads every open scene once the new one is ready.
            SceneManager.LoadSceneAsync(scene, LoadSceneMode.Single);
	}

	void LoadNewSceneInstant(string scene) {
        if (TimeCapturingHelper.isRecordLoadTimeSegment)
        {
            TimeCapturingHelper.StartCapture(TimeCapturingHelper.changeToSceneKey, "Scene Name: " + scene);
        }

        SceneManager.LoadScene (scene);
	}


    /// <summary>
    /// Static, so one setting covers every load.
    /// </summary>
    public static bool isLoadSceneInstant = false;
}
