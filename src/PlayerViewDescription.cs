/*
 * Drives the descriptive section of a player view: name editing with a token cost, a quality
 * tooltip, and controls to start, pause and resume role and speciality training. There are two
 * sets of controls, an older one and a newer set prefixed nm_, and OnEnable always shows the newer
 * groups. Start wires every button once, and popups are opened and closed only by toggling their
 * GameObjects through SpawnPopup and DespawnPopup. Training actions run as coroutines that call
 * the TrainingManager singleton, keep a loader visible while it is busy, then close popups and ask
 * playerViewPopup to refresh. External callers feed state back in through SetTrainingStatus,
 * SetPlayerRole, SetPlayerSpecialAbility and the progress-bar setters, and the role, spec and
 * str_specialityNameProgress fields those setters write are read later by the button handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Diagnostics;
using System;
using Debug = UnityEngine.Debug;

public class PlayerViewDescription : MonoBehaviour
{
    #region Serialize Fields

    [Header("EditName QualityTooltip and Ect..")]

    [SerializeField]
    private RectTransform teamGroup;
    [SerializeField]
    private TextMeshProUGUI tooltipText;
    [SerializeField]
    private RectTransform tooltipGroup;
    [SerializeField]
    private Button editNameButton;
    [SerializeField]
    private RectTransform editNamePopup;
    [SerializeField]
    private RectTransform confirmIconGroup;
    [SerializeField]
    private TextMeshProUGUI confirmTokenAmountText;
    [SerializeField]
    private Button confirmEditNameButton;
    [SerializeField]
    private Button cancelEditNameButton;

    /// <summary>
    /// These two confirm popups are shared by the old and new pause buttons. Each handler moves the
    /// popup to the anchor of the group that opened it before showing it.
    /// </summary>
    [SerializeField] private RectTransform rolePausePopup;
    [SerializeField] private RectTransform specialityPausePopup;
    [SerializeField] private RectTransform rolePauseGroup;
    [SerializeField] private RectTransform specialityPauseGroup;

    public PlayerViewPopup playerViewPopup;

    //--------------------------------------------Roles---------------------------------------------
    [Header("Old Role And Spec")]

    [SerializeField] private PlayerViewRoleSelect roleSelect;
    [SerializeField] private PlayerViewSpecialitySelect specialitySelect;
    [SerializeField] private Button addRolesButton;
    [SerializeField] private Button addSpecialityButton;
    [SerializeField] private Button pauseRolesButton;
    [SerializeField] private Button pauseSpecialityButton;

    [SerializeField] private RectTransform roleSelectPopup;
    [SerializeField] private RectTransform specialitySelectPopup;
    [SerializeField] private Text rolePausePopupText;
    [SerializeField] private Text specialityPausePopupText;
    [SerializeField] private Button applySelectRoleButton;
    [SerializeField] private Button applySelectSpecialityButton;
    [SerializeField] private RectTransform pauseRolesGroup;
    [SerializeField] private RectTransform pauseSpecialityGroup;
    [SerializeField] private Button confirmPauseRoleButton;
    [SerializeField] private Button cancelPauseRoleButton;
    [SerializeField] private Button confirmPauseSpecilityButton;
    [SerializeField] private Button cancelPauseSpecialityButton;

    [SerializeField] private RectTransform playerSpecialability;
    [SerializeField] private Image playerRole1;
    [SerializeField] private TextMeshProUGUI playerRole1Text;
    [SerializeField] private Image playerRole2;
    [SerializeField] private TextMeshProUGUI playerRole2Text;
    [SerializeField] private List<Sprite> rolesImageList;
    [SerializeField] private List<Color> specialityColorList;
    [SerializeField] private Image rolesProgressBar;
    [SerializeField] private Image specialityProgressBar;
    [SerializeField] private TextMeshProUGUI rolesProgressText;
    [SerializeField] private TextMeshProUGUI specialityProgressText;
    [SerializeField] private TextMeshProUGUI rolesNameProgressText;
    [SerializeField] private TextMeshProUGUI specialityNameProgressText;
    [SerializeField] private RectTransform rolesProgressPauseButton;
    [SerializeField] private RectTransform specialityProgressPauseButton;
    [SerializeField] private RectTransform oldTrainingRoleShowPopupPos;
    [SerializeField] private RectTransform oldTrainingSpecShowPopupPos;
    /// <summary>
    /// Written only by the obsolete string overload of SetPlayerSpecialAbility.
    /// </summary>
    [SerializeField] private string old_spec;
    [SerializeField] private TextMeshProUGUI old_noneSpecialabilityText;

    //--------------------------------------Switch Groups-------------------------------------------
    [Header("Switch Data")]

    [SerializeField] private GameObject old_Role_group;
    [SerializeField] private GameObject old_Spec_group;
    [SerializeField] private GameObject new_Role_group;
    [SerializeField] private GameObject new_Spec_group;

    //------------------------------------New Roles-------------------------------------
    [Header("New Role And Spec")]

    [SerializeField] private ROLES role;
    [SerializeField] private RectTransform nm_roleSelectPopup;
    [SerializeField] private Sprite sprite_bg_roles_bt;
    [SerializeField] private Sprite sprite_bg_roles_bw;
    [SerializeField] private Sprite sprite_bg_roles_ar;
    [SerializeField] private Sprite sprite_bg_roles_dis;
    [SerializeField] private Image playerRoleImage;
    [SerializeField] private TextMeshProUGUI playerRoleText;
    [SerializeField] private NMPlayerViewRoleSelect nm_roleSelect;
    [SerializeField] private Image nm_rolesProgressBar;
    [SerializeField] private TextMeshProUGUI nm_rolesProgressText;
    [SerializeField] private TextMeshProUGUI nm_rolesNameProgressText;
    [SerializeField] private RectTransform nm_rolesProgressPauseButton;
    [SerializeField] private GameObject arrowTrainingRole;
    [SerializeField] private RectTransform nm_pauseRolesGroup;
    [SerializeField] private Button nm_addRolesButton;
    [SerializeField] private Button nm_applySelectRoleButton;
    [SerializeField] private TextMeshProUGUI tooltipRoleText;
    [SerializeField] private GameObject tooltipRolePopup;
    [SerializeField] private Button nm_pauseRolesButton;
    [SerializeField] private RectTransform nm_rolePauseGroup;
    [SerializeField] private RectTransform nm_trainingRoleShowPopupPos;
    [SerializeField] private RectTransform nm_addRoleShowPopupPos;

    //------------------------------------New Specfic-------------------------------------
    [Space(10)]

    [SerializeField] private SPEC spec;
    [SerializeField] private RectTransform nm_specialitySelectPopup;
    [SerializeField] private Sprite icon_catcher;
    [SerializeField] private Sprite icon_fast_bowler;
    [SerializeField] private Sprite icon_power_batsman;
    [SerializeField] private Sprite icon_precision_batsman;
    [SerializeField] private Sprite icon_spin_bowler;
    [SerializeField] private Sprite icon_wicket_keeper;
    [SerializeField] private Sprite icon_catcher_dis;
    [SerializeField] private Sprite icon_fast_bowler_dis;
    [SerializeField] private Sprite icon_power_batsman_dis;
    [SerializeField] private Sprite icon_precision_batsman_dis;
    [SerializeField] private Sprite icon_spin_bowler_dis;
    [SerializeField] private Sprite icon_wicket_keeper_dis;
    [SerializeField] private NMPlayerViewSpecialitySelect nm_specialitySelect;
    [SerializeField] private Image nm_specialityProgressBar;
    [SerializeField] private TextMeshProUGUI nm_specialityProgressText;
    [SerializeField] private RectTransform nm_specialityProgressPauseButton;
    [SerializeField] private RectTransform nm_pauseSpecialityGroup;
    [SerializeField] private Button nm_addSpecialityButton;
    [SerializeField] private Button nm_applySelectSpecialityButton;
    [SerializeField] private Image playerSpecialabilityImage;
    [SerializeField] private Image playerSpecialabilityTrainingImage;
    [SerializeField] private TextMeshProUGUI noneSpecialabilityText;
    [SerializeField] private TextMeshProUGUI tooltipSpecText;
    [SerializeField] private GameObject tooltipSpecPopup;
    [SerializeField] private Button nm_pauseSpecialityButton;
    [SerializeField] private RectTransform nm_specialityPauseGroup;
    [SerializeField] private RectTransform nm_trainingSpecShowPopupPos;
    [SerializeField] private RectTransform nm_addSpecShowPopupPos;
    /// <summary>
    /// Holds a localization key, such as "catcher", chosen by the SPEC overload of
    /// SetSpecialtyProgressBar. The new add button passes it to the popup as is, while the new
    /// pause button localizes it first. It keeps its previous value when the spec has no case
    /// there.
    /// </summary>
    [SerializeField] private string str_specialityNameProgress;

    //--------------------For check value-----------------------------
    [Header("For check value")]

    [SerializeField] private bool isTrainingRole;
    [SerializeField] private int roleTrainingProgress;
    [SerializeField] private string currentRoleTraining;
    [SerializeField] private bool isTrainingSpeciality;
    [SerializeField] private int specialityTrainingProgress;
    [SerializeField] private string currentSpecialityTraining;

    #endregion

    #region Public Properties

    /// <summary>
    /// Not cached: each read asks playerViewPopup again, so ChangePlayerDetails compares gold
    /// against the current cost.
    /// </summary>
    public int EditPlayerCost
    {
        get
        {
            return playerViewPopup.GetPlayerEditCost();
        }
    }

    #endregion

    #region Monobehaviour functions

    void Start()
    {
        // Start runs once per component lifetime, so disabling and re-enabling the object does not
        // stack duplicate listeners.
        addRolesButton.onClick.AddListener(() =>
        {
          
            SpawnPopup(roleSelectPopup);
        });


        addSpecialityButton.onClick.AddListener(() =>
        {
            
            SpawnPopup(specialitySelectPopup);
        });


        // The popup text uses whatever name is currently shown in rolesNameProgressText. The
        // player's IsTrainingRole flag picks pause wording when true and resume wording when
        // false.
        pauseRolesButton.onClick.AddListener(() =>
        {
            SetConfirmRolesPopup(rolesNameProgressText.text,
               playerViewPopup.GetPlayerData().IsTrainingRole);

            rolePausePopup.position = oldTrainingRoleShowPopupPos.position;
            SpawnPopup(rolePausePopup);
        });


        pauseSpecialityButton.onClick.AddListener(() =>
        {
            SetConfirmSpecialtyPopup(specialityNameProgressText.text,
                playerViewPopup.GetPlayerData().IsTrainingSpeciality);

            specialityPausePopup.position = oldTrainingSpecShowPopupPos.position;
            SpawnPopup(specialityPausePopup);
        });

        editNameButton.onClick.AddListener(() =>
        {
            SpawnPopup(editNamePopup);
        });

        // The old and new apply buttons both run the same coroutines, so both layouts go through
        // the same TrainingManager path.
        applySelectRoleButton.onClick.AddListener(() =>
        {
            StartCoroutine(StartRoleTraining());
        });

        applySelectSpecialityButton.onClick.AddListener(() =>
        {
            StartCoroutine(StartSpecialityTraining());
        });

        // ChangePlayerDetails may return early and leave the popup open when gold is short. The
        // editable fields are reloaded from player data in both cases.
        confirmEditNameButton.onClick.AddListener(() =>
        {
            ChangePlayerDetails();
            playerViewPopup.SetPlayerDetailsInEditableFields();
        });

        cancelEditNameButton.onClick.AddListener(() =>
        {
            // Reset data on popup
            playerViewPopup.SetPlayerDetailsInEditableFields();
            DespawnPopup(editNamePopup);
        });

        // Searching from the parent with includeInactive true finds these components even while
        // their popups are hidden. These three assignments replace whatever was set in the
        // inspector. nm_roleSelect is not looked up here, so it keeps its inspector value.
        roleSelect = transform.parent.GetComponentInChildren<PlayerViewRoleSelect>(true);
        specialitySelect = transform.parent.GetComponentInChildren<PlayerViewSpecialitySelect>(true);
        nm_specialitySelect = transform.parent.GetComponentInChildren<NMPlayerViewSpecialitySelect>(true);
        // StartCoroutine runs the coroutine up to its first wait before returning. The SetActive
        // calls below therefore read player data as it stands right after SetRoleTraining is
        // issued, before the coroutine's final UpdatePlayerData.
        confirmPauseRoleButton.onClick.AddListener(() =>
        {
            StartCoroutine(PauseRoleTraining());
            rolePauseGroup.gameObject
                .SetActive(playerViewPopup.GetPlayerData().IsTrainingRole);
            nm_rolePauseGroup.gameObject
                .SetActive(playerViewPopup.GetPlayerData().IsTrainingRole);
        });

        confirmPauseSpecilityButton.onClick.AddListener(() =>
        {
            StartCoroutine(PauseSpecialityTraining());
            specialityPauseGroup.gameObject
                .SetActive(playerViewPopup.GetPlayerData().IsTrainingSpeciality);
            nm_specialityPauseGroup.gameObject
                .SetActive(playerViewPopup.GetPlayerData().IsTrainingSpeciality);
            // This is the inverse of the pause-group flag: the greyed training icon shows only
            // while speciality training is not running.
            playerSpecialabilityTrainingImage.gameObject
                .SetActive(!playerViewPopup.GetPlayerData().IsTrainingSpeciality);
        });

        cancelPauseRoleButton.onClick.AddListener(() =>
        {
            // Cancelling leaves training as it was. The pause groups are re-shown and both add
            // buttons are hidden so the user cannot start a second training from this state.
            DespawnPopup(rolePausePopup);

            //Set Position Button
            pauseRolesGroup.gameObject.SetActive(true);
            addRolesButton.gameObject.SetActive(false);
            addSpecialityButton.gameObject.SetActive(false);
            nm_pauseRolesGroup.gameObject.SetActive(true);
            nm_addRolesButton.gameObject.SetActive(false);
            nm_addSpecialityButton.gameObject.SetActive(false);
        });

        cancelPauseSpecialityButton.onClick.AddListener(() =>
        {
            DespawnPopup(specialityPausePopup);

            //Set Position Button
            pauseSpecialityGroup.gameObject.SetActive(true);
            addRolesButton.gameObject.SetActive(false);
            addSpecialityButton.gameObject.SetActive(false);
            nm_pauseSpecialityGroup.gameObject.SetActive(true);
            nm_addRolesButton.gameObject.SetActive(false);
            nm_addSpecialityButton.gameObject.SetActive(false);
        });

        // New Role & Spec
        nm_addRolesButton.onClick.AddListener(() =>
        {
           
            // This fills the question text of rolePausePopup, while the popup actually shown below
            // is nm_roleSelectPopup.
            SetConfirmRolesPopup(nm_rolesNameProgressText.text,
               playerViewPopup.GetPlayerData().IsTrainingRole);

            nm_roleSelectPopup.position = nm_addRoleShowPopupPos.position;
            SpawnPopup(nm_roleSelectPopup);
        });

        nm_addSpecialityButton.onClick.AddListener(() =>
        {
           
            // The popup is moved before it is shown so it appears at the anchor on its first
            // visible frame.
            nm_specialitySelectPopup.position = nm_addSpecShowPopupPos.position;
            // This passes the raw localization key, whereas the pause handler below passes the
            // localized text.
            SetConfirmSpecialtyPopup(str_specialityNameProgress,
                                     playerViewPopup.GetPlayerData().IsTrainingSpeciality);
            SpawnPopup(nm_specialitySelectPopup);
            // Called after the popup is active, with the role last set by SetPlayerRole(string).
            nm_specialitySelect.SetSpecialityTrainingAble(role);
        });

        nm_applySelectRoleButton.onClick.AddListener(() =>
        {
            StartCoroutine(StartRoleTraining());
        });

        nm_applySelectSpecialityButton.onClick.AddListener(() =>
        {
            StartCoroutine(StartSpecialityTraining());
        });

        nm_pauseRolesButton.onClick.AddListener(() =>
        {

            // The role name in the question is the fixed "AR", matching the fixed role
            // StartRoleTraining requests.
            SetConfirmRolesPopup("AR",
               playerViewPopup.GetPlayerData().IsTrainingRole);

            rolePausePopup.position = nm_trainingRoleShowPopupPos.position;
            SpawnPopup(rolePausePopup);
        });


        nm_pauseSpecialityButton.onClick.AddListener(() =>
        {
            SetConfirmSpecialtyPopup(Singleton<LocalizationManager>.Instance.GetText(str_specialityNameProgress),
                playerViewPopup.GetPlayerData().IsTrainingSpeciality);
            specialityPausePopup.position = nm_trainingSpecShowPopupPos.position;
            SpawnPopup(specialityPausePopup);
        });
    }

    /// <summary>
    /// Runs on every enable. It disables the confirm button, hides the token cost by passing 0,
    /// closes the edit popup and forces the new role and speciality groups to show in place of the
    /// old ones.
    /// </summary>
    void OnEnable()
    {
        confirmEditNameButton.interactable = false;
        SetConfirmEditNameButton(0);
        DespawnPopup(editNamePopup);

        //Group Role And Specfic
        old_Role_group.SetActive(false);
        old_Spec_group.SetActive(false);
        new_Role_group.SetActive(true);
        new_Spec_group.SetActive(true);

    }

    void OnDisable()
    {
        
        // Closing these on disable means the view reopens with no leftover popups.
        DespawnPopup(editNamePopup);

        DespawnPopup(rolePausePopup);
        DespawnPopup(specialityPausePopup);

        //New Role And Spec
       
        DespawnPopup(nm_roleSelectPopup);
        DespawnPopup(nm_specialitySelectPopup);
    }

    #endregion



    #region Local functions

    void ChangePlayerDetails()
    {
        // When the user's gold is below the cost, a token pack popup opens and the edit popup
        // stays open. Equal gold is enough to proceed.
        if (Singleton<UserManager>.Instance.UserData.goldCoin < EditPlayerCost)
        {
            UIManager.inst.SpawnPopup("TokenPackPopup");
            return;
        }

        playerViewPopup.ChangePlayerDetails();
        DespawnPopup(editNamePopup);
    }

    #endregion

    #region Public functions

    public void SetShowTeamGroup(bool isShow)
    {
        teamGroup.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Any amount of 0 or less hides both the icon and the number. The text is still written, so
    /// for 5 it shows "5" with the icon.
    /// </summary>
    public void SetConfirmEditNameButton(int tokenAmount)
    {
        confirmIconGroup.gameObject.SetActive(tokenAmount > 0);
        confirmTokenAmountText.gameObject.SetActive(tokenAmount > 0);
        confirmTokenAmountText.text = tokenAmount.ToString();
    }

    /// <summary>
    /// StartRoleTraining, PauseRoleTraining, StartSpecialityTraining and PauseSpecialityTraining
    /// share one shape: ignore the click if the manager is busy, show the loader, issue one
    /// request, wait until the manager is idle, then hide the loader, close popups and refresh
    /// player data.
    /// </summary>
    IEnumerator StartRoleTraining()
    {
        // While an earlier request is still in flight, the click is dropped with no message.
        if (Singleton<TrainingManager>.Instance.IsBusy)
        {
            yield break;
        }
        
        LoaderPopup.Show();
        // The role is always "AR" whatever was selected, and the third argument is false.
        // PauseRoleTraining passes the player's current flag instead.
        Singleton<TrainingManager>.Instance.SetRoleTraining(playerViewPopup.GetPlayerData(), "AR", false);

        // WaitUntil re-checks IsBusy once per frame, so the loader stays up for at least one
        // frame.
        yield return new WaitUntil(() => !Singleton<TrainingManager>.Instance.IsBusy);

        LoaderPopup.Hide();
        AnalyticManager.Instance.TrainRole("AR");
        // Both select popups are closed because either layout's apply button may have started
        // this.
        DespawnPopup(roleSelectPopup);
        DespawnPopup(nm_roleSelectPopup);
        playerViewPopup.UpdatePlayerData();
    }

    IEnumerator PauseRoleTraining()
    {
        if (Singleton<TrainingManager>.Instance.IsBusy)
        {
            yield break;
        }
        
        LoaderPopup.Show();
        var playerData = playerViewPopup.GetPlayerData();
        // The player's current role and IsTrainingRole flag are passed back in. StartRoleTraining
        // sends false in that position.
        Singleton<TrainingManager>.Instance.SetRoleTraining(playerData,
            playerData.CurrentRoleTraining,
            playerData.IsTrainingRole);
        
        yield return new WaitUntil(() => !Singleton<TrainingManager>.Instance.IsBusy);

        LoaderPopup.Hide();
        DespawnPopup(rolePausePopup);
        playerViewPopup.UpdatePlayerData();
    }

    IEnumerator StartSpecialityTraining()
    {
        if (Singleton<TrainingManager>.Instance.IsBusy)
        {
            yield break;
        }
        
        LoaderPopup.Show();

        // The selection goes from SPEC to a specialty string and then to the Guid that
        // TrainingManager takes. The string form is also what analytics receives below.
        var trainingSpec = nm_specialitySelect.GetSelectedSpeciality();
        var specialtyStr = UIHelper.GetSpeciltyFromSPEC(trainingSpec);
        var specialtyGuid = UIHelper.GetSpeciltyGuidFromString(specialtyStr);
        var playerData = playerViewPopup.GetPlayerData();
        Singleton<TrainingManager>.Instance.SetSpecialityTraining(playerData, specialtyGuid, false);
        
        yield return new WaitUntil(() => !Singleton<TrainingManager>.Instance.IsBusy);

        LoaderPopup.Hide();
        AnalyticManager.Instance.TrainSpeciality(specialtyStr);
        DespawnPopup(nm_specialitySelectPopup);
        playerViewPopup.UpdatePlayerData();
    }

    IEnumerator PauseSpecialityTraining()
    {
        if (Singleton<TrainingManager>.Instance.IsBusy)
        {
            yield break;
        }
        
        LoaderPopup.Show();

        var playerData = playerViewPopup.GetPlayerData();
        // As in the role pause, the player's own current speciality Guid and IsTrainingSpeciality
        // flag are sent back to the manager.
        Singleton<TrainingManager>.Instance.SetSpecialityTraining(playerData,
            playerData.CurrentSpecialityTraining,
            playerData.IsTrainingSpeciality);
        
        yield return new WaitUntil(() => !Singleton<TrainingManager>.Instance.IsBusy);

        LoaderPopup.Hide();
        DespawnPopup(specialityPausePopup);
        playerViewPopup.UpdatePlayerData();
    }

    /// <summary>
    /// The parameters shadow the same-named fields, so every bare use of currentRoleTraining or
    /// currentSpecialityTraining below means the argument, not the field.
    /// </summary>
    public void SetTrainingStatus( bool isTrainingRole, int roleTrainingProgress, string currentRoleTraining,
        bool isTrainingSpeciality, int specialityTrainingProgress, Guid currentSpecialityTraining)
    {
        //data
        this.isTrainingRole = isTrainingRole;
        this.roleTrainingProgress = roleTrainingProgress;
        this.currentRoleTraining = currentRoleTraining;
        this.isTrainingSpeciality = isTrainingSpeciality;
        this.specialityTrainingProgress = specialityTrainingProgress;
        this.currentSpecialityTraining = currentSpecialityTraining.ToString();
        

        // Every visibility rule below needs the viewing user to own the player. For anyone else,
        // the add buttons stay hidden and the paused state is never detected.
        bool allow = playerViewPopup.IsUserOwner();
        var playerData = playerViewPopup.GetPlayerData();

        bool allowEditName = playerViewPopup.IsUserOwner() && playerViewPopup.IsAllowToEditName;
        editNameButton.gameObject.SetActive(allowEditName);

        // "Paused" means a role is recorded but not actively training. For example, an owner
        // viewing a player with IsTrainingRole false and role "AR" recorded gets true here.
        bool isPauseRoleBeingTrained = allow && !playerData.IsTrainingRole && !string.IsNullOrEmpty(currentRoleTraining);
        nm_rolePauseGroup.gameObject.SetActive(isPauseRoleBeingTrained);
        // The role resume button is locked only when role training is paused while speciality
        // training runs, so only one training can be active at a time.
        nm_pauseRolesButton.interactable = !(isPauseRoleBeingTrained && playerData.IsTrainingSpeciality);

        // This group shows whenever any role is recorded, whether it is running or paused, and for
        // owners and non-owners alike.
        nm_pauseRolesGroup.gameObject.SetActive(!string.IsNullOrEmpty(currentRoleTraining));
        // Adding a role needs an owner, no training of either kind, no recorded role, and a
        // current role other than AR.
        nm_addRolesButton.gameObject.SetActive(allow && !playerData.IsTrainingRole && !playerData.IsTrainingSpeciality
           && string.IsNullOrEmpty(currentRoleTraining) && !(role == ROLES.AR));

        // This reads the Guid from player data, while the group visibility on the next line uses
        // the argument.
        bool isPauseSpecialityBeingTrained = allow && !playerData.IsTrainingSpeciality && playerData.CurrentSpecialityTraining != Guid.Empty;
        nm_pauseSpecialityGroup.gameObject.SetActive(currentSpecialityTraining != Guid.Empty);
        nm_pauseSpecialityButton.interactable = !(isPauseSpecialityBeingTrained && playerData.IsTrainingRole);

        // Adding a speciality also requires that the player has no speciality yet (SpecialityID is
        // empty).
        nm_addSpecialityButton.gameObject
            .SetActive(allow && !playerData.IsTrainingRole && !playerData.IsTrainingSpeciality
            && currentSpecialityTraining == Guid.Empty && playerData.SpecialityID == Guid.Empty);

        // activeSelf is the button's own flag, so the arrow follows it even when a parent group is
        // hidden.
        arrowTrainingRole.SetActive(nm_pauseRolesButton.gameObject.activeSelf);

        // The "none" text shows only when no speciality is held (per the spec field) and none is
        // in training.
        if (spec == SPEC.NONE && currentSpecialityTraining == System.Guid.Empty)
        {
            noneSpecialabilityText.gameObject.SetActive(true);
        }else{
            noneSpecialabilityText.gameObject.SetActive(false);
        }
        

        if (isTrainingRole || isPauseRoleBeingTrained)
        {
            // The pause flag is the inverse of active training. While training runs, the pause
            // button on the bar is hidden. While paused, it is shown.
            SetRolesProgressBar(roleTrainingProgress, Singleton<DataManager>.Instance.TrainingSettings.MaximumRole,
                string.Empty, !isTrainingRole);
        }

        if (isTrainingSpeciality || isPauseSpecialityBeingTrained)
        {
            // The speciality is looked up by Guid, and its Name then drives both the position key
            // passed as the bar's name and the SPEC used for the icon.
            SpecialityData speciality = Singleton<DataManager>.Instance.GetSpecialityByID(currentSpecialityTraining);
            DataManager.PositionData positionData = Singleton<DataManager>.Instance.GetPositionDataByName(speciality.Name);

            // This local shadows the spec field, so the field set by SetPlayerSpecialAbility is
            // not changed here.
            SPEC spec = UIHelper.GetSPECFromSpecialtyString(speciality.Name);
            
            SetSpecialtyProgressBar(spec, specialityTrainingProgress,
                Singleton<DataManager>.Instance.TrainingSettings.MaximumSpeciality,
                positionData.PositionKey, !isTrainingSpeciality);
            
        }
        
    }

    public void SetRolesProgressBar(int progress, int fullProgress, string name = "", bool isShowPause = true)
    {
        // Of the parameters, only progress and fullProgress affect the bar's values. name is not
        // read here.
        nm_rolesProgressPauseButton.gameObject.SetActive(isShowPause);

        // The float cast avoids integer division: for progress 3 and full 4, the fill is 0.75
        // rather than 0, and the text reads "3/4".
        nm_rolesProgressBar.fillAmount = progress / (float)fullProgress;
        nm_rolesProgressBar.gameObject.SetActive(true);
        nm_rolesProgressText.text = $"{progress}/{fullProgress}";
    }

    public void SetConfirmRolesPopup(string name, bool isPause)
    {
        // Only the legacy Text label is hidden. The question is written to a TextMeshPro child
        // instead.
        rolePausePopupText.gameObject.SetActive(false);

        // The localized string is used as a format pattern, so its {0} placeholder receives the
        // bold name.
        var questionTextStr = isPause ? Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Player.pause_role) :
                                         Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Player.resume_training);

        // The <b> tags are TextMeshPro rich text, so only the name appears bold inside the
        // question.
        string boldText = string.Format("<b>{0}</b>", name);
        // This looks up the child by hierarchy path. If the popup's children are renamed or moved,
        // Find returns null and the GetComponent call throws.
        rolePausePopup.Find("TextGroup/QuestionText").GetComponent<TextMeshProUGUI>().text = 
            string.Format(questionTextStr,boldText);
    }

    [System.Obsolete("This method for setting old data. Call SetPlayerRole(List<string> current_role) instead.")]
    public void SetPlayerRole1(string role, bool training)
    {
        SetPlayerRole(playerRole1, playerRole1Text, role, training);
    }

    [System.Obsolete("This method for setting old data. Call SetPlayerRole(List<string> current_role) instead.")]
    public void SetPlayerRole2(string role, bool training)
    {
        SetPlayerRole(playerRole2, playerRole2Text, role, training);
    }

    [System.Obsolete("This method for setting old data. Call SetPlayerRole(List<string> current_role) instead.")]
    void SetPlayerRole(Image playerRole, TextMeshProUGUI text, string role, bool training)
    {
        // The sprite comes from UIManager according to the role and whether it is in training. The
        // label is cleared and the image is forced visible.
        playerRole.sprite = UIManager.inst.GetRoleImage(role, training);
        text.text = string.Empty;
        playerRole.gameObject.SetActive(true);
    }

    /*
      For new UIDesign --------------------------------
    */
    public void SetPlayerRole(string role)
    {
       
        // Only "BT", "BL" and "AR" are accepted. BL uses the bw background sprite.
        if(role == "BT"){
            playerRoleImage.sprite = sprite_bg_roles_bt;
            playerRoleText.text = "BT";
            this.role = ROLES.BT;
            tooltipRoleText.text = "Batsman";
        }else if(role == "BL"){
            playerRoleImage.sprite = sprite_bg_roles_bw;
            playerRoleText.text = "BL";
            this.role = ROLES.BL;
            tooltipRoleText.text = "Bowler";
        }else if(role == "AR"){
            playerRoleImage.sprite = sprite_bg_roles_ar;
            playerRoleText.text = "AR";
            this.role = ROLES.AR;
            tooltipRoleText.text = "All-Rounder";
        }else{
            // For any other string, the sprite, label, tooltip and role field all keep their
            // previous values.
            Debug.LogError($"PlayerViewDescription: unsupported role: {role}");
        }

    }

    public void SetConfirmSpecialtyPopup(string name, bool isPause)
    {
        // This hides the speciality pause popup itself. The handlers that want it visible call
        // SpawnPopup right after.
        specialityPausePopup.gameObject.SetActive(false);

        var questionTextStr = isPause ? Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Player.pause_specialty) :
                                         Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Player.resume_training);

        string boldText = string.Format("<b>{0}</b>", name);
        // Unlike the role popup, here the QuestionText child sits directly under the popup root.
        // Find returns null if that name changes.
        specialityPausePopup.Find("QuestionText").GetComponent<TextMeshProUGUI>().text =
            string.Format(questionTextStr, boldText);
    }

    [System.Obsolete("This method for setting old data. Call SetPlayerSpecialAbility(SPEC abilityName) instead.")]
    public void SetPlayerSpecialAbility(string abilityName, bool isInfield, bool wasTrained)
    {
        // A null or empty name hides the badge and returns before any color index is used.
        if (string.IsNullOrEmpty(abilityName))
        {
            playerSpecialability.gameObject.SetActive(false);
            return;
        }

        playerSpecialability.gameObject.SetActive(true);
        // specialityColorList needs at least three entries: index 0 for infield, 1 otherwise, and
        // 2 when wasTrained, which overrides the first choice.
        playerSpecialability.GetComponent<Image>().color = isInfield ? specialityColorList[0] : specialityColorList[1];
        if (wasTrained)
        {
            playerSpecialability.GetComponent<Image>().color = specialityColorList[2];
        }
        playerSpecialability.GetComponentInChildren<TextMeshProUGUI>().text = abilityName;

        old_spec = abilityName; 
    }

    [System.Obsolete("This method for setting old data. Call SetSpecialtyProgressBar(SPEC spec, int progress...) instead.")] 
    public void SetSpecialtyProgressBar(int progress, int fullProgress, string name = "", bool isShowPause = true)
    {
        // The name label and the pause button are mutually exclusive: the name shows only when the
        // pause button is hidden.
        specialityNameProgressText.gameObject.SetActive(!isShowPause);
        specialityProgressPauseButton.gameObject.SetActive(isShowPause);
        specialityNameProgressText.text = name;

        specialityProgressBar.fillAmount = progress / (float)fullProgress;
        specialityProgressBar.gameObject.SetActive(true);
        specialityProgressText.text = $"{progress}/{fullProgress}";
    }

    /*
      For new UIDesign --------------------------------
    */
    public void SetPlayerSpecialAbility(SPEC abilityName)
    {
        // Each case sets the normal icon, the greyed training icon and the localized tooltip
        // together. SPEC.NONE has no case here, so those keep their previous values.
        switch(abilityName){
            case SPEC.CATCHER:
                playerSpecialabilityImage.sprite = icon_catcher;
                playerSpecialabilityTrainingImage.sprite = icon_catcher_dis;
                tooltipSpecText.text = Singleton<LocalizationManager>.Instance.GetText("catcher");
                break;
            case SPEC.FAST_BOWLER:
                playerSpecialabilityImage.sprite = icon_fast_bowler;
                playerSpecialabilityTrainingImage.sprite = icon_fast_bowler_dis;
                tooltipSpecText.text = Singleton<LocalizationManager>.Instance.GetText("fast_bowler");
                break;
            case SPEC.POWER_BATSMAN:
                playerSpecialabilityImage.sprite = icon_power_batsman;
                playerSpecialabilityTrainingImage.sprite = icon_power_batsman_dis;
                tooltipSpecText.text = Singleton<LocalizationManager>.Instance.GetText("power_batsman");
                break;
            case SPEC.PRECISION_BATSMAN:
                playerSpecialabilityImage.sprite = icon_precision_batsman;
                playerSpecialabilityTrainingImage.sprite = icon_precision_batsman_dis;
                tooltipSpecText.text = Singleton<LocalizationManager>.Instance.GetText("precision_batsman");
                break;
            case SPEC.SPIN_BOWLER:
                playerSpecialabilityImage.sprite = icon_spin_bowler;
                playerSpecialabilityTrainingImage.sprite = icon_spin_bowler_dis;
                tooltipSpecText.text = Singleton<LocalizationManager>.Instance.GetText("spin_bowler");
                break;
            case SPEC.WICKETKEEPER:
                playerSpecialabilityImage.sprite = icon_wicket_keeper;
                playerSpecialabilityTrainingImage.sprite = icon_wicket_keeper_dis;
                tooltipSpecText.text = Singleton<LocalizationManager>.Instance.GetText("wicket_keeper_s");
                break;
        }

        // For NONE, the icon is hidden and the localized "none" label is shown. Every other value
        // shows the icon, including one without a case above.
        if (abilityName == SPEC.NONE)
        {
            playerSpecialabilityImage.gameObject.SetActive(false);
            noneSpecialabilityText.gameObject.SetActive(true);
            noneSpecialabilityText.text = Singleton<LocalizationManager>.Instance.GetText("none");
        }
        else
        {
            playerSpecialabilityImage.gameObject.SetActive(true);
            noneSpecialabilityText.gameObject.SetActive(false);
        }

        // Stored last so that SetTrainingStatus and the add-speciality handler see this value
        // afterwards.
        spec = abilityName;
    }

    /*
      For new UIDesign --------------------------------
    */
    public void SetSpecialtyProgressBar(SPEC spec, int progress, int fullProgress, string name = "", bool isShowPause = true)
    {
        nm_specialityProgressPauseButton.gameObject.SetActive(isShowPause);
        // The greyed training icon is visible only when the pause button is not.
        playerSpecialabilityTrainingImage.gameObject.SetActive(!isShowPause);

        nm_specialityProgressBar.fillAmount = progress / (float)fullProgress;
        nm_specialityProgressBar.gameObject.SetActive(true);
        nm_specialityProgressText.text = $"{progress}/{fullProgress}";

        // Besides the icon, this sets the key the pause and add handlers later use for the popup
        // text. A spec without a case, such as NONE, changes neither.
        switch(spec){
            case SPEC.CATCHER:
                playerSpecialabilityTrainingImage.sprite = icon_catcher_dis;
                str_specialityNameProgress = "catcher";
                break;
            case SPEC.FAST_BOWLER:
                playerSpecialabilityTrainingImage.sprite = icon_fast_bowler_dis;
                str_specialityNameProgress = "fast_bowler";
                break;
            case SPEC.POWER_BATSMAN:
                playerSpecialabilityTrainingImage.sprite = icon_power_batsman_dis;
                str_specialityNameProgress = "power_batsman";
                break;
            case SPEC.PRECISION_BATSMAN:
                playerSpecialabilityTrainingImage.sprite = icon_precision_batsman_dis;
                str_specialityNameProgress = "precision_batsman";
                break;
            case SPEC.SPIN_BOWLER:
                playerSpecialabilityTrainingImage.sprite = icon_spin_bowler_dis;
                str_specialityNameProgress = "spin_bowler";
                break;
            case SPEC.WICKETKEEPER:
                playerSpecialabilityTrainingImage.sprite = icon_wicket_keeper_dis;
                str_specialityNameProgress = "wicket_keeper_s";
                break;

        }
    }

    public void SetTooltipText(string firstName, int playerQualityPercent, int remainQualityPercent, int playerQuality)
    {
        // The localized pattern receives four arguments in this order: first name, quality
        // percent, remaining percent and quality value.
        var textString = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Player.quality_description);
        tooltipText.text = string.Format(textString, firstName, playerQualityPercent, remainQualityPercent, playerQuality);
    }

    /// <summary>
    /// Each toggle flips the object's own active flag, so one call opens the tooltip and the next
    /// closes it.
    /// </summary>
    public void ToggleTooltipGroup()
    {
        tooltipGroup.gameObject.SetActive(!tooltipGroup.gameObject.activeSelf);
    }

    public void ToggleTooltipRolePopup(){
        tooltipRolePopup.SetActive(!tooltipRolePopup.activeSelf);
    }

    public void ToggleTooltipSpecPopup(){
        tooltipSpecPopup.SetActive(!tooltipSpecPopup.activeSelf);
    }

    /// <summary>
    /// Opening and closing are plain SetActive calls on the popup's GameObject. No animation or
    /// state tracking is involved, so repeated calls are harmless.
    /// </summary>
    public void SpawnPopup(RectTransform popup)
    {
        popup.gameObject.SetActive(true);
    }

    public void DespawnPopup(RectTransform popup)
    {
        popup.gameObject.SetActive(false);
    }


    #endregion

}
