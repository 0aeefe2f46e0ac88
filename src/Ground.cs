/*
 * Hosts the stadium ground screen, which shows either a 2D building view or a 3D landscape.
 * SwitchGround activates one view, hides the other and points overviewGround at the active one.
 * Every camera and popup call below is forwarded through overviewGround. Enabling the canvas
 * reapplies the current mode and sets the top menu's stadium subtitle, title and name, and
 * disabling it restores the menu background. GotoBuilding and GotoHome are coroutines: each waits
 * until the active view reports its setting ready, pauses for the delay, then moves the view over
 * the given time.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using App02;

public class Ground : BaseContentCanvas
{
    [Header("Ground2D sprites")]
    [SerializeField] GroundBuilding groundBuilding;

    [Header("Ground3D models")]
    [SerializeField] ControlLandscape controlLandscape;

    [Header("Switch Ground2D/3D")]
    [SerializeField] OverviewGround overviewGround;
    /// <summary>
    /// This starts false, so the 2D view is used by default. Start and OnEnable only reapply it;
    /// only the F2 and F3 keys in OnGUI change it.
    /// </summary>
    bool isGround3D;

    void Start()
    {
        SwitchGround(isGround3D);
        Init();
    }

    void SwitchGround(bool isGround3D)
    {
        this.isGround3D = isGround3D;
        controlLandscape.gameObject.SetActive(isGround3D);
        groundBuilding.gameObject.SetActive(!isGround3D);
        if (isGround3D)
            overviewGround = controlLandscape;
        else
            overviewGround = groundBuilding;
    }

    protected override void OnDisable()
    {
        TopMenu.Instance.Menu.SetBackground(true);
    }

    protected override void OnEnable()
    {
        SwitchGround(isGround3D);
        TopMenu.Instance.Menu.SetBackground(false);
        base.OnEnable();
        TopMenu.Instance.SetSubtitleStadium();
        TopMenu.Instance.SetStadiumTitleText("GROUND");
        TopMenu.Instance.SetStadiumNameText(UserManager.Instance.ClubData.StadiumName);

        TopMenu.Instance.SetInfoButton(true);
        TopMenu.Instance.Menu.OnGroundEnabled();
    }

    public bool SettingIsReady()
    {
        return overviewGround.SettingIsReady();
    }

    public IEnumerator GotoBuilding(FacilityType facilityType, bool inside = false, float delay = 0f, float time = 1f)
    {
        // The loop polls once per frame until the active view is ready. The delay only starts
        // counting after that.
        while (!SettingIsReady())
            yield return null;

        yield return new WaitForSeconds(delay);
        // Broadcasting and Field only wait here and do not move the view. Stadium moves into the
        // stadium area only when inside is true; every other type, including Stadium with inside
        // false, goes to its building area.
        if (facilityType == FacilityType.Broadcasting || facilityType == FacilityType.Field ||
            (facilityType == FacilityType.Stadium && inside))
        {
            if (facilityType == FacilityType.Stadium)
            {
                overviewGround.GoToStdiumInStadiumArea(time);
            }
        }
        else
        {
            overviewGround.GotoBuildingArea(facilityType, time);
        }

        yield return null;
    }

    public IEnumerator GotoHome(float delay = 0f, float time = 1f)
    {
        while (!SettingIsReady())
            yield return null;

        yield return new WaitForSeconds(delay);
        overviewGround.GoToHome(time);
        // The popup is hidden after the move home, so no building popup stays open over the home
        // view.
        overviewGround.HidePopup();        
        yield return null;
    }

    public void SetBlockGround(bool active)
    {
        overviewGround.SetBlockGround(active);
    }

    public void AutoClickZoomOutButton()
    {
        overviewGround.AutoClickZoomOutButton();
    }

    public void AutoClickFullViewButton()
    {
        overviewGround.AutoClickFullViewButton();
    }

    public void AutoShowPopup()
    {
        overviewGround.ShowPopup();
    }

    public void AutoHidePopup()
    {
        overviewGround.HidePopup();
    }

    public void SetShowPopupWhenVisitBuilding(bool isShow)
    {
        overviewGround.SetShowPopupWhenVisitBuilding(isShow);
    }

    void OnGUI()
    {
        // OnGUI can run several times per frame and GetKey stays true while a key is held, so each
        // held key repeats its action on every call.
        if (Input.GetKey(KeyCode.A))
        {
            AutoClickFullViewButton();
        }

        if (Input.GetKey(KeyCode.S))
        {
            AutoShowPopup();
        }

        if (Input.GetKey(KeyCode.D))
        {
            AutoHidePopup();
        }

        // F3 and F2 switch the ground between 3D and 2D at runtime, going through the same
        // SwitchGround path as enabling the canvas.
        if (Input.GetKey(KeyCode.F3))
        {
            print("Ground3D");
            SwitchGround(true);
        }

        if (Input.GetKey(KeyCode.F2))
        {
            print("Ground2D");
            SwitchGround(false);
        }
    }
}
