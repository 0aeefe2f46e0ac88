using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns the popups. A popup is keyed by its name (PopupList), made once from its prefab under canvas
/// and reused after; the open stack holds the shown popups, the last one on top. Also flies reward
/// icons to the top menu counters and hands out the role sprites.
/// </summary>
public class UIManager : MonoBehaviour
{
    public enum IconType
    {
        Token,
        Money,
        Health,
        Morale,
        Rest
    }

    public static UIManager inst;

    /// <summary>
    /// Popups and page tutorials are placed under this object.
    /// </summary>
    public GameObject canvas;
    public GameObject JerseyCanvas;

    [SerializeField] private UIRefRole uiRefRole;
    [SerializeField] private FloatFlying floatFlying;
    [SerializeField] private Sprite tokenIcon;
    [SerializeField] private Sprite moneyIcon;
    [SerializeField] private Sprite healthIcon;
    [SerializeField] private Sprite moraleIcon;
    [SerializeField] private Sprite restIcon;
    /// <summary>
    /// The most icons one reward sends flying; GetProperFlyingObjectAmount caps at it.
    /// </summary>
    [SerializeField] private int maxFlyingObjectAmount = 10;

    private readonly Dictionary<string, BasePopup> popups = new Dictionary<string, BasePopup>();
    private readonly List<RectTransform> openStack = new List<RectTransform>();
    /// <summary>
    /// Popups taken off the open stack whose hide animation still runs; they count as open until it ends.
    /// </summary>
    private readonly List<BasePopup> closing = new List<BasePopup>();

    void Awake()
    {
        inst = this;
    }

    #region Popups
    /// <summary>
    /// Shows the popup of that name on top of the others, making it first if needed. A popup that is
    /// already shown is only moved to the top. Null when no prefab has that name.
    /// </summary>
    public BasePopup SpawnPopup(string name)
    {
        BasePopup popup = CreatePopup(name);
        if (popup == null)
            return null;

        popup.transform.SetAsLastSibling();
        if (!popup.popupActive)
            popup.Activate();

        RectTransform rect = (RectTransform)popup.transform;
        openStack.Remove(rect);
        openStack.Add(rect);
        return popup;
    }

    /// <summary>
    /// Closes the popup of that name with its hide animation; a popup that isn't shown is left alone.
    /// </summary>
    public void DespawnPopup(string name)
    {
        BasePopup popup = GetPopup(name);
        if (popup == null)
            return;

        RemovePopupFromAllStacks((RectTransform)popup.transform);
        if (popup.popupActive && popup.gameObject.activeSelf)
        {
            popup.Deactivate();
            closing.Add(popup);
        }
    }

    /// <summary>
    /// The popup of that name if it has been made, shown or not; otherwise null.
    /// </summary>
    public BasePopup GetPopup(string name)
    {
        BasePopup popup;
        if (popups.TryGetValue(name, out popup) && popup != null)
            return popup;
        return null;
    }

    public bool IsPopupCreated(string name)
    {
        return GetPopup(name) != null;
    }

    public bool IsPopupActive(string name)
    {
        BasePopup popup = GetPopup(name);
        return popup != null && popup.popupActive && popup.gameObject.activeSelf;
    }

    /// <summary>
    /// Makes the popup from its prefab without showing it, or returns the one already made. The
    /// prefab comes from the downloaded ui_prefabs bundle, else from Resources.
    /// </summary>
    public BasePopup CreatePopup(string name)
    {
        BasePopup popup = GetPopup(name);
        if (popup != null)
            return popup;

        GameObject prefab = LoadPopupPrefab(name);
        if (prefab == null)
        {
            Debug.LogError("UIManager: no popup prefab named " + name);
            return null;
        }

        // The copy is made hidden, so its Awake, OnEnable and Start wait for its first showing.
        bool prefabActive = prefab.activeSelf;
        prefab.SetActive(false);
        GameObject popupObject = Instantiate(prefab, canvas.transform, false);
        prefab.SetActive(prefabActive);
        popupObject.name = name;
        popup = popupObject.GetComponent<BasePopup>();
        if (popup == null)
        {
            Debug.LogError("UIManager: prefab " + name + " has no BasePopup");
            Destroy(popupObject);
            return null;
        }

        popupObject.SetActive(false);
        popups[name] = popup;
        return popup;
    }

    private GameObject LoadPopupPrefab(string name)
    {
        AssetBundle bundle;
        DownloadingAssetController downloader = DownloadingAssetController.Instance;
        if (downloader != null && downloader.TryGetAssetBundle(GoogleSheetHelper.BundleVersionHeader.uiPrefab, out bundle) && bundle != null)
        {
            GameObject prefab = bundle.LoadAsset<GameObject>(name);
            if (prefab != null)
                return prefab;
        }
        return Resources.Load<GameObject>(name);
    }

    /// <summary>
    /// Closes every shown popup but the loader, which belongs to a request still running.
    /// </summary>
    public void HidePopups()
    {
        foreach (BasePopup popup in ShownPopups())
        {
            if (popup.name != PopupList.LoaderPopup)
                DespawnPopup(popup.name);
        }
    }

    public void DespawnAllPopup()
    {
        foreach (BasePopup popup in ShownPopups())
            DespawnPopup(popup.name);
    }

    /// <summary>
    /// Takes the popup off the open stack (the only stack kept), as for a popup that closes itself.
    /// </summary>
    public void RemovePopupFromAllStacks(RectTransform popup)
    {
        openStack.Remove(popup);
    }

    public bool HasActivePopup()
    {
        closing.RemoveAll(popup => popup == null || !popup.popupActive);
        return ShownPopups().Count > 0 || closing.Count > 0;
    }

    /// <summary>
    /// The shown popups, top first. Entries closed or destroyed without UIManager are dropped.
    /// </summary>
    private List<BasePopup> ShownPopups()
    {
        openStack.RemoveAll(rect => rect == null);
        List<BasePopup> shown = new List<BasePopup>();
        for (int i = openStack.Count - 1; i >= 0; i--)
        {
            BasePopup popup = openStack[i].GetComponent<BasePopup>();
            if (popup != null && popup.popupActive && popup.gameObject.activeSelf)
                shown.Add(popup);
        }
        return shown;
    }

    /// <summary>
    /// Sets whether clicking outside the named popup closes it (tutorial steps turn this off).
    /// </summary>
    public void SetIsClick(string popupName, bool isClose)
    {
        BasePopup popup = GetPopup(popupName);
        if (popup != null)
            popup.isClickOverlayToclose = isClose;
    }
    #endregion

    #region Spawn checks
    /// <summary>
    /// Compensation comes first once Home has started: nothing else may be on screen.
    /// </summary>
    public bool IsSafeToSpawnCompensatePopup()
    {
        return Home.isAllowedToSpawnPopup && !HasActivePopup() && !IsTutorialInTheWay() && !IsMainMenuShown();
    }

    /// <summary>
    /// The daily reward waits for the compensation to finish.
    /// </summary>
    public bool IsSafeToSpawnDailyRewardPopup()
    {
        return IsSafeToSpawnCompensatePopup() && Home.isCompensateProcessDone;
    }

    /// <summary>
    /// Popups from other systems (achievements, tiers, rewards, queued pages) wait for the login
    /// compensation and daily reward as well.
    /// </summary>
    public bool IsSafeToSpawnExternalPopup()
    {
        return IsSafeToSpawnDailyRewardPopup() && Home.isDailyRewardProcessDone;
    }

    private bool IsTutorialInTheWay()
    {
        TutorialManager tutorialManager = TutorialManager.Instance;
        if (tutorialManager != null && !tutorialManager.IsTutorialCompleted)
            return true;
        return canvas != null && canvas.transform.GetComponentInChildren<TutorialBase>() != null;
    }

    private bool IsMainMenuShown()
    {
        return TopMenu.Instance != null && TopMenu.Instance.Menu != null && TopMenu.Instance.Menu.IsShown;
    }

    /// <summary>
    /// Closes the page tutorials still open, so the next user sees them from the start.
    /// </summary>
    public void ResetTutorial()
    {
        if (canvas == null)
            return;
        foreach (TutorialBase tutorial in canvas.transform.GetComponentsInChildren<TutorialBase>(true))
            tutorial.SetTutorialDisable();
    }
    #endregion

    #region Flying icons
    /// <summary>
    /// Sends flyAmount icons of the type from the source to the top menu counter, which counts amount
    /// up as they land (pulsing when isAnimCountDown).
    /// </summary>
    public void SetFlyObject(IconType type, Transform source, int amount, int flyAmount, bool isAnimCountDown = true)
    {
        TopMenu topMenu = TopMenu.Instance;
        if (topMenu == null || flyAmount <= 0)
            return;

        topMenu.StartUpdatingItemsAmount();
        Button[] counters = { topMenu.tokenButton, topMenu.moneyButton, topMenu.healthButton, topMenu.moraleButton, topMenu.restButton };
        // Iterators run nothing until started, so only the chosen counter counts up.
        IEnumerator[] countUps =
        {
            topMenu.UpdateToken(amount, flyAmount, isAnimCountDown), topMenu.UpdateMoney(amount, flyAmount, isAnimCountDown),
            topMenu.UpdateHealth(amount, flyAmount, isAnimCountDown), topMenu.UpdateMorale(amount, flyAmount, isAnimCountDown),
            topMenu.UpdateRest(amount, flyAmount, isAnimCountDown)
        };
        topMenu.StartCoroutine(countUps[(int)type]);

        floatFlying.SetType(type);
        floatFlying.FlyToTarget((RectTransform)counters[(int)type].transform, (RectTransform)source, flyAmount);
    }

    /// <summary>
    /// Flies each reward that is above zero: tokens, cash, health, morale and rest packs.
    /// </summary>
    public void SetFlyObjects(Transform source, int token, int cash, int health, int morale, int rest)
    {
        int[] amounts = { token, cash, health, morale, rest };
        for (int i = 0; i < amounts.Length; i++)
        {
            if (amounts[i] > 0)
                SetFlyObject((IconType)i, source, amounts[i], GetProperFlyingObjectAmount(amounts[i]));
        }
    }

    /// <summary>
    /// Gives a flying icon the sprite of its type.
    /// </summary>
    public void SetImageIcon(IconType type, RectTransform flyingObject)
    {
        Sprite[] icons = { tokenIcon, moneyIcon, healthIcon, moraleIcon, restIcon };
        Image image = flyingObject.GetComponentInChildren<Image>();
        if (image != null)
            image.sprite = icons[(int)type];
    }

    /// <summary>
    /// One icon per unit, at least one and at most maxFlyingObjectAmount.
    /// </summary>
    public int GetProperFlyingObjectAmount(int amount)
    {
        return Mathf.Clamp(amount, 1, maxFlyingObjectAmount);
    }
    #endregion

    /// <summary>
    /// The role icon for a role name, old ("Batsmen", "Bowler", "Fielder") or new ("BT", "BL", "AR").
    /// </summary>
    public Sprite GetRoleImage(string role, bool isTraining = false)
    {
        switch (role)
        {
            case CricketRole.BATSMEN:
            case CricketRoleNew.BATSMEN:
                return isTraining ? uiRefRole.iconRoles_bt_training : uiRefRole.iconRoles_bt;
            case CricketRole.BOWLER:
            case CricketRoleNew.BOWLER:
                return isTraining ? uiRefRole.iconRoles_bl_training : uiRefRole.iconRoles_bl;
            case CricketRole.FIELDER:
            case CricketRoleNew.ALLROUNDER:
                return isTraining ? uiRefRole.iconRoles_ar_training : uiRefRole.iconRoles_ar;
        }
        Debug.LogWarning("UIManager: no role image for " + role);
        return null;
    }
}
