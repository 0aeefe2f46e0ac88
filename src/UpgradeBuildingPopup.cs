using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UpgradeBuildingPopup : BasePopup {
    public enum STATE {
		CURRENT_LV,
		NEXT_LV,
		UNDER_CONSTRUCTION,
	}

#region === SERIALIZE FIELD ===
	[Header("Header")]
	[SerializeField] TextMeshProUGUI tx_title;
	[SerializeField] TextMeshProUGUI tx_currentLv;
	[SerializeField] TextMeshProUGUI tx_currentLv_name;
	[SerializeField] TextMeshProUGUI tx_nextLv;
	[SerializeField] TextMeshProUGUI tx_nextLv_name;
	[SerializeField] GameObject subtitle_currentLvGroup;
	[SerializeField] GameObject subtitle_nextLvGroup;
	[SerializeField] GameObject icon_underconstruction;

	[Header("StateGroup")]
	[SerializeField] GameObject currentLvGroup;
	[SerializeField] GameObject nextLvGroup;
	[SerializeField] GameObject underConstructionGroup;

	[Header("CurrentLv Group")]
	[SerializeField] RectTransform currentLvRect;
	[SerializeField] TextMeshProUGUI tx_currentLv_detail;
	[SerializeField] TextMeshProUGUI tx_currentLv_detailPicture;
	[SerializeField] TextMeshProUGUI tx_currentLv_giveitems;
	[SerializeField] Image bar_currentLv_giveitems;
	[SerializeField] Button bt_currentLv_upgrade;
	[SerializeField] GameObject currentLv_itemsGroup;
	[SerializeField] GameObject currentLv_itemsBarGroup;
	[SerializeField] GameObject currentLv_buttonGroup;
	[SerializeField] GameObject currentLv_nobuttonGroup;
	[SerializeField] GameObject currentLv_buildingDetailGroup;
	[SerializeField] GameObject currentLv_buildingDetailPictureGroup;
	[SerializeField] Image img_currentLv;
	
	[Header("NextLv Group")]
	[SerializeField] TextMeshProUGUI tx_nextLv_detail;
	[SerializeField] TextMeshProUGUI tx_nextLv_building;
	[SerializeField] TextMeshProUGUI tx_nextLv_timebuilding;
	[SerializeField] TextMeshProUGUI tx_nextLv_requireLv;
	[SerializeField] TextMeshProUGUI tx_nextLv_price;
	[SerializeField] Image img_nextLv;

	[SerializeField] Button bt_nextLv_cancel;
	[SerializeField] Button bt_nextLv_buy;
	[SerializeField] Button bt_nextLv_back;

	[Header("Underconstruction Group")]
	[SerializeField] TextMeshProUGUI tx_construct_detail;
	[SerializeField] TextMeshProUGUI tx_construct_timebuilding;
	[SerializeField] TextMeshProUGUI tx_construct_speedupPrice;
	[SerializeField] Image bar_construct_time;

	[SerializeField] Button bt_construct_speedup;

	[Header("Popup Group")]
	[SerializeField] GameObject confirmSpeedUp_PopupGroup;
	[SerializeField] GameObject cancleBuilding_PopupGroup;

	[Header("ConfirmSpeedUp Popup")]
	[SerializeField] TextMeshProUGUI tx_confirmSpeedUpPopup;
	[SerializeField] Button bt_confirmSpeedUpPopup_cancel;
	[SerializeField] Button bt_confirmSpeedUpPopup_confirm;
	[SerializeField] CanvasGroup canvas_confirmSpeedUpPopup;

    [Header("BlockScreen")]
    [SerializeField] RectTransform blockscreen;

	[Header("Data")]
    [SerializeField] FacilityType facilityType;
	[SerializeField] BuildingTab buildingTab;
	[SerializeField] BuildingArea buildingArea;	
	[SerializeField] bool nextLV_isLock;
	[SerializeField] int maxLV;
	[SerializeField] int minLV;
	

	[Header("TimeUpdate")]
    [SerializeField] DateTime time_building;
    [SerializeField] DateTime time_getItems;

	[Header("Popup STATE")]
	[SerializeField] STATE state;

	[Header("For Check Value")]
	[SerializeField] bool isUnderConstruction = false;
	[SerializeField] bool currentLV_isMax = false;
	[SerializeField] bool nextLV_isMax = false;
	#endregion

	#region === PRIVATE FIELD ===
    [SerializeField] System.DateTime completionDate;
    int totalDays;  
    float price;

    DateTime startConstructDateRapid; // For check Finish RAPID

    DateTime rewardCompleteDate; 
    int rewardCycleDay; 

    private Action UpdateGround;

	private RectTransform currentLv_itemsGroup_rect;

	string str_require_least_lv = "Require every facility to be at least level {0}";
	string str_reward_HealthPacks = "{0} new Health packs available in {1} days.";
	string str_reward_RestPacks = "{0} new Rest packs available in {1} days.";
	string str_reward_CashPerFans = "This level will give {0} extra cash/fans when you have a match and be home team.";
	string str_reward_Players = "{0} new players available in {1} days.";
	string str_require_at_leastLV = "Require every facility to be at least level {0}";
	#endregion

#region === MONOBEHAVIOUR ===


	private void Start() {
		bt_currentLv_upgrade.onClick.AddListener(onClickCurrentLv_upgrade);
		bt_nextLv_back.onClick.AddListener(onClickNextLv_back);
		bt_nextLv_buy.onClick.AddListener(onClickNextLv_buy);
		bt_nextLv_cancel.onClick.AddListener(onClickNextLv_cancel);
		bt_construct_speedup.onClick.AddListener(onClickConstruct_speedup);
		bt_confirmSpeedUpPopup_cancel.onClick.AddListener(onClickSpeedUpPopup_cancel);
		bt_confirmSpeedUpPopup_confirm.onClick.AddListener(onClickSpeedUpPopup_confirm);

		currentLv_itemsGroup_rect = currentLv_itemsGroup.GetComponent<RectTransform>();
	}

	private void OnEnable() {
		isUnderConstruction = false;
		currentLV_isMax = false;
		nextLV_isMax = false;
		state = STATE.CURRENT_LV;

		maxLV = 1;
		minLV = 0;
	}

	private void FixedUpdate() {
		switch(state) {
			case STATE.CURRENT_LV:
				if(currentLv_itemsBarGroup.activeSelf) {
					if(rewardCycleDay == 0)
						UpdateCurrentLV_ItemsBar(0f, 1f);
					else
						UpdateCurrentLV_ItemBar(completionDate, rewardCycleDay);
				}
				break;
			case STATE.NEXT_LV:
				break;
			case STATE.UNDER_CONSTRUCTION:
				if(underConstructionGroup.activeSelf) {
					ClubData data = UserManager.Instance.ClubData;
					setTimeBuilding(data.FacilityUpgradeDoneDate, totalDays, HomeGroundHelper.RushCost());
				}
				break;
		}
	}
#endregion

#region === PRIVATE METHOD ===
	
	private void Upgrade() {
		if(!HomeGroundHelper.CanUpgrade(facilityType, false)) {

			if(UserManager.Instance.ClubData.CurrentFacilityUpgrade != FacilityType.None) {
				ShowBackdropPopup("build_one");
			}
			else if(HomeGroundHelper.UpgradeCost(facilityType) > UserManager.Instance.UserData.money) {
				ItemPackPopup popup = (ItemPackPopup)UIManager.inst.SpawnPopup("ItemPackPopup");
                popup.SetStartTab(global::ItemPackPopup.ItemPackType.Cash);
			}
			return;
		}
		
		LoaderPopup.Show();

        // Validate in game
        MatchDataManager.Instance.GetFixture(false, (isShowTutorial, fixtureData) => {
            bool isInGame = MatchDataManager.Instance.IsUserDuringMatchLocked(fixtureData);
            if (isInGame)
            {
                ShowBackdropPopup(LocalizationKeys.Match.live_starting);
                LoaderPopup.Hide();
                return;
            }

            HomeGroundHelper.UpgradeFacility(facilityType, () => {
                LoaderPopup.Hide();

                SetDetails(facilityType);
                UpdateGround();

                ClubData data = UserManager.Instance.ClubData;
                TimeSpan diffTime = data.FacilityUpgradeDoneDate - DataManager.Instance.ServerTime;

                if(diffTime <= TimeSpan.FromMinutes(1)) {       
                    startConstructDateRapid = DataManager.Instance.ServerTime;         
                    blockscreen.gameObject.SetActive(true);
                }
                else {
                    LocalNotificationManager.Instance.ScheduleBuildingUpgradeDone();
                }
            });
        });
	}
	private void Rush() {

		if(!HomeGroundHelper.CanRush()) {
			
			if(HomeGroundHelper.RushCost() > UserManager.Instance.UserData.goldCoin) {
				UIManager.inst.SpawnPopup("TokenPackPopup");
			}
			return;
		}

		LoaderPopup.Show();

        // Validate in game
        MatchDataManager.Instance.GetFixture(false, (isShowTutorial, fixtureData) => {
            bool isInGame = MatchDataManager.Instance.IsUserDuringMatchLocked(fixtureData);
            if (isInGame)
            {
                ShowBackdropPopup(LocalizationKeys.Match.live_starting);
                LoaderPopup.Hide();
                return;
            }

            #if !UNITY_EDITOR
            try {
                #endif
                HomeGroundHelper.RushFacility(() => {
                    LoaderPopup.Hide();

                    state = STATE.CURRENT_LV;
                    SetDetails(facilityType);
                    buildingArea.PlayAnimUpgrade();

                    UpdateGround();
                    LocalNotificationManager.Instance.ScheduleBuildingUpgradeDone();
                });
                #if !UNITY_EDITOR
            }
            catch(Exception e) {	// Disconnect Network Data (Use Test Mode)
                Debug.LogError("Disconnect NetworkData (Use TestMode)" + e);
                isUnderConstruction = false;
                state = STATE.CURRENT_LV;
                SetDetails(facilityType);
            }
            #endif
        });
	}
	public void OnFacilityCompleted() {

		if(startConstructDateRapid != default(DateTime)) {
			blockscreen.gameObject.SetActive(false);
		}
		
		if(state == STATE.UNDER_CONSTRUCTION) {
			state = STATE.CURRENT_LV;
			SetDetails(facilityType);
            buildingArea.PlayAnimUpgrade();

			UpdateGround();
		}

		startConstructDateRapid = default(DateTime);
	}
	private void CancleBuilding() {
	}
#endregion

#region === PUBLIC METHOD ===

	 public void SetupUpdateGround(Action callBack) {
		if(UpdateGround == null) {
			UpdateGround = callBack;
		}
	}

	public void SetupCloseButton(Action callBack) {
		closeButton.onClick.RemoveAllListeners();
		closeButton.onClick.AddListener(()=> {
			callBack();
		});
	}

	/// <summary>        
	/// Click when press Upgrade button in Current view        
	/// </summary>        
	private void onClickCurrentLv_upgrade() {        
		goto_NextLvPage();    
	}    

    /// <summary>        
    /// Click when press Go Back button in Next view        
    /// </summary>        
	private void onClickNextLv_cancel() {        
		goto_CurrentLVPage();    
	}    

    /// <summary>        
    /// Click when press Buy button in Next view        
    /// </summary>        
	private void onClickNextLv_buy() {        
		Upgrade();    
	}    

    /// <summary>        
    /// Click when press Go Back button in Next state view        
    /// </summary>        
	private void onClickNextLv_back() {        
		goto_CurrentLVPage();    
	}    
	
    /// <summary>        
    /// Click when press speed up button in upgrade view        
    /// </summary>        
	private void onClickConstruct_speedup() {        
		show_ConfirmSpeedUpPopup();    
	}    

    /// <summary>        
    /// Click when press cancel button in Confirm popup view        
    /// </summary>        
	private void onClickSpeedUpPopup_cancel() {        
		hide_ConfirmSpeedUpPopup();    
	}    

    private void onClickSpeedUpPopup_confirm() {
		Rush();
	}

	public Button GetCloseButton() {
		return closeButton;
	}

			private void goto_CurrentLVPage() {
				state = STATE.CURRENT_LV;
				updatePopup();
			}

			private void goto_NextLvPage() {
				state = STATE.NEXT_LV;
				updatePopup();
			}

			private void goto_UnderconstructionPage() {
				state = STATE.UNDER_CONSTRUCTION;
				updatePopup();
			}

	private void show_ConfirmSpeedUpPopup() {
		Anim_ShowBuySpeedup();
	}

	private void hide_ConfirmSpeedUpPopup() {
		Anim_HideBuySpeedup();
	}

	public void ShowBackdropPopup(string text) {
		TopMenu.Instance.Menu.SetBackDropPopupText(LocalizationManager.Instance.GetText(string.Format(text)));

		TopMenu.Instance.Menu.PlayShowBackDropPopup();
	}

	public void SetDetails(FacilityType facility) {	
		facilityType = facility;	
		updatePopup();
	}

	public void SetBuildingArea(BuildingArea buildingArea) {
		this.buildingArea = buildingArea;
	}

	private void updatePopup() {
		//####### Facility ID
		int facilityLevel = 0;
		//####### Ground config
		HomeGroundConfig groundConfig = new HomeGroundConfig();
		HomeGroundConfig.FacilityModel groundModel = new HomeGroundConfig.FacilityModel();

		//####### CurrentLV Variable Declaration
		string title = LocalizationManager.Instance.GetText(facilityType.ToString());
		string currentFacilityLVName = "Name";
		string currentFacilityDetail = "Detail";

		//####### NextLV Variable Declaration
		int nextFacilityLVID = 1; 
		string nextFacilityLVName = "NextLV Name";
		string nextFacilityDetail = "NextLV Detail";
		string nextFacilityDetail_Title = "NextFacilityDetail";
		minLV = 0;

		bool isMaxBuilding = false;

		//####### UnderConstruction Variable Declaration

		facilityLevel = HomeGroundHelper.GetFacilityLevel(facilityType);
		groundConfig = DataManager.Instance.GroundConfig;
		groundModel = groundConfig.GetFacilityConfig(facilityType, facilityLevel);
		currentFacilityLVName = LocalizationManager.Instance.GetText(string.Format("{0}{1}", facilityType, facilityLevel));
		currentFacilityDetail = LocalizationManager.Instance.GetText(string.Format("{0}{1}_Details", facilityType, facilityLevel));
		nextFacilityLVID = groundModel.NextLevel;
		nextFacilityLVName = LocalizationManager.Instance.GetText(string.Format("{0}{1}", facilityType, nextFacilityLVID));
		nextFacilityDetail = LocalizationManager.Instance.GetText(string.Format("{0}{1}_NextLevelDetails", facilityType, nextFacilityLVID));
		nextFacilityDetail_Title = LocalizationManager.Instance.GetText(string.Format("{0}{1}_Details", facilityType, nextFacilityLVID));
		isUnderConstruction = UserManager.Instance.ClubData.CurrentFacilityUpgrade == facilityType;
		maxLV = HomeGroundHelper.GetMaxLevel(facilityType);
		minLV = HomeGroundHelper.GetGroundLevel();
		nextLV_isLock = !HomeGroundHelper.IsUpgradeUnlocked(facilityType);		
		currentLV_isMax = facilityLevel == nextFacilityLVID;
		bt_currentLv_upgrade.gameObject.SetActive(nextFacilityLVID <= GroundBuildingManager.BuildingCapLevel);

		//####### IS Facility Under Construction
		if(isUnderConstruction) {
			state = STATE.UNDER_CONSTRUCTION;
		}

		SetTitleBuilding(title);
		//####### SET GROUP
		switch(state) {

			#region ##Current Lv
			case STATE.CURRENT_LV:

				currentLv_buttonGroup.SetActive(!currentLV_isMax);
				currentLv_nobuttonGroup.SetActive(currentLV_isMax);

				//####### Set Current Level Give Form Facility Model
				if(!isMaxBuilding) {		
					switch(facilityType) {
						case FacilityType.AdministrationOffice:
							currentLVDontGiveAnyThing();
							break;
						case FacilityType.Broadcasting:
							currentLVDontGiveAnyThing();
							break;
						case FacilityType.ClubUtilities:
							HomeGroundConfig.ClubUtilitiesModel CUConfigModel = groundConfig.ClubUtilitiesFacility.Find(c => c.Level == facilityLevel);

							double extraCashPerFan = CUConfigModel.ExtraCashPerFans;
							currentLVGiveCashPerFans(extraCashPerFan);
							break;
						case FacilityType.Field:
							currentLVDontGiveAnyThing();
							break;
						case FacilityType.HealthCare:
							HomeGroundConfig.HealthCareModel HCConfigModel = DataManager.Instance.GroundConfig.HealthCareFacility.Find(h => h.Level == facilityLevel);

							if(HCConfigModel.CycleDate > 0) {
								completionDate = DataManager.Instance.FacilityReward[((int)FacilityType.HealthCare).ToString()];
								rewardCycleDay = HCConfigModel.CycleDate;
							}

							int dayHealthPack = HCConfigModel.Level > 0 ?  Mathf.CeilToInt((float)(completionDate - DateTime.UtcNow).TotalDays) : rewardCycleDay;

							currentLVGiveHealthPacks(HCConfigModel.HealthPackGenerationRate, dayHealthPack);
							break;
						case FacilityType.ParkingLot:
							currentLVDontGiveAnyThing();
							break;
						case FacilityType.Stadium:
							currentLVDontGiveAnyThing();
							break;
						case FacilityType.Therapy:
							HomeGroundConfig.TherapyModel TConfigModel = DataManager.Instance.GroundConfig.TherapyFacility.Find(t => t.Level == facilityLevel);
							
							if(TConfigModel.CycleDate > 0) {
								completionDate = DataManager.Instance.FacilityReward[((int)FacilityType.Therapy).ToString()];
								rewardCycleDay = TConfigModel.CycleDate;
							}

							int dayRestPack = TConfigModel.Level > 0 ?  Mathf.CeilToInt((float)(completionDate - DateTime.UtcNow).TotalDays) : rewardCycleDay;

							currentLVGiveRestPacks(TConfigModel.RestPackGenerationRate, dayRestPack);
							break;
						case FacilityType.TrainingCentre:
							currentLVDontGiveAnyThing();
							break;
						case FacilityType.Youth:
							currentLVGivePlayers(0, 0);
							break;
					}
				}
				else {
					currentLVGiveHealthPacks(2, 1);
				}

				//####### Current detail
				SetDetailCurrentLV(
					facilityLevel,
					currentFacilityLVName,
					currentFacilityDetail
				);


				if(facilityType == FacilityType.Broadcasting || facilityType == FacilityType.Field) {
					img_currentLv.sprite = GroundBuildingManager.Instance.GetGroundBuildingIconSprite(facilityType, facilityLevel);

					currentLv_buildingDetailGroup.SetActive(false);
					currentLv_buildingDetailPictureGroup.SetActive(true);
				}
				else {
					currentLv_buildingDetailGroup.SetActive(true);
					currentLv_buildingDetailPictureGroup.SetActive(false);
				}

				//####### Set Current Group Active
				subtitle_currentLvGroup.SetActive(true);
				subtitle_nextLvGroup.SetActive(false);
				
				currentLvGroup.SetActive(true);
				nextLvGroup.SetActive(false);
				underConstructionGroup.SetActive(false);

				icon_underconstruction.SetActive(false);

				UpdateCurrentLvUI();
				break;
			#endregion

			#region ##Next Lv
			case STATE.NEXT_LV:
				//####### Set Next Level Variable

				Sprite nextImage = GroundBuildingManager.Instance.GetGroundBuildingIconSprite(facilityType, nextFacilityLVID);

				SetDetailNextLV(
					nextFacilityLVID,
					nextFacilityLVName,
					nextImage,
					nextFacilityDetail,
					groundModel.DayToUpgrade,
					groundModel.NextUpgradeCost
				);

				int minFacilityLevel = DataManager.Instance.GroundConfig.GetFacilityConfig(facilityType, facilityLevel).UnlockLevel;

				print("nextLV_isLock = " + nextLV_isLock + " require = " + minFacilityLevel);
				if(nextLV_isLock) {

					SetRequireMinLv(minFacilityLevel);

					bt_nextLv_cancel.gameObject.SetActive(false);
					bt_nextLv_buy.gameObject.SetActive(false);
					bt_nextLv_back.gameObject.SetActive(true);
					tx_nextLv_requireLv.gameObject.SetActive(true);

					//Disable Details
					tx_nextLv_timebuilding.gameObject.SetActive(false);
					tx_nextLv_building.gameObject.SetActive(false);
				}
				else {
					bt_nextLv_cancel.gameObject.SetActive(true);
					bt_nextLv_buy.gameObject.SetActive(true);
					bt_nextLv_back.gameObject.SetActive(false);
					tx_nextLv_requireLv.gameObject.SetActive(false);

					tx_nextLv_timebuilding.gameObject.SetActive(true);
					tx_nextLv_building.gameObject.SetActive(true);
				}
				//####### Set Group Active
				subtitle_currentLvGroup.SetActive(false);
				subtitle_nextLvGroup.SetActive(true);
				
				currentLvGroup.SetActive(false);
				nextLvGroup.SetActive(true);
				underConstructionGroup.SetActive(false);

				icon_underconstruction.SetActive(false);
				break;
			#endregion

			#region ## Under Construction Lv
			case STATE.UNDER_CONSTRUCTION:
				if(!isMaxBuilding) {
					//####### Set Upgrade facility variable
					SetDetailUnderConstruction(
						nextFacilityDetail,
						UserManager.Instance.ClubData.FacilityUpgradeDoneDate.ToUniversalTime(),
						groundModel.DayToUpgrade,
						HomeGroundHelper.RushCost(),
						nextFacilityLVID
					);
				}

				//####### Set Current DetailLV
				SetDetailCurrentLV(
					facilityLevel,
					currentFacilityLVName,
					currentFacilityDetail
				);

				//####### Set Group Active
				subtitle_currentLvGroup.SetActive(true);
				subtitle_nextLvGroup.SetActive(false);

				confirmSpeedUp_PopupGroup.SetActive(false);
				
				currentLvGroup.SetActive(false);
				nextLvGroup.SetActive(false);
				underConstructionGroup.SetActive(true);

				icon_underconstruction.SetActive(true);
				break;
			#endregion
		}
	}
#endregion

#region === EXTENDTION ===
	private void SetRequireMinLv(int minLV) {
		tx_nextLv_requireLv.text = string.Format(str_require_at_leastLV, minLV);
	}

	/*** CURRENT LV**/
	private void UpdateCurrentLV_ItemsBar(float current, float end) {
		bar_currentLv_giveitems.fillAmount = current / end;
	}

	private void UpdateCurrentLV_ItemBar(DateTime completeDate, int dayCycle) {
		DateTime pastCompleteDate = completeDate.AddDays(-dayCycle);
		double totalseconds = (pastCompleteDate - completeDate).TotalSeconds;
		double valueSeconds = (pastCompleteDate - DataManager.Instance.ServerTime).TotalSeconds;

		bar_currentLv_giveitems.fillAmount = (float)valueSeconds / (float)totalseconds;
	}

	private void currentLVGiveHealthPacks(int numReward, int days) {
		tx_currentLv_giveitems.text = string.Format(str_reward_HealthPacks, numReward, days);
		
		currentLv_itemsGroup.SetActive(numReward > 0);
		currentLv_itemsBarGroup.SetActive(numReward > 0);
	}

	private void currentLVGiveRestPacks(int numReward, int days) {
		tx_currentLv_giveitems.text = string.Format(str_reward_RestPacks, numReward, days);

		currentLv_itemsGroup.SetActive(numReward > 0);
		currentLv_itemsBarGroup.SetActive(numReward > 0);
	}

	private void currentLVGiveCashPerFans(double extracash) {
		tx_currentLv_giveitems.text = string.Format(str_reward_CashPerFans, extracash);
		
		currentLv_itemsGroup.SetActive(extracash > 0);
		currentLv_itemsBarGroup.SetActive(false);
	}

	private void currentLVGivePlayers(int numReward, int days) {
		tx_currentLv_giveitems.text = string.Format(str_reward_Players, numReward, days);

		currentLv_itemsGroup.SetActive(numReward > 0);
		currentLv_itemsBarGroup.SetActive(false);
	}

	private void currentLVDontGiveAnyThing() {
		currentLv_itemsGroup.SetActive(false);
		currentLv_itemsBarGroup.SetActive(false);
	}


	/*** SET DETAIL ***/
	public void SetTitleBuilding(string buildingName) {
		tx_title.text = buildingName;
	}

	public void SetDetailCurrentLV(int lv, string lvName, string detail) {

		if(currentLV_isMax) {
			tx_currentLv.text = "MAX";
		}
		else {
			tx_currentLv.text = lv.ToString();
		}

		tx_currentLv_name.text = lvName;
		tx_currentLv_detail.text = detail;
		tx_currentLv_detailPicture.text = detail;
	}
	public void SetDetailNextLV(int lv, string lvName, Sprite buildingImage, string detail, int days, decimal priceUpgrade) {
		if(nextLV_isMax) {
			tx_nextLv.text = "MAX";
		}
		else {
			tx_nextLv.text = lv.ToString();
		}

		tx_nextLv.text = lv.ToString();
		tx_nextLv_name.text = lvName;
		tx_nextLv_detail.text = detail;
		tx_nextLv_timebuilding.text = days + " Days ";
		if(priceUpgrade > new decimal(0)){
			tx_nextLv_price.text = priceUpgrade.FormatNumberToMillions(false);
		}else{
			tx_nextLv_price.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.free);
		}

		if(buildingImage != null) {
			img_nextLv.sprite = buildingImage;
		}
	}
	public void SetDetailUnderConstruction(string detail, DateTime completionDate, int totalDays, float price, int lv) {
		tx_construct_detail.text = detail;

		if(currentLV_isMax) {
			tx_currentLv.text = "MAX";
		}
		else {
			tx_currentLv.text = lv.ToString();
		}
		
		// Can't Speed-Up With Stadium  LV2 !!!!!!!!
		if(facilityType == FacilityType.Stadium && lv == 2)
			bt_construct_speedup.interactable = false;
		else
			bt_construct_speedup.interactable = true;

		this.completionDate = completionDate;
		this.totalDays = totalDays;
		this.price = price;

		setTimeBuilding(completionDate, totalDays, price);
	}
	private void setTimeBuilding(DateTime completionDate, int totalDays, float price) {
		if(startConstructDateRapid == default(DateTime)) {
			int days = Mathf.CeilToInt((float)(completionDate - DataManager.Instance.ServerTime).Days);
			int hours = Mathf.CeilToInt((float)(completionDate - DataManager.Instance.ServerTime).Hours);
			int minutes = Mathf.CeilToInt((float)(completionDate - DataManager.Instance.ServerTime).Minutes);

			tx_construct_timebuilding.text = days + "d " + hours + "h " + minutes + "m left to complete";

			bar_construct_time.fillAmount = 1f - ((float)days / (float)totalDays);

			//Test Update SliderBar
			DateTime pastCompleteDate = completionDate.AddDays(-totalDays);
			double totalseconds = (pastCompleteDate - completionDate).TotalSeconds;
			double valueSeconds = (pastCompleteDate - DataManager.Instance.ServerTime).TotalSeconds;
			bar_construct_time.fillAmount = (float)valueSeconds / (float)totalseconds;

			tx_construct_speedupPrice.text = price.ToString();
			tx_confirmSpeedUpPopup.text = $"You can spend <sprite=0> {price} to finish the remaining {days}d {hours}h {minutes}m of construction.Your building will then be ready immediately.";
		}
		else {
			TimeSpan fullDiffTime = completionDate - startConstructDateRapid;
			TimeSpan diffTime = completionDate - DataManager.Instance.ServerTime;
			
			float allTime = fullDiffTime.Ticks;
			float currentTime = diffTime.Ticks;
			int finishTime = diffTime.Seconds;
			finishTime ++;

			tx_construct_timebuilding.text = finishTime + " Seconds Remaining...";

			bar_construct_time.fillAmount = (allTime - currentTime) / allTime;

			tx_construct_speedupPrice.text = price.ToString();
			tx_confirmSpeedUpPopup.text = string.Empty;
		}

		if(DataManager.Instance.ServerTime >= completionDate) {
			tx_construct_timebuilding.text = string.Empty;
		}
	}

	private void UpdateCurrentLvUI() {
		float newHeight = 0;

		if(currentLv_buildingDetailGroup.activeSelf)		newHeight += currentLv_buildingDetailGroup.GetComponent<LayoutElement>().minHeight;
		if(currentLv_buildingDetailPictureGroup.activeSelf)	newHeight += currentLv_buildingDetailPictureGroup.GetComponent<LayoutElement>().minHeight;
		if(currentLv_itemsGroup.activeSelf)					newHeight += currentLv_itemsGroup.GetComponent<LayoutElement>().minHeight;
		if(currentLv_itemsBarGroup.activeSelf)				newHeight += currentLv_itemsBarGroup.GetComponent<LayoutElement>().minHeight;
        if(currentLv_buttonGroup.activeSelf)				newHeight += currentLv_buttonGroup.GetComponent<LayoutElement>().minHeight;
		if(currentLv_nobuttonGroup.activeSelf)				newHeight += currentLv_nobuttonGroup.GetComponent<LayoutElement>().minHeight;
		SetCurrentLvGroup(newHeight);
	}
	private void SetCurrentLvGroup(float height) {
		currentLvRect.sizeDelta = new Vector2(currentLvRect.sizeDelta.x, height);
	}

	/*** ANIMATION EVENT ***/

	public void Anim_ShowBuySpeedup() {
		setAlpha(0f);

		bt_confirmSpeedUpPopup_cancel.gameObject.SetActive(false);
		bt_confirmSpeedUpPopup_confirm.gameObject.SetActive(false);

		confirmSpeedUp_PopupGroup.SetActive(true);

		iTween.ScaleFrom(confirmSpeedUp_PopupGroup.gameObject, iTween.Hash(
			"scale",            new Vector3(1f, 0.1f, 1f),
			"easeType",         iTween.EaseType.easeInSine,
			"time",             0.3f,
			"oncomplete",       "animToShowDetailBuySpeedup",
			"oncompletetarget", gameObject
		)); 
	}

	private void animToShowDetailBuySpeedup() {
		iTween.ValueTo(gameObject, iTween.Hash(
			"from",             0f,
			"to",               1f,
			"time",             0.3f,
			"easetype",         "linear",
			"onupdate",         "setAlpha",
			"oncomplete",       "AnimEnd_ShowBuySpeedup",
			"oncompletetarget", gameObject
		));
	}

	public void AnimEnd_ShowBuySpeedup() {
		bt_confirmSpeedUpPopup_cancel.gameObject.SetActive(true);
		bt_confirmSpeedUpPopup_confirm.gameObject.SetActive(true);
		confirmSpeedUp_PopupGroup.transform.localScale = new Vector3(1, 1, 1);
	}


	public void Anim_HideBuySpeedup() {
		setAlpha(1f);

		bt_confirmSpeedUpPopup_cancel.gameObject.SetActive(false);
		bt_confirmSpeedUpPopup_confirm.gameObject.SetActive(false);

		iTween.ValueTo(gameObject, iTween.Hash(
			"from",             1f,
			"to",               0f,
			"time",             0.3f,
			"easetype",         "linear",
			"onupdate",         "setAlpha",
			"oncomplete",       "animToHideDetailBuySpeedup",
			"oncompletetarget", gameObject
		));
	}

	private void animToHideDetailBuySpeedup() {
		setAlpha(0f);

		iTween.ScaleTo(confirmSpeedUp_PopupGroup.gameObject, iTween.Hash(
			"scale",            new Vector3(1f, 0.1f, 1f),
			"easeType",         iTween.EaseType.easeInSine,
			"time",             0.3f,
			"oncomplete",       "AnimEnd_HideBuySpeedup",
			"oncompletetarget", gameObject
		)); 
	}

	public void AnimEnd_HideBuySpeedup() {
		confirmSpeedUp_PopupGroup.SetActive(false);
		confirmSpeedUp_PopupGroup.transform.localScale = new Vector3(1, 1, 1);
	}

	public void setAlpha(float newAlpha) {
		canvas_confirmSpeedUpPopup.alpha = newAlpha;
	}
#endregion
}
