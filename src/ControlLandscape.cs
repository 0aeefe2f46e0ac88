/*
 * Drives the 3D home-ground view: a state machine in Update orbits the ground camera by touch drag
 * and raycasts clicks onto buildings, and ControlCamera tweens the camera to a building's own
 * camera pose or back to the pose saved at Start. Zooming out steps from a building in the stadium
 * area, to the stadium inside view, to home. UpdateGround pushes levels and the running upgrade
 * from the user's club data to every building, and FixedUpdate counts that upgrade down and asks
 * the server to confirm it once server time passes its end.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ControlLandscape : OverviewGround {

	public enum STATE
	{
		HOME,
		TO_HOME,
		TO_STADIAM,
		TO_BUILDING,
		TO_BUILDING_IN_STADIAM,
		SEE_BUILDING,
		AT_INSIDE_STADIAM,
		SEE_BUILDING_IN_STADIAM
	}

	[SerializeField] private Camera groundCamera;

	private Ray ray;
	private RaycastHit hit;

	private Vector3 target;
	private Vector3 start;
	
	[SerializeField] private bool isShowPopupWhenGotoSeeBuilding = true;
	
	[SerializeField] private Button zoomOutButton;
	[SerializeField] private Button hidePopupButton;

	[SerializeField] private Building3DPopup popup;
	
	[Header("Select Building")]
	[SerializeField] private Camera targetCamera;
	[SerializeField] private BuildingArea3D currentBuildingArea3D;

	[Header("AllBuilding")] 
	[SerializeField] private Building3D[] building3D;
	[SerializeField] private BuildingAreaGroup3D stadiamAreaGroup;

	[Header("State")] 
	[SerializeField] private STATE state = STATE.HOME;
	[SerializeField] private bool isShowPoup = false;
	/// <summary>
	/// Tab of the upgrading building, picked in UpdateGround and refreshed by FixedUpdate.
	/// </summary>
	[SerializeField] private BuildingTab buildingsTab;
	private float touchTime;

	[Header("TempValue")] 
	[SerializeField] private Vector3 tmpPos;
	[SerializeField] private Quaternion tmpRot;

	private Vector3 position;
	private float width;
	private float height;
	private float distanceTouchBegin;
	private float speedCamera = 0.3f;

	private Vector3 distanceCameraBegin = new Vector3();

	private float maxDistance = 2f;
	private float minDistance = 0.5f;

	void Start()
	{
		// Stays false until setup ends, so OnEnable and the public navigation overrides ignore
		// earlier calls.
		_isStart = false;
		// Captured before anything moves the camera; InitGround and MoveToResetCamera return to
		// this pose.
		tmpPos = groundCamera.transform.position;
		tmpRot = groundCamera.transform.rotation;
		zoomOutButton.onClick.AddListener(OnClickZoomOut);
		hidePopupButton.onClick.AddListener(OnClickFullView);
		LoadModelsAllLevel();
		PopulateData();
		SetHomeUI();
		state = STATE.HOME;
		UpdateGround();
		_isStart = true;
	}
	
	void OnEnable()
	{
		// Unity calls OnEnable before Start on first activation, so this resets the view only on
		// later re-enables.
		if (_isStart)
		{
			SetHomeUI();
			state = STATE.HOME;
			UpdateGround();
		}
	}

	void OnDisable()
	{
		// Snaps the camera back without a tween, so the next visit starts from the overview.
		InitGround();
	}
	
	public void InitGround()
	{
		HidePopup();
		state = STATE.HOME;
		SetHomeUI();
		ResetTabUI();
		groundCamera.transform.position = tmpPos;
		groundCamera.transform.rotation = tmpRot;
		UpdateGround();
	}

	IEnumerator Wait()
	{
		yield return new WaitForSeconds(1);
		PopulateData();
	}

	// Update is called once per frame
	void Update()
	{
		UpdateState();
	}

	private void UpdateState()
	{
		// HOME orbits about this object and takes clicks; inside the stadium area clicks are taken
		// but the camera stays still; with a building in focus, dragging orbits about it.
		switch (state)
		{
			case STATE.HOME:
				CameraOrbit(transform.position);
				if (Input.GetMouseButtonDown(0))
				{
					ClickOnBuilding();
				}
				break;
			
			case STATE.TO_BUILDING:
				break;
			
			case STATE.SEE_BUILDING:
				CameraOrbit(currentBuildingArea3D.transform.position);
				break;
			
			case STATE.TO_STADIAM:
				break;
			
			case STATE.AT_INSIDE_STADIAM:
				if (Input.GetMouseButtonDown(0))
				{
					ClickOnBuilding();
				}
				break;
			
			case STATE.TO_BUILDING_IN_STADIAM:
				break;
			
			case STATE.SEE_BUILDING_IN_STADIAM:
				CameraOrbit(currentBuildingArea3D.transform.position);
				break;
			
			default:
				break;
		}
	}

	void ClickOnBuilding()
	{  
		// Clicks on UI are ignored so buttons over the scene don't also select a building.
		if (EventSystem.current.IsPointerOverGameObject())  
			Debug.Log("Clicked on the UI");  
		else
		{
			ray = groundCamera.ScreenPointToRay(Input.mousePosition);       
        
			// Only colliders tagged BuildingArea3D.Tag count; other hits and misses change
			// nothing.
			if (Physics.Raycast(ray,out hit) && hit.collider.tag == BuildingArea3D.Tag)
			{
				BuildingArea3D buildingArea3D = hit.collider.GetComponent<BuildingArea3D>();
				if (buildingArea3D != null)
				{
					currentBuildingArea3D = buildingArea3D;
					ControlCamera(buildingArea3D);
				}
				else
				{
					
					Debug.LogError(hit.collider.name+" GetComponent<BuildingArea3D> == null");
				}
			}
			else
			{

			}  
		}
	}

	private void ResetCamera()
	{
		groundCamera.transform.position = tmpPos;
		groundCamera.transform.rotation = tmpRot;
	}
	
	
	public void LoadModelsAllLevel()
	{
		for (int i = 0; i < building3D.Length; i++)
		{
			if (building3D[i] != null)
			{
				building3D[i].LoadAllLV();
			}
		}

		BuildingArea3D[] subBuildings = stadiamAreaGroup.GetSubBuilding();
		for (int i = 0; i < subBuildings.Length; i++)
		{
			if (subBuildings[i] is Building3D)
			{
				(subBuildings[i] as Building3D).LoadAllLV();
			}
		}
	}
	public void PopulateData()
	{
		for (int i = 0; i < building3D.Length; i++)
		{
			if (building3D[i] != null)
			{
				building3D[i].ShowModelCurrentLevel();
				building3D[i].SetActiveDetailTab(true);
				building3D[i].SetEnableCollider(true);
			}
		}

		BuildingArea3D[] subBuildings = stadiamAreaGroup.GetSubBuilding();
		stadiamAreaGroup.ToOutSide();
		stadiamAreaGroup.SetActiveDetailTab(true);
		stadiamAreaGroup.SetEnableCollider(true);
		for (int i = 0; i < subBuildings.Length; i++)
		{
			if (subBuildings[i] is Building3D)
			{
				(subBuildings[i] as Building3D).ShowModelCurrentLevel();
			}
		}
	}
	
    
	void FixedUpdate()
	{
		if (isBuilding)
		{
			if (timeEnd < Singleton<DataManager>.Instance.ServerTime)
			{
				// isBusy keeps one check request in flight; later steps return until its callback
				// clears the flag.
				if (isBusy)
					return;

				isBusy = true;

				// ClubData is overwritten from the response only when the request succeeds.
				NetworkController.Instance.CheckUpgradeFacility((success, data) =>
				{
					isBusy = false;
					if (!success)
						return;
					Singleton<UserManager>.Instance.ClubData = NetworkResponseHelper.GetData<ClubData>(NetworkKeys.clubData, data);
					AchievementManager.Instance.UpdateAchievements(data);
					// The popup's completion handler, set by ShowPopup, takes over refreshing;
					// without one the ground is rebuilt here, which also recomputes isBuilding.
					Singleton<UserManager>.Instance.UpdateFacilityReward(() =>
					{
						if (onUpgradeFacilityFinish != null)
						{
							onUpgradeFacilityFinish.Invoke();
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
				// The upgrading building's tab updates only while its construction panel is
				// visible; the stadium group's tab is set every step.
				buildingsTab.UpdateTimer(timeEnd);
				stadiamAreaGroup.buildingTab.SetTimer(timeEnd);
			}
		}
	}

	public override void UpdateGround()
	{
		// Set Timer
		timeEnd = Singleton<UserManager>.Instance.ClubData.FacilityUpgradeDoneDate.ToUniversalTime();
		// Set again only if a building matches the club's current upgrade, which switches
		// FixedUpdate's polling on or off.
		isBuilding = false;
		
		for (int i = 0; i < building3D.Length; i++)
		{
			print(building3D[i].GetFacilityType());
			print(HomeGroundHelper.GetFacilityLevel(building3D[i].GetFacilityType()));
			print(HomeGroundHelper.GetMaxLevel(building3D[i].GetFacilityType()));
			// Level and cap per building; the tab reads MAX once they are equal.
			building3D[i].UpdateLV(HomeGroundHelper.GetFacilityLevel(building3D[i].GetFacilityType()),
				HomeGroundHelper.GetMaxLevel(building3D[i].GetFacilityType()));
			if (Singleton<UserManager>.Instance.ClubData.CurrentFacilityUpgrade == building3D[i].GetFacilityType())
			{
				building3D[i].SetTime(timeEnd);
				building3D[i].StartBuilding();
				// With several matches the last wins, and stadium sub-buildings are checked after
				// the outer buildings.
				buildingsTab = building3D[i].buildingTab;
				isBuilding = true;
			}
			else
			{
				building3D[i].StopBuilding();
			}
		}
		// Stopped first and restarted below only if one of its sub-buildings is upgrading, so its
		// tab then shows that timer.
		stadiamAreaGroup.StopBuilding();
		for (int i = 0; i < stadiamAreaGroup.GetSubBuilding().Length; i++)
		{
			stadiamAreaGroup.GetSubBuilding()[i].UpdateLV(HomeGroundHelper.GetFacilityLevel(stadiamAreaGroup.GetSubBuilding()[i].GetFacilityType()),
				HomeGroundHelper.GetMaxLevel(stadiamAreaGroup.GetSubBuilding()[i].GetFacilityType()));
			if (Singleton<UserManager>.Instance.ClubData.CurrentFacilityUpgrade == stadiamAreaGroup.GetSubBuilding()[i].GetFacilityType())
			{
				stadiamAreaGroup.GetSubBuilding()[i].SetTime(timeEnd);
				stadiamAreaGroup.GetSubBuilding()[i].StartBuilding();
				stadiamAreaGroup.SetTime(timeEnd);
				stadiamAreaGroup.StartBuilding();
				buildingsTab = stadiamAreaGroup.GetSubBuilding()[i].buildingTab;
				isBuilding = true;
			}
			else
			{
				stadiamAreaGroup.GetSubBuilding()[i].StopBuilding();
			}
		}
		stadiamAreaGroup.UpdateLV(HomeGroundHelper.GetFacilityLevel(stadiamAreaGroup.GetFacilityType()),
			HomeGroundHelper.GetMaxLevel(stadiamAreaGroup.GetFacilityType()));
	}

	public override void AutoClickZoomOutButton()
	{
		base.AutoClickZoomOutButton();
		// Does nothing in states where the button is hidden.
		if (zoomOutButton.gameObject.activeSelf)
		{
			zoomOutButton.onClick.Invoke();
		}
	}

	public override void GoToHome(float time = 1F)
	{
		if (_isStart)
		{
			// Resolves to the parameterless GoToHome, as C# prefers an overload needing no default
			// arguments, so this doesn't recurse; time is not used.
			GoToHome();
		}
	}
	
	public override void AutoClickFullViewButton()
	{
		base.AutoClickFullViewButton();
		if (hidePopupButton.gameObject.activeSelf)
		{
			hidePopupButton.onClick.Invoke();
		}
	}

	public override void GoToStdiumInStadiumArea(float time = 1)
	{
		if (_isStart)
		{
			foreach (var building in stadiamAreaGroup.GetSubBuilding())
			{
				// Setting AT_INSIDE_STADIAM first makes ControlCamera treat a non-group target as
				// seen from inside the stadium area; with no break, the last matching sub-building
				// ends in focus.
				if (building.GetFacilityType() ==FacilityType.Stadium)
				{
					state = STATE.AT_INSIDE_STADIAM;
					currentFacility = FacilityType.Stadium;
					currentBuildingArea3D = building;
					ControlCamera(building);
				}
			}
		}
	}

	public override void GotoBuildingArea(FacilityType facilityType, float time = 1)
	{
		if (_isStart)
		{
			if (facilityType == FacilityType.Stadium)
			{
				foreach (var building in stadiamAreaGroup.GetSubBuilding())
				{
					if (building.GetFacilityType() ==FacilityType.Stadium)
					{
						state = STATE.AT_INSIDE_STADIAM;
						currentFacility = facilityType;
						currentBuildingArea3D = building;
						ControlCamera(building);
					}
				}
			}
			else
			{
				// Only outer buildings are searched; the first match is used, and from HOME
				// ControlCamera moves to SEE_BUILDING.
				for (int i = 0; i < building3D.Length; i++)
				{
					if (building3D[i].GetFacilityType() == facilityType)
					{
						currentBuildingArea3D = building3D[i];
						currentFacility = facilityType;
						ControlCamera(building3D[i]);
						break;
					}
				}
			}
		}
	}

	public override void ShowPopup()
	{
		var popup = (UpgradeBuildingPopup)UIManager.inst.SpawnPopup("UpgradeBuildingPopup");
		popup.SetDetails(currentFacility);
		if (currentBuildingArea3D != null)
		{
			popup.SetBuildingArea(currentBuildingArea3D);	
		}
		popup.SetupUpdateGround(UpdateGround);
		popup.SetupCloseButton(OnClickZoomOut);
		// FixedUpdate calls this handler instead of UpdateGround when an upgrade finishes.
		onUpgradeFacilityFinish = popup.OnFacilityCompleted;
		isShowPoup = true;
	}

	public override void HidePopup()
	{
		// Cleared in both branches so the full-view toggle stays in step even if the popup was
		// closed elsewhere.
		if (UIManager.inst.IsPopupActive("UpgradeBuildingPopup"))
		{
			UIManager.inst.DespawnPopup("UpgradeBuildingPopup");
			isShowPoup = false;
		}
		else
		{
			isShowPoup = false;
		}
	}

	bool IsShowPopup()
	{
		return popup.gameObject.activeSelf;
	}

	void SetUIDuringPlayAnimate()
	{
		hidePopupButton.gameObject.SetActive(false);
		zoomOutButton.gameObject.SetActive(false);
		HidePopup();
	}
	void SetHomeUI()
	{
		hidePopupButton.gameObject.SetActive(false);
		zoomOutButton.gameObject.SetActive(false);
		HidePopup();
	}
	void SetStadiamUI()
	{
		hidePopupButton.gameObject.SetActive(false);
		zoomOutButton.gameObject.SetActive(true);
	}
	void SetSeeBuildingUI()
	{
		hidePopupButton.gameObject.SetActive(true);
		zoomOutButton.gameObject.SetActive(true);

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
	/// HOME layout: all outer buildings and the stadium group show tabs and take clicks, with the
	/// group in its outside view.
	/// </summary>
	public void ResetTabUI()
	{
		for (int i = 0; i < building3D.Length; i++)
		{
			if (building3D[i] != null)
			{
				building3D[i].SetActiveDetailTab(true);
				building3D[i].SetEnableCollider(true);
			}
		}

		stadiamAreaGroup.ToOutSide();
		stadiamAreaGroup.SetActiveDetailTab(true);
		stadiamAreaGroup.SetEnableCollider(true);
	}

	/// <summary>
	/// Inside-stadium layout: outer buildings and the group's own tab and collider are off, and the
	/// group shows its inside view.
	/// </summary>
	public void ResetStadiamAreaTabUI()
	{
		for (int i = 0; i < building3D.Length; i++)
		{
			if (building3D[i] != null)
			{
				building3D[i].SetActiveDetailTab(false);
				building3D[i].SetEnableCollider(false);
			}
		}

		stadiamAreaGroup.ToInside();
		stadiamAreaGroup.SetActiveDetailTab(false);
		stadiamAreaGroup.SetEnableCollider(false);
	}
	
	public void SetTabUIWhenSeeAnyBuilding()
	{
		for (int i = 0; i < building3D.Length; i++)
		{
			if (building3D[i] != null)
			{
				building3D[i].SetActiveDetailTab(false);
				building3D[i].SetEnableCollider(false);
			}
		}

		stadiamAreaGroup.ToOutSide();
		stadiamAreaGroup.SetActiveDetailTab(false);
		stadiamAreaGroup.SetEnableCollider(false);
	}

	void Awake()
	{
		// Half the screen size, for mapping a touch to the range -1 to 1 around the centre in
		// CameraOrbit.
		width = Screen.width/2f;
		height = Screen.height/2f;
		position = new Vector3(0,0,0);
	}

	void CameraZoomInOut()
	{
		// Pinch zoom: when the second finger lands, the building-to-camera direction and finger
		// spread are recorded as the base.
		if (Input.touchCount == 2)
		{
			Touch secondTouch = Input.GetTouch(1);
			if (secondTouch.phase == TouchPhase.Began)
			{
				distanceCameraBegin =  groundCamera.transform.position - currentBuildingArea3D.transform.position;
				distanceTouchBegin = (secondTouch.position - Input.GetTouch(0).position).magnitude;
			}
			if (secondTouch.phase == TouchPhase.Ended)
			{
				distanceTouchBegin = 0;
			}
			
			if (secondTouch.phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				// Spread gained since the pinch began; a positive value moves the camera away from
				// the building along the base direction, e.g. a 100 pixel gain moves it 1 unit.
				float distanceTouch =  (secondTouch.position - Input.GetTouch(0).position).magnitude - distanceTouchBegin;
				
				Vector3 candidateCameraPosition = groundCamera.transform.position + distanceCameraBegin.normalized * 0.001f *  distanceTouch;
				// The move is refused if the tested position leaves the 0.5 to 2 unit range from
				// the building.
				if ((candidateCameraPosition - currentBuildingArea3D.transform.position).magnitude > maxDistance)
				{
					return;
				}
				if ((candidateCameraPosition - currentBuildingArea3D.transform.position).magnitude < minDistance)
				{
					return;
				}
				groundCamera.transform.position = groundCamera.transform.position +
				                                  distanceCameraBegin.normalized * 0.01f * distanceTouch;
			}
		}
	}
	
	
	void CameraOrbit(Vector3 focusObject)
	{
		// Only the first finger's horizontal drag turns the camera about the world up axis through
		// the focus; a 10 pixel drag at speed 0.3 turns 3 degrees.
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Moved)
			{
				Vector2 pos = touch.position;
				pos.x = (pos.x - width) / width;
				pos.y = (pos.y - height) / height;
				position = new Vector3(-pos.x,pos.y,0);
				groundCamera.transform.RotateAround(focusObject,Vector3.up,touch.deltaPosition.x * speedCamera);
			}
		}
	}

	/// <summary>
	/// Enables the given building; for any target other than the stadium group, every outer
	/// building of a different facility type is switched off.
	/// </summary>
	public void UnActiveAllBuildingExcept(BuildingArea3D exceptBuilding)
	{
		SetActiveBuilding(exceptBuilding,true);
		if (exceptBuilding == stadiamAreaGroup)
		{
		}
		else
		{
			for (int i = 0; i < building3D.Length; i++)
			{
				if (exceptBuilding.GetFacilityType() != building3D[i].GetFacilityType())
				{
					SetActiveBuilding(building3D[i],false);
				}
			}
		}
	}

	public void SetActiveBuilding(BuildingArea3D building, bool isActive)
	{
		building.SetActiveDetailTab(isActive);
		building.SetEnableCollider(isActive);
	}

	public void OnClickZoomOut()
	{
		HidePopup();
		// Steps back one level: a building or the stadium inside view returns to HOME, and a
		// building seen from inside the stadium returns to the stadium inside view.
		switch (state)
		{
			case STATE.SEE_BUILDING:
				GoToHome();
				break;
			case STATE.AT_INSIDE_STADIAM:
				stadiamAreaGroup.ToOutSide();
				GoToHome();
				break;
			case STATE.SEE_BUILDING_IN_STADIAM:
				stadiamAreaGroup.ToInside();
				GoToStadiam();
				break;
			default:
				break;
		}
	}

	public void OnClickFullView()
	{
		if (!isShowPoup)
		{
			ShowPopup();
		}
		else
		{
			HidePopup();
		}
	}

	public void GoToHome()
	{
		print("Go to Home");
		hidePopupButton.gameObject.SetActive(false);
		zoomOutButton.gameObject.SetActive(false);
		MoveToResetCamera();
	}

	public void GoToStadiam()
	{
		print("Go to Stadiam");
		
		hidePopupButton.gameObject.SetActive(false);
		ControlCamera(stadiamAreaGroup);
	}

	void ControlCamera(BuildingArea3D building)
	{
		// Set first, so a popup opened by SetSeeBuildingUI describes this target.
		currentFacility = building.GetFacilityType();
		
		if (building is BuildingAreaGroup3D)
		{
			state = STATE.AT_INSIDE_STADIAM;
			ResetStadiamAreaTabUI();
			zoomOutButton.gameObject.SetActive(true);
			hidePopupButton.gameObject.SetActive(false);
		}
		else
		{
			// From states other than these two the state is left unchanged.
			if (state == STATE.AT_INSIDE_STADIAM)
			{
				state = STATE.SEE_BUILDING_IN_STADIAM;
				stadiamAreaGroup.ToSeeAnyBuilding();
			}
			else if (state == STATE.HOME)
			{
				state = STATE.SEE_BUILDING;
				SetTabUIWhenSeeAnyBuilding();
			}
			building.SetActiveDetailTab(false);
			SetSeeBuildingUI();
		}
		
		// A 1 second glide to the pose of the building's own camera object; state and UI have
		// already changed.
		iTween.MoveTo(groundCamera.gameObject, building.GetBuildingCamera().transform.position, 1);
		iTween.RotateTo(groundCamera.gameObject, building.GetBuildingCamera().transform.rotation.eulerAngles, 1);

	}

	void MoveToResetCamera()
	{
		// HOME takes effect at once, so clicks and orbiting resume while the tween still runs.
		state = STATE.HOME;
		ResetTabUI();
		
		iTween.MoveTo(groundCamera.gameObject, tmpPos, 1);
		iTween.RotateTo(groundCamera.gameObject, tmpRot.eulerAngles, 1);
	}

	public void TestUpgrade()
	{
		// Raises a Building3D target by one level and refreshes the serialized popup with its
		// object name.
		if (currentBuildingArea3D is Building3D)
		{
			(currentBuildingArea3D as Building3D).UpgradeToNextLV();
			popup.SetTitleBuilding((currentBuildingArea3D as Building3D).name);
			popup.SetDetailCurrentLV((currentBuildingArea3D as Building3D).LV, (currentBuildingArea3D as Building3D).name, "Mockup");
		}
		
	}
	
}
