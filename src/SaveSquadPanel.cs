using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using TMPro;
using HutongGames.PlayMaker;

public class SaveSquadPanel : MonoBehaviour
{
    public Button CancelBtn;
    public Button SaveBtn;

    /// <summary>
    /// The last panel to run Awake becomes the static instance used by ShowPanel and HidePanel.
    /// </summary>
    public static SaveSquadPanel _instance;

    private void Awake()
    {
        _instance = this;
        // Hidden in Awake, so Start and its button listeners run only on the first ShowPanel.
        this.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        LocalizationManager lm = Singleton<LocalizationManager>.Instance;
        TextMeshProUGUI text1 = CancelBtn.GetComponentInChildren<TextMeshProUGUI>();
        text1.text = lm.GetText(LocalizationKeys.Sqaud.cancel);
        CancelBtn.onClick.AddListener(Cancel);

        TextMeshProUGUI text2 = SaveBtn.GetComponentInChildren<TextMeshProUGUI>();
        text2.text = lm.GetText(LocalizationKeys.Sqaud.save);
        SaveBtn.onClick.AddListener(SaveSquad);
    }

    public static void ShowPanel()
    {
        Debug.Log("Show save panel");
        _instance.gameObject.SetActive(true);
    }

    public static void HidePanel()
    {
        Debug.Log("Hide save panel");
        _instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// The fixture is fetched first so the save is refused while the user is locked in a running
    /// match.
    /// </summary>
    public void SaveSquad()
    {
        LoaderPopup.Show();
        Singleton<MatchDataManager>.Instance.GetFixture(false, delegate (bool isShowTutorial, FixtureData fixtureData)
        {
            bool isUserDuringMatchLocked = Singleton<MatchDataManager>.Instance.IsUserDuringMatchLocked(fixtureData);
            if (isUserDuringMatchLocked)
            {
                LoaderPopup.Hide();
                // The loader is hidden before the popup, and the pending lineup changes are kept.
                ShowCannotSavePopup();
                return;
            }

            // The Squad layout edits the live squad's line-up and keeps its sub-squad in its own lists.
            UpdateSquadDataRequestObjectNew.Params param = new UpdateSquadDataRequestObjectNew.Params() { Formation = (Squad.Instance != null ? SquadManager.SquadData : SquadManager.ManipulateSquadData).LineUp, SubSquad = Squad.Instance != null ? Squad.GetCurrentSubSquadSetting() : SquadManager.GetCurrentSubSquadSetting(), Tactics = SquadManager.ManipulateSquadData.NewTactics };
            NetworkController.Instance.UpdateSquadDataNew(param, new BaseRequestObject.ResultCallback(UpdateSquadResult));
        });
    }
    void ShowCannotSavePopup()
    {
        TopMenu.Instance.Menu.SetBackDropPopupText("save_squad_unavaliable");
        TopMenu.Instance.Menu.PlayShowBackDropPopup();
    }
    public void Cancel()
    {
        SquadManager.ReverseChange();
        HidePanel();
    }

    /// <summary>
    /// A false IsSuccess rolls back local changes, but the same saved-changes popup is shown either
    /// way.
    /// </summary>
    private void UpdateSquadResult(bool success, JObject data)
    {
        // When success is true, data must hold IsSuccess or the cast throws.
        if (success && (bool)data["IsSuccess"])
        {
            SquadManager.ApplyChange();
        }
        else
        {
            SquadManager.ReverseChange();
        }
        LoaderPopup.Hide();
        TopMenu.Instance.Menu.SetBackDropPopupText(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Sqaud.saved_changes));
        TopMenu.Instance.Menu.PlayShowBackDropPopup();
        HidePanel();
        // Runs even on failure, with whatever data came back.
        AchievementManager.Instance.UpdateAchievements(data);
    }
}
