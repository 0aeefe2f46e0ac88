/*
 * Drives a zoomable overview of ten facility nodes in two groups: outside the stadium (parking
 * lot, club utilities, health care, youth, therapy, training, administration) and inside it
 * (stadium, field, broadcasting). Start caches each node's home position, closes three buildings
 * and snaps to the default view. Picking a node's toggle runs SetSwitchToggle: outside nodes zoom
 * the content to 2x centred on that building, and any pick spawns the upgrade popup. When a zoom
 * tween ends, AnimBuildingSelectComplete re-places the nodes. The zoom-out button reverses this
 * through ResetToNormal and AnimResetToNormalComplete, which restores home positions and clears
 * all toggles.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OverviewGroundContent : MonoBehaviour
{
    [SerializeField] private BuildingButtonNode stadiumNode;
    [SerializeField] private BuildingButtonNode parkingLotNode;
    [SerializeField] private BuildingButtonNode clubUtilitiesNode;
    [SerializeField] private BuildingButtonNode healthCareNode;
    [SerializeField] private BuildingButtonNode youthNode;
    [SerializeField] private BuildingButtonNode theraphyNode;
    [SerializeField] private BuildingButtonNode trainingCentre;
    [SerializeField] private BuildingButtonNode administrationOfficeNode;
    [SerializeField] private BuildingButtonNode fieldNode;
    [SerializeField] private BuildingButtonNode broadcastingNode;
    [SerializeField] private Toggle insideStadium;
    /// <summary>
    /// True while a building is picked inside the stadium; the hide button only acts inside the
    /// stadium when this is set.
    /// </summary>
    private bool isSelectBuildingInStadiam;
    [SerializeField] private DetailTabBuilding constructStadiumGroupTab;
    [SerializeField] private RectTransform overViewContent;
    [SerializeField] private RectTransform insideStadiamDetail;
    [SerializeField] private RectTransform stadiumDetail;
    [SerializeField] private RectTransform parkingDetail;
    [SerializeField] private RectTransform clubUtilitiesDetail;
    [SerializeField] private RectTransform healthCareDetail;
    [SerializeField] private RectTransform youthDetail;
    [SerializeField] private RectTransform theraphyDetail;
    [SerializeField] private RectTransform trainingDetail;
    [SerializeField] private RectTransform administrationOfficeDetail;
    [SerializeField] private RectTransform fieldDetail;
    [SerializeField] private RectTransform broadcastingDetail;
    [SerializeField] private RectTransform buildingDetail;
    /// <summary>
    /// Marker for where a picked outside building should land on screen; see LeftOffset.
    /// </summary>
    [SerializeField] private RectTransform leftPosScreen;
    [SerializeField] private Button zoomOutButton;
    [SerializeField] private Button hideButton;
    [SerializeField] private Sprite hidePopupButtonSprite;
    [SerializeField] private Sprite showPopupButtonSprite;
    [SerializeField] private Image hideButtonImage;

    /// <summary>
    /// Home position and scale-1 positions cached in Start, used to undo zoom and to place nodes
    /// after it.
    /// </summary>
    private Vector3 defaultPosition;
    private Vector3 stadiumHomePos;
    private Vector3 parkingLotHomePos;
    private Vector3 clubUtilitiesHomePos;
    private Vector3 healthCareHomePos;
    private Vector3 youthHomePos;
    private Vector3 theraphyHomePos;
    private Vector3 trainingCentreHomePos;
    private Vector3 administrationOfficeHomePos;
    private Vector3 fieldHomePos;
    private Vector3 broadcastingHomePos;
    private Vector3 insideStadiumHomePos;

    /// <summary>
    /// Shift from the content's default position to leftPosScreen, added to the zoom target so a
    /// picked outside building lands at the marker rather than centre.
    /// </summary>
    private Vector3 LeftOffset;
    /// <summary>
    /// Last zoom target, shared by the zoom methods and AnimBuildingSelectComplete.
    /// </summary>
    private Vector3 newPos;
    /// <summary>
    /// Whether the hide button has hidden the popup; ResetToNormal clears it.
    /// </summary>
    private bool isHideDetail;

    /// <summary>
    /// Positions must be cached before anything moves, because setToStarter and every zoom are
    /// computed from them.
    /// </summary>
    private void Start()
    {
        defaultPosition = overViewContent.transform.position;
        LeftOffset = leftPosScreen.transform.position - overViewContent.transform.position;

        stadiumHomePos = stadiumNode.transform.position;
        parkingLotHomePos = parkingLotNode.transform.position;
        clubUtilitiesHomePos = clubUtilitiesNode.transform.position;
        healthCareHomePos = healthCareNode.transform.position;
        youthHomePos = youthNode.transform.position;
        theraphyHomePos = theraphyNode.transform.position;
        trainingCentreHomePos = trainingCentre.transform.position;
        administrationOfficeHomePos = administrationOfficeNode.transform.position;
        fieldHomePos = fieldNode.transform.position;
        broadcastingHomePos = broadcastingNode.transform.position;
        insideStadiumHomePos = insideStadiamDetail.transform.position;

        // Opening buildings here settles which nodes can show and toggle before the view is reset.
        openBuilding();
        buildingDetail.gameObject.SetActive(true);

        setToStarter();

        // Zoom out: hide nodes and popup first, then tween back; AnimResetToNormalComplete shows
        // the outside group again when the tween ends.
        zoomOutButton.onClick.AddListener(delegate
        {
            hideAllButtonNodes();
            hidePopup();
            ResetToNormal();
        });

        // Each press flips isHideDetail, even inside the stadium with nothing picked, where the
        // flip has no visible effect.
        hideButton.onClick.AddListener(delegate
        {
            isHideDetail = !isHideDetail;
            if (insideStadium.isOn)
            {
                if (isSelectBuildingInStadiam)
                {
                    if (isHideDetail)
                    {
                        hidePopup();

                    }
                    else
                    {
                        showPopUp();
                    }
                }
            }
            else
            {
                if (isHideDetail)
                {
                    hidePopup();

                }
                else
                {
                    showPopUp();
                }
            }
        });
    }

    /// <summary>
    /// Each enable refreshes every node from current club data.
    /// </summary>
    private void OnEnable()
    {
        SetBuilding();
    }

    /// <summary>
    /// Snaps straight back to the default view, so the next enable starts unzoomed.
    /// </summary>
    private void OnDisable()
    {
        setToStarter();
    }

    public void SetBuilding()
    {
        stadiumNode.SetButtonNode(FacilityType.Stadium);
        parkingLotNode.SetButtonNode(FacilityType.ParkingLot);
        clubUtilitiesNode.SetButtonNode(FacilityType.ClubUtilities);
        healthCareNode.SetButtonNode(FacilityType.HealthCare);
        youthNode.SetButtonNode(FacilityType.Youth);
        theraphyNode.SetButtonNode(FacilityType.Therapy);
        trainingCentre.SetButtonNode(FacilityType.TrainingCentre);
        administrationOfficeNode.SetButtonNode(FacilityType.AdministrationOffice);
        fieldNode.SetButtonNode(FacilityType.Field);
        broadcastingNode.SetButtonNode(FacilityType.Broadcasting);
    }

    /// <summary>
    /// Shows the stadium level with a zero timer and the construct tab hidden; the field and
    /// broadcasting levels are read but not shown.
    /// </summary>
    public void SetStadiamGroupTab()
    {
        int stadiamLv = HomeGroundHelper.GetFacilityLevel(FacilityType.Stadium);
        int fieldLv = HomeGroundHelper.GetFacilityLevel(FacilityType.Field);
        int broadcastingLv = HomeGroundHelper.GetFacilityLevel(FacilityType.Broadcasting);
        
        constructStadiumGroupTab.Set(stadiamLv, 0, 0, 0, false);
    }

    /// <summary>
    /// Toggle off means leave the stadium: zoom out. Toggle on zooms 2x onto the inside-stadium
    /// area with no left shift; the completion handler then shows the inside group.
    /// </summary>
    public void ToInsideStadiam()
    {
        if (insideStadium.isOn == false)
        {
            hideAllButtonNodes();
            ResetToNormal();
            return;
        }

        hideAllButtonNodes();
        iTween.ScaleTo(overViewContent.gameObject, iTween.Hash("scale", new Vector3(2.0f, 2.0f, 1f), "easeType", iTween.EaseType.easeInSine));
        newPos = new Vector3(-insideStadiamDetail.transform.position.x * 2, -insideStadiamDetail.transform.position.y * 2, 1);
        iTween.MoveTo(overViewContent.gameObject, iTween.Hash("position", newPos, "easeType", iTween.EaseType.easeInSine, "oncomplete", "AnimBuildingSelectComplete", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Routes the current toggles: only the first on toggle, in the order checked, is used.
    /// Inside-stadium picks don't move the view; they only open the popup and show both buttons.
    /// Outside picks zoom with LeftOffset. No outside toggle on resets to the default view.
    /// </summary>
    public void SetSwitchToggle()
    {
        if (insideStadium.isOn)
        {
            if (stadiumNode.isOn)
            {
                hideAllButtonNodes();
                SetPopup(stadiumNode, FacilityType.Stadium);
                setBuildingDetialButtons(true, true);
                isSelectBuildingInStadiam = true;
            }
            else if (fieldNode.isOn)
            {
                hideAllButtonNodes();
                SetPopup(fieldNode, FacilityType.Field);
                setBuildingDetialButtons(true, true);
                isSelectBuildingInStadiam = true;
            }
            else if (broadcastingNode.isOn)
            {
                hideAllButtonNodes();
                SetPopup(broadcastingNode, FacilityType.Broadcasting);
                setBuildingDetialButtons(true, true);
                isSelectBuildingInStadiam = true;
            }
            else
            {
                // Nothing picked inside: show the inside group again and keep only the zoom-out
                // button.
                isSelectBuildingInStadiam = false;
                showInsideStadiam();
                hidePopup();
                setBuildingDetialButtons(true, false);
            }
        }
        else
        {
            if (parkingLotNode.isOn)
            {
                hideAllButtonNodes();
                BuildingSelect(parkingLotNode, LeftOffset);
                SetPopup(parkingLotNode, FacilityType.ParkingLot);
            }
            else if (clubUtilitiesNode.isOn)
            {
                hideAllButtonNodes();
                BuildingSelect(clubUtilitiesNode, LeftOffset);
                SetPopup(clubUtilitiesNode, FacilityType.ClubUtilities);
            }
            else if (healthCareNode.isOn)
            {
                hideAllButtonNodes();
                BuildingSelect(healthCareNode, LeftOffset);
                SetPopup(healthCareNode, FacilityType.HealthCare);
            }
            else if (youthNode.isOn)
            {
                hideAllButtonNodes();
                BuildingSelect(youthNode, LeftOffset);
                SetPopup(youthNode, FacilityType.Youth);
            }
            else if (theraphyNode.isOn)
            {
                hideAllButtonNodes();
                BuildingSelect(theraphyNode, LeftOffset);
                SetPopup(theraphyNode, FacilityType.Therapy);
            }
            else if (trainingCentre.isOn)
            {
                hideAllButtonNodes();
                BuildingSelect(trainingCentre, LeftOffset);
                SetPopup(trainingCentre, FacilityType.TrainingCentre);
            }
            else if (administrationOfficeNode.isOn)
            {
                hideAllButtonNodes();
                BuildingSelect(administrationOfficeNode, LeftOffset);
                SetPopup(administrationOfficeNode, FacilityType.AdministrationOffice);
            }
            else
            {
                setToStarter();
            }
        }
    }

    /// <summary>
    /// Spawns the upgrade popup and fills it for facilityType; buildingNode is not used.
    /// </summary>
    public void SetPopup(BuildingButtonNode buildingNode, FacilityType facilityType)
    {
        UpgradeBuildingPopup upgradeBuildingPopup = (UpgradeBuildingPopup)UIManager.inst.SpawnPopup("UpgradeBuildingPopup");

        upgradeBuildingPopup.SetDetails(facilityType);
    }

    /// <summary>
    /// Zooms 2x and moves the content so the building's doubled position is cancelled: a building
    /// at (100, 50) gives newPos (-200, -100, 1).
    /// </summary>
    public void BuildingSelect(BuildingButtonNode building)
    {
        iTween.ScaleTo(overViewContent.gameObject, iTween.Hash("scale", new Vector3(2.0f, 2.0f, 1f), "easeType", iTween.EaseType.easeInSine));
        newPos = new Vector3(-building.transform.position.x * 2, -building.transform.position.y * 2, 1);
        iTween.MoveTo(overViewContent.gameObject, iTween.Hash("position", newPos, "easeType", iTween.EaseType.easeInSine, "oncomplete", "AnimBuildingSelectComplete", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Same zoom with a screen offset added, so the building lands at positionOnScreen instead of
    /// the origin.
    /// </summary>
    public void BuildingSelect(BuildingButtonNode building, Vector3 positionOnScreen)
    {
        iTween.ScaleTo(overViewContent.gameObject, iTween.Hash("scale", new Vector3(2.0f, 2.0f, 1f), "easeType", iTween.EaseType.easeInSine));
        newPos = new Vector3(-building.transform.position.x * 2, -building.transform.position.y * 2, 1) + positionOnScreen;
        iTween.MoveTo(overViewContent.gameObject, iTween.Hash("position", newPos, "easeType", iTween.EaseType.easeInSine, "oncomplete", "AnimBuildingSelectComplete", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Clears the selection state and buttons first, then tweens back to scale 1. Only the scale
    /// tween reports completion, and that is what restores nodes and toggles.
    /// </summary>
    public void ResetToNormal()
    {
        isHideDetail = false;
        isSelectBuildingInStadiam = false;
        setBuildingDetialButtons(false, false);
        iTween.MoveTo(overViewContent.gameObject, iTween.Hash("position", defaultPosition, "easeType", iTween.EaseType.easeInSine));
        iTween.ScaleTo(overViewContent.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "easeType", iTween.EaseType.easeInSine, "oncomplete", "AnimResetToNormalComplete", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Places every node at its home position doubled plus newPos, matching the 2x zoom: a home of
    /// (100, 50) with newPos (-200, -100, 1) lands at (0, 0) in x and y. Inside the stadium, only
    /// the zoom-out button shows with the inside group; outside, both buttons show.
    /// </summary>
    private void AnimBuildingSelectComplete()
    {
        stadiumNode.gameObject.transform.position = stadiumHomePos * 2 + newPos;
        parkingLotNode.gameObject.transform.position = parkingLotHomePos * 2 + newPos;
        clubUtilitiesNode.gameObject.transform.position = clubUtilitiesHomePos * 2 + newPos;
        healthCareNode.gameObject.transform.position = healthCareHomePos * 2 + newPos;
        youthNode.gameObject.transform.position = youthHomePos * 2 + newPos;
        theraphyNode.gameObject.transform.position = theraphyHomePos * 2 + newPos;
        trainingCentre.gameObject.transform.position = trainingCentreHomePos * 2 + newPos;
        administrationOfficeNode.gameObject.transform.position = administrationOfficeHomePos * 2 + newPos;
        fieldNode.gameObject.transform.position = fieldHomePos * 2 + newPos;
        broadcastingNode.gameObject.transform.position = broadcastingHomePos * 2 + newPos;
        insideStadiamDetail.gameObject.transform.position = insideStadiumHomePos * 2 + newPos;

        if (insideStadium.isOn)
        {
            hideButtonImage.sprite = hidePopupButtonSprite;
            setBuildingDetialButtons(true, false);
            showInsideStadiam();
        }
        else
        {
            hideButtonImage.sprite = hidePopupButtonSprite;
            setBuildingDetialButtons(true, true);
        }
    }

    /// <summary>
    /// Puts every node back at its cached home, drops out of the stadium view, and clears all
    /// building toggles.
    /// </summary>
    private void AnimResetToNormalComplete()
    {
        stadiumNode.gameObject.transform.position = stadiumHomePos;
        parkingLotNode.gameObject.transform.position = parkingLotHomePos;
        clubUtilitiesNode.gameObject.transform.position = clubUtilitiesHomePos;
        healthCareNode.gameObject.transform.position = healthCareHomePos;
        youthNode.gameObject.transform.position = youthHomePos;
        theraphyNode.gameObject.transform.position = theraphyHomePos;
        trainingCentre.gameObject.transform.position = trainingCentreHomePos;
        administrationOfficeNode.gameObject.transform.position = administrationOfficeHomePos;
        fieldNode.gameObject.transform.position = fieldHomePos;
        broadcastingNode.gameObject.transform.position = broadcastingHomePos;
        insideStadiamDetail.gameObject.transform.position = insideStadiumHomePos;

        if (insideStadium.isOn)
        {
            insideStadium.isOn = false;
        }

        showOutsideStadiam();
        setDefaultToggle();
    }

    /// <summary>
    /// The instant form of ResetToNormal: it sets position and scale directly, then reuses the
    /// completion handler to restore nodes and toggles.
    /// </summary>
    private void setToStarter()
    {
        overViewContent.transform.position = defaultPosition;
        overViewContent.transform.localScale = new Vector3(1, 1, 1);
        AnimResetToNormalComplete();
        hidePopup();
        hideButtonImage.sprite = hidePopupButtonSprite;
        setBuildingDetialButtons(false, false);
    }

    /// <summary>
    /// Zoom-out and hide buttons are shown or hidden as a pair.
    /// </summary>
    private void setBuildingDetialButtons(bool hasZoomOutButton, bool hasHideButton)
    {
        zoomOutButton.gameObject.SetActive(hasZoomOutButton);
        hideButton.gameObject.SetActive(hasHideButton);
    }

    /// <summary>
    /// Goes through SetBuildingActive, so closed nodes stay hidden even when isActive is true.
    /// </summary>
    private void setInsideStadiamGroupActive(bool isActive)
    {
        stadiumNode.SetBuildingActive(isActive);
        fieldNode.SetBuildingActive(isActive);
        broadcastingNode.SetBuildingActive(isActive);
    }

    private void setOutsideStadiumGroupActive(bool isActive)
    {
        parkingLotNode.SetBuildingActive(isActive);
        clubUtilitiesNode.SetBuildingActive(isActive);
        healthCareNode.SetBuildingActive(isActive);
        youthNode.SetBuildingActive(isActive);
        theraphyNode.SetBuildingActive(isActive);
        trainingCentre.SetBuildingActive(isActive);
        administrationOfficeNode.SetBuildingActive(isActive);
    }

    /// <summary>
    /// Goes through the isOn setter, so closed nodes always end off.
    /// </summary>
    private void setAllBuildingToggle(bool isOn)
    {
        stadiumNode.isOn = isOn;
        parkingLotNode.isOn = isOn;
        clubUtilitiesNode.isOn = isOn;
        healthCareNode.isOn = isOn;
        youthNode.isOn = isOn;
        theraphyNode.isOn = isOn;
        trainingCentre.isOn = isOn;
        administrationOfficeNode.isOn = isOn;
        fieldNode.isOn = isOn;
        broadcastingNode.isOn = isOn;
    }

    /// <summary>
    /// Clears every building toggle and the inside-stadium toggle, and shows that toggle again for
    /// the next pick.
    /// </summary>
    private void setDefaultToggle()
    {
        setAllBuildingToggle(false);        
        insideStadium.isOn = false;
        insideStadium.gameObject.SetActive(true);
    }

    /// <summary>
    /// The inside-stadium toggle is hidden while its group shows; leaving goes through zoom out.
    /// </summary>
    private void showInsideStadiam()
    {
        setOutsideStadiumGroupActive(false);
        setInsideStadiamGroupActive(true);
        insideStadium.gameObject.SetActive(false);
    }

    private void showOutsideStadiam()
    {
        setInsideStadiamGroupActive(false);
        setOutsideStadiumGroupActive(true);
        insideStadium.gameObject.SetActive(true);
    }

    private void hideAllButtonNodes()
    {
        setInsideStadiamGroupActive(false);
        setOutsideStadiumGroupActive(false);
        insideStadium.gameObject.SetActive(false);
    }

    /// <summary>
    /// Despawns the popup only if it is active; the button still switches to its "show" sprite
    /// either way.
    /// </summary>
    private void hidePopup()
    {
        if (UIManager.inst.IsPopupActive("UpgradeBuildingPopup"))
        {
            UIManager.inst.DespawnPopup("UpgradeBuildingPopup");
        }

        hideButtonImage.sprite = showPopupButtonSprite;
    }

    /// <summary>
    /// Spawns the popup with no facility set; the details are whatever the popup already holds.
    /// </summary>
    private void showPopUp()
    {
        UIManager.inst.SpawnPopup("UpgradeBuildingPopup");
        hideButtonImage.sprite = hidePopupButtonSprite;
    }

    /// <summary>
    /// Training, youth and administration stay closed, so they never show or toggle on; the other
    /// seven are open.
    /// </summary>
    private void openBuilding()
    {
        trainingCentre.OpenBuilding(false);
        youthNode.OpenBuilding(false);
        administrationOfficeNode.OpenBuilding(false);
        stadiumNode.OpenBuilding(true);
        parkingLotNode.OpenBuilding(true);
        clubUtilitiesNode.OpenBuilding(true);
        healthCareNode.OpenBuilding(true);
        theraphyNode.OpenBuilding(true);
        fieldNode.OpenBuilding(true);
        broadcastingNode.OpenBuilding(true);
    }

    public Button closeButton;
    /// <summary>
    /// Binds the close handler only once, while the public closeButton field is still null. Inside
    /// the stadium it returns to the inside group and clears toggles; outside it zooms out. It
    /// hides the popup in both cases.
    /// </summary>
    private void setEventClosedButton(Button closeButton)
    {
        if (this.closeButton == null)
        {
            this.closeButton = closeButton;

            this.closeButton.onClick.AddListener(delegate
            {


                if (insideStadium.isOn == false)
                {

                    hideAllButtonNodes();
                    ResetToNormal();

                }
                else
                {
                    hideAllButtonNodes();
                    showInsideStadiam();
                    setBuildingDetialButtons(true, false);
                    isSelectBuildingInStadiam = true;
                    setAllBuildingToggle(false);
                }
                hidePopup();
            });

        }
    }


}
