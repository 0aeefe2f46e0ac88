/*
 * Drives the zoomable 2D home-ground map. It subscribes to the click events of each building area,
 * the stadium and the objects inside the stadium, and answers a click by scaling and moving the
 * shared ground sprite with iTween. When a move ends, iTween calls one of the EndAnim_ methods by
 * name, and that method shows the matching tab group, buttons and upgrade popup. The flags
 * isSeeBuilding, isInsideStadiam and isSeeObjectInStadiam record the active view, decide which
 * clicks are accepted and where zoom-out goes. UpdateGround copies levels and the running upgrade
 * from the club data into the areas, and FixedUpdate asks the server to finish the upgrade once
 * its end time has passed.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace App02
{
    public class GroundBuilding : OverviewGround
    {
        [SerializeField] private Vector2 ground_offset;
        [SerializeField] private BuildingArea2D[] buildings;
        [SerializeField] private BuildingArea2D[] ObjectinStadiam;
        [SerializeField] private BuildingTab buildingsTab;

        [SerializeField] private BuildingArea2D stadiam;
        [SerializeField] private BuildingArea2D currentBuildingArea;

        [SerializeField] private Transform sprite_landscape;
        [SerializeField] private Transform sprite_buildings_ground;

        [SerializeField] private GameObject buildingTabGroup;
        [SerializeField] private GameObject insideStadiamTabGroup;
        [SerializeField] private GameObject insideStadiamGroup;

        [SerializeField] private Button zoomOutButton;
        [SerializeField] private Button fullViewButton;
        [SerializeField] private Image image_fullViewButton;
        [SerializeField] private Sprite showPopupButtonSprite;
        [SerializeField] private Sprite hidePopupButtonSprite;
        [SerializeField] private bool isHidePopup;

        [SerializeField] private float height, width;
        [SerializeField] private float scale_sprite_ref;
        [SerializeField] private bool isSeeObjectInStadiam;
        [SerializeField] private bool isSeeBuilding;
        [SerializeField] private bool isInsideStadiam;

        /// <summary>
        /// _isStart stays false until the end of Start, so an OnEnable that runs before Start skips
        /// UpdateGround; Start calls UpdateGround itself. scale_sprite_ref records the ground's
        /// starting scale, and every zoom is a multiple of it.
        /// </summary>
        private void Start()
        {
            _isStart = false;
            height = 2f * Camera.main.orthographicSize;
            width = height * Camera.main.aspect;
            scale_sprite_ref = sprite_buildings_ground.transform.localScale.x;

            for (int i = 0; i < buildings.Length; i++)
            {
                // Copied into a local so each handler keeps its own index; a lambda over i would
                // see the loop's final value.
                int buildingIndex = i;
                buildings[i].OnClick += () => OnBuildingClick(buildingIndex);
                buildings[i].Init();
            }

            for(int j = 0; j< this.ObjectinStadiam.Length; j++)
            {
                int objectIndex = j;
                this.ObjectinStadiam[j].OnClick += () => OnObjectInStadiamClick(objectIndex);
                this.ObjectinStadiam[j].Init();
            }

            this.stadiam.OnClick += () => this.OnStadiamClick();
            this.stadiam.Init();

            zoomOutButton.onClick.AddListener(this.OnClickZoomOut);
            fullViewButton.onClick.AddListener(this.OnClickFullView);
            // Replaces any serialized value. InitGround sets the ground's local position to half
            // of this with y flipped, (0, 0.2), while GoToHome moves it to position (0, -0.4).
            this.ground_offset = new Vector2(0f, -0.4f);
            this.InitGround();
            this.currentFacility = FacilityType.None;

            UpdateGround();
            _isStart = true;
        }

        void OnEnable()
        {
            if(_isStart)
                UpdateGround();
        }

        /// <summary>
        /// Resets zoom, flags, tabs and popup so the map reopens at the overview.
        /// </summary>
        void OnDisable()
        {
            InitGround();
        }

        private void FixedUpdate()
        {
            // isBuilding and timeEnd are set by UpdateGround. Once server time passes the end
            // time, only one request is sent at a time: isBusy blocks new requests while one is
            // pending and is cleared on any reply, so a failed reply is retried on the next fixed
            // step.
            if (isBuilding)
            {
                if (timeEnd < Singleton<DataManager>.Instance.ServerTime)
                {
                    if (isBusy)
                        return;
                    isBusy = true;
                    NetworkController.Instance.CheckUpgradeFacility((bool success, JObject data) =>
                    {
                        isBusy = false;
                        if (!success)
                            return;
                        Singleton<UserManager>.Instance.ClubData = NetworkResponseHelper.GetData<ClubData>(NetworkKeys.clubData, data);
                        AchievementManager.Instance.UpdateAchievements(data);
                        // the way to fix not update club a level after building complete and reward in the same time are 
                        // finish will update ground properly, then update reward when call to this call back.
                        Singleton<UserManager>.Instance.UpdateFacilityReward(() =>
                        {
                            // If a popup registered its completion handler, that handler takes
                            // over. Otherwise the ground is refreshed here, which also clears
                            // isBuilding unless another upgrade is running.
                            if (onUpgradeFacilityFinish != null)
                            {
                                onUpgradeFacilityFinish();
                            }
                            else
                            {
                                UpdateGround();
                            }
                        });
                    });
                }
                else
                {
                    // Before the end time, both the upgrading area's tab and the stadium's tab
                    // count down, whichever facility is upgrading.
                    buildingsTab.UpdateTimer(timeEnd);
                    stadiam.buildingTab.SetTimer(timeEnd);
                }
            }
        }

        /// <summary>
        /// Invokes the button's own listeners only while the button is shown, so a call in a view
        /// without that button does nothing.
        /// </summary>
        public override void AutoClickZoomOutButton()
        {
            if (zoomOutButton.gameObject.activeSelf)
                zoomOutButton.onClick.Invoke();
        }

        public override void AutoClickFullViewButton()
        {
            if (fullViewButton.gameObject.activeSelf)
                fullViewButton.onClick.Invoke();
        }


        

        public override void ShowPopup()
        {
            // Spawns the popup for currentFacility. Its ground-refresh and close actions call back
            // into UpdateGround and OnClickZoomOut. Storing OnFacilityCompleted makes FixedUpdate
            // hand a finished upgrade to the popup instead of refreshing the ground itself.
            var popup = (UpgradeBuildingPopup)UIManager.inst.SpawnPopup("UpgradeBuildingPopup");

            popup.SetDetails(this.currentFacility);
            if (currentBuildingArea != null)
                popup.SetBuildingArea(currentBuildingArea);

            popup.SetupUpdateGround(() => UpdateGround());
            popup.SetupCloseButton(() => OnClickZoomOut());
            
            onUpgradeFacilityFinish = popup.OnFacilityCompleted;

            // prepare button
            image_fullViewButton.sprite = hidePopupButtonSprite;
            isHidePopup = false;


        }

        /// <summary>
        /// The button sprite and isHidePopup are set the same way whether or not the popup was
        /// open, so the next full-view press shows the popup.
        /// </summary>
        public override void HidePopup()
        {
            if (UIManager.inst.IsPopupActive("UpgradeBuildingPopup"))
            {
                UIManager.inst.DespawnPopup("UpgradeBuildingPopup");

                // prepare button
                image_fullViewButton.sprite = showPopupButtonSprite;
                isHidePopup = true;
            }
            else
            {
                // prepare button
                image_fullViewButton.sprite = showPopupButtonSprite;
                isHidePopup = true;
            }
        }

        /// <summary>
        /// FacilityUpgradeDoneDate is converted to UTC for FixedUpdate's comparison with server
        /// time. isBuilding starts false and becomes true only when an area matches
        /// CurrentFacilityUpgrade; that area's tab then becomes the one FixedUpdate counts down.
        /// </summary>
        public override void UpdateGround()
        {
            timeEnd = Singleton<UserManager>.Instance.ClubData.FacilityUpgradeDoneDate.ToUniversalTime();
            isBuilding = false;

            for (int i = 0; i < buildings.Length; i++)
            {
                buildings[i].UpdateLV(true, HomeGroundHelper.GetFacilityLevel(buildings[i].GetFacilityType()), HomeGroundHelper.GetMaxLevel(buildings[i].GetFacilityType()));

                if (Singleton<UserManager>.Instance.ClubData.CurrentFacilityUpgrade == buildings[i].GetFacilityType())
                {
                    buildings[i].SetTime(timeEnd);
                    buildings[i].StartBuilding();
                    buildingsTab = buildings[i].buildingTab;
                    isBuilding = true;
                }
                else
                {
                    buildings[i].StopBuilding();
                }
            }

            // Stopped before the loop below, so the stadium shows construction only when one of
            // the objects inside it is the one upgrading.
            this.stadiam.StopBuilding();

            for (int i = 0; i < this.ObjectinStadiam.Length; i++)
            {
                // Inside objects pass showSprite false, so their sprites are never swapped and
                // PlayAnimUpgrade returns at once for them.
                ObjectinStadiam[i].UpdateLV(false, HomeGroundHelper.GetFacilityLevel(ObjectinStadiam[i].GetFacilityType()), HomeGroundHelper.GetMaxLevel(ObjectinStadiam[i].GetFacilityType()));

                if (Singleton<UserManager>.Instance.ClubData.CurrentFacilityUpgrade == ObjectinStadiam[i].GetFacilityType())
                {
                    this.ObjectinStadiam[i].SetTime(timeEnd);
                    this.ObjectinStadiam[i].StartBuilding();

                    this.stadiam.SetTime(timeEnd);
                    this.stadiam.StartBuilding();

                    this.buildingsTab = ObjectinStadiam[i].buildingTab;
                    this.isBuilding = true;
                }
                else
                {
                    this.ObjectinStadiam[i].StopBuilding();
                }
            }

            // stadiam updatelv
            this.stadiam.UpdateLV(true, HomeGroundHelper.GetFacilityLevel(this.stadiam.GetFacilityType()), HomeGroundHelper.GetMaxLevel(this.stadiam.GetFacilityType()));
        }

        #region event handle when building area are clicked
        /// <summary>
        /// Ignored while a building is already in focus.
        /// </summary>
        private void OnBuildingClick(int i)
        {
            if (!this.isSeeBuilding)
            {
                this.SeeBuilding(this.buildings[i], 1);
                this.isSeeBuilding = true;
            }
        }

        /// <summary>
        /// Accepted only from the overview. Setting both flags makes later building clicks be
        /// ignored while inside the stadium.
        /// </summary>
        private void OnStadiamClick()
        {
            if (!this.isSeeBuilding && !this.isInsideStadiam)
            {
                this.GoToStadiam(this.stadiam, 1);
                this.isSeeBuilding = true;
                this.isInsideStadiam = true;
            }
        }

        /// <summary>
        /// Accepted only while inside the stadium and not already looking at one of its objects.
        /// </summary>
        private void OnObjectInStadiamClick(int i)
        {
            if (!this.isSeeObjectInStadiam && this.isInsideStadiam)
            {
                this.SeeObjectInStadiam(this.ObjectinStadiam[i], 1);
                this.isSeeObjectInStadiam = true;
            }
        }
        #endregion

        #region anim
        /// <summary>
        /// Instant reset with no tween: ground at scale 1 and at half the ground offset with y
        /// negated, popup and both buttons hidden, and tabs realigned.
        /// </summary>
        public void InitGround()
        {
            isSeeObjectInStadiam = false;
            this.buildingTabGroup.SetActive(true);
            this.insideStadiamTabGroup.SetActive(false);
            this.insideStadiamGroup.SetActive(false);
            this.isSeeBuilding = false;
            this.isInsideStadiam = false;

            this.sprite_buildings_ground.localScale = Vector3.one;
            this.sprite_buildings_ground.localPosition = new Vector3(this.ground_offset.x / 2f, -this.ground_offset.y / 2f, this.sprite_buildings_ground.position.z);
            this.HidePopup();
            this.zoomOutButton.gameObject.SetActive(false);
            this.fullViewButton.gameObject.SetActive(false);
            
            this.UpdateAllTabPosition();
        }

        /// <summary>
        /// Steps back one level: from an inside object to the stadium view, otherwise to the
        /// overview with both flags cleared. isSeeObjectInStadiam itself is cleared later, in
        /// EndAnim_ToStadiam.
        /// </summary>
        public void OnClickZoomOut()
        {
            this.HidePopup();

            if (isSeeObjectInStadiam)
            {
                this.GoToStadiam(this.stadiam, 1);
                this.isInsideStadiam = true;
            }
            else
            {
                this.GoToHome(1);
                this.isSeeBuilding = false;
                this.isInsideStadiam = false;
            }
        }

        public void OnClickFullView()
        {
            if(isHidePopup)
            {
                this.ShowPopup();
            }
            else
            {
                this.HidePopup();
            }
        }

        /// <summary>
        /// Does nothing before Start has finished. Otherwise it zooms on the first inside object
        /// whose type is Stadium.
        /// </summary>
        public override void GoToStdiumInStadiumArea(float time = 1)
        {
            if (this._isStart)
            {
                this.fullViewButton.gameObject.SetActive(false);
                this.zoomOutButton.gameObject.SetActive(false);

                for (int i = 0; i < this.ObjectinStadiam.Length; i++)
                {
                    if (this.ObjectinStadiam[i].GetFacilityType() == FacilityType.Stadium)
                    {
                        this.SeeObjectInStadiam(this.ObjectinStadiam[i], time);
                        isInsideStadiam = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Stadium goes to the stadium view; any other type zooms on the first building of that
        /// type, if one exists.
        /// </summary>
        public override void GotoBuildingArea(FacilityType facilityType, float time = 1)
        {
            if (this._isStart)
            {
                this.fullViewButton.gameObject.SetActive(false);
                this.zoomOutButton.gameObject.SetActive(false);

                if (facilityType == FacilityType.Stadium)
                {
                    this.GoToStadiam(this.stadiam, 1);
                    this.isInsideStadiam = true;
                }
                else
                {

                    for (int i = 0; i < this.buildings.Length; i++)
                    {
                        if (this.buildings[i].GetFacilityType() == facilityType)
                        {
                            this.SeeBuilding(this.buildings[i], time);
                            this.isSeeBuilding = false;
                            this.isInsideStadiam = false;
                            break;
                        }
                    }
                }
            }
        }

        public override void GoToHome(float time = 1)
        {
            print("Go to Home");
            this.fullViewButton.gameObject.SetActive(false);
            this.zoomOutButton.gameObject.SetActive(false);
            // Zoom 1 returns the ground to its starting scale.
            var zoom = 1;
            this.AnimToTarget(new Vector3(this.ground_offset.x, this.ground_offset.y, this.sprite_landscape.position.z), zoom * scale_sprite_ref, "EndAnim_ToHome", time);
        }

        public void GoToStadiam(BuildingArea2D building, float time = 1)
        {
            print("Go to Stadiam");
            this.fullViewButton.gameObject.SetActive(false);
            // The stadium view is three times the starting scale, moved to the stadium's stored
            // ground offset.
            var zoom = 3;
            this.AnimToTarget(new Vector3(building.offset.x, building.offset.y, this.sprite_landscape.position.z), zoom * scale_sprite_ref, "EndAnim_ToStadiam", time);
        }

        /// <summary>
        /// A Stadium-type object maps to the outer stadium area, so the popup works on that area.
        /// The target is the area's offset, not scaled, moved left by a sixth of the view width
        /// times the base scale: width 16 and base scale 1 shift it about 2.67.
        /// </summary>
        public void SeeObjectInStadiam(BuildingArea2D building, float time = 1)
        {
            print("See Object Inside Stadiam -> " + building.GetFacilityType());
            this.currentFacility = building.GetFacilityType();
            
            if(building.GetFacilityType() == FacilityType.Stadium)
            {
                this.currentBuildingArea = this.stadiam;
            }
            else
            {
                this.currentBuildingArea = building;
            }

            var zoom = 3;
            this.AnimToTarget(new Vector3(building.offset.x - this.width * scale_sprite_ref / 6, building.offset.y, this.sprite_landscape.position.z), zoom * scale_sprite_ref, "EndAnim_SeeInsideStadiam", time);
        }

        /// <summary>
        /// Unlike the stadium views, the offset is multiplied by the zoom of 3 before the left
        /// shift. Offset (1, 0.5) with width 16 and base scale 1 gives about (0.33, 1.5).
        /// </summary>
        public void SeeBuilding(BuildingArea2D building, float time = 1)
        {
            print("See building -> " + building.GetFacilityType());
            this.currentFacility = building.GetFacilityType();
            this.currentBuildingArea = building;
            var zoom = 3;
            this.AnimToTarget(new Vector3(building.offset.x * zoom - this.width * scale_sprite_ref / 6, building.offset.y * zoom , this.sprite_landscape.position.z), zoom * scale_sprite_ref, "EndAnim_SeeBuilding", time);
        }

        /// <summary>
        /// Tabs are hidden while the ground moves. Scale and move share the same time and easing so
        /// they end together, and only the move names a callback. iTween calls the method named by
        /// function on this object, so the name must match an EndAnim_ method.
        /// </summary>
        public void AnimToTarget(Vector3 positionOnScreen, float zoom, string function, float time = 1)
        {
            this.SetShowAllTab(false);
            iTween.ScaleTo(this.sprite_buildings_ground.gameObject, iTween.Hash("scale", new Vector3(zoom, zoom, this.sprite_landscape.position.z), "time", time, "easeType", iTween.EaseType.easeInSine));
            iTween.MoveTo(this.sprite_buildings_ground.gameObject, iTween.Hash("position", positionOnScreen, "time", time, "easeType", iTween.EaseType.easeInSine, "oncomplete", function, "oncompletetarget", this.gameObject));
        }

        public void SetShowAllTab(bool isShow)
        {
            this.buildingTabGroup.SetActive(isShow);
            this.insideStadiamTabGroup.SetActive(isShow);
        }

        /// <summary>
        /// Puts every tab at its stored, unscaled offset from its area, so this is called once a
        /// move has ended.
        /// </summary>
        public void UpdateAllTabPosition()
        {
            for (int i = 0; i < this.buildings.Length; i++)
            {
                this.buildings[i].UpdateTabPosition();
            }

            for(int j = 0; j < this.ObjectinStadiam.Length; j++)
            {
                this.ObjectinStadiam[j].UpdateTabPosition();
            }

            this.stadiam.UpdateTabPosition();
        }

        #region cb function after anim zoom end
        /// <summary>
        /// Back at the overview, only the outer tab group is shown.
        /// </summary>
        public void EndAnim_ToHome()
        {
            UpdateAllTabPosition();
            this.buildingTabGroup.SetActive(true);
            this.insideStadiamTabGroup.SetActive(false);
            this.insideStadiamGroup.SetActive(false);

            this.fullViewButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Whether the popup opens on arrival depends on isShowPopupWhenVisitBuilding. Either way,
        /// the zoom-out and full-view buttons are shown.
        /// </summary>
        public void EndAnim_SeeBuilding()
        {
            UpdateAllTabPosition();

            fullViewButton.gameObject.SetActive(true);
            zoomOutButton.gameObject.SetActive(true);

            // Show POPUP
            if (isShowPopupWhenVisitBuilding)
            {
                ShowPopup(); // currentFacility
            }
            else
            {
                HidePopup();
            }
        }

        /// <summary>
        /// Clears isSeeObjectInStadiam here, so after leaving an inside object the next zoom-out
        /// goes home.
        /// </summary>
        public void EndAnim_ToStadiam()
        {
            UpdateAllTabPosition();
            this.buildingTabGroup.SetActive(false);
            this.insideStadiamTabGroup.SetActive(true);
            this.insideStadiamGroup.SetActive(true);
            this.isSeeObjectInStadiam = false;
            this.zoomOutButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides both tab groups but leaves the inside-stadium object group as it was.
        /// </summary>
        public void EndAnim_SeeInsideStadiam()
        {
            UpdateAllTabPosition();
            this.buildingTabGroup.SetActive(false);
            this.insideStadiamTabGroup.SetActive(false);
            this.fullViewButton.gameObject.SetActive(true);
            this.zoomOutButton.gameObject.SetActive(true);

            // Show Popup
            if (isShowPopupWhenVisitBuilding)
            {
                ShowPopup();
            }
            else
            {
                HidePopup();
            }
        }

        /// <summary>
        /// Shows or hides the GameObject of each inside-stadium object.
        /// </summary>
        public void SetActiveInsideStadiam(bool isActive)
        {
            for (int i = 0; i < this.ObjectinStadiam.Length; i++)
            {
                this.ObjectinStadiam[i].gameObject.SetActive(isActive);
            }
        }
        #endregion
        #endregion
    }
}
