/*
 * Queues game-server requests and sends them one at a time. Each request goes out either as a
 * serialized frame over one WebSocket or as a form-encoded HTTP GET/POST, and every reply is
 * credited to the head of the queue. The component registers a static instance in Awake and picks
 * the WebSocket and HTTP base URLs from the inspector-selected environment in Start. It opens the
 * socket only when StartNewConnection is called. Request appends to requestObjectList and sends
 * only once the socket has opened and nothing else is pending; each response or HTTP failure runs
 * that request's callback, removes the head and sends the next. The API region wraps each server
 * action in a typed request object, often filling club, user and squad IDs from UserManager at
 * call time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.WebSocket;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Common.Serializers;

/// <summary>
/// Other code reaches this component through the static Instance. Requests can only be queued after
/// Start has run, because requestObjectList is created in init.
/// </summary>
public class NetworkController : MonoBehaviour
{
	/// <summary>
	/// Chooses which WebSocket/HTTP URL pair init copies into serverUrl and httpServerUrl.
	/// </summary>
	public enum ServerSelect
	{
		Production,
		Staging,
		Development,
		LocalServer,
	}


	//server url

	#region SERVER Properties
	[SerializeField]
	private ServerSelect serverSelect;
	/// <summary>
	/// WebSocket endpoints, one per environment. All four default to the same local gateway, so the
	/// serialized inspector values decide where a build connects.
	/// </summary>
	[SerializeField]
	private string productionServer = "ws://localhost:8322/PublicGatewayWS/";
	[SerializeField]
	private string stagingServer = "ws://localhost:8322/PublicGatewayWS/";
	[SerializeField]
	private string developmentServer = "ws://localhost:8322/PublicGatewayWS/";
	[SerializeField]
	private string localServer = "ws://localhost:8322/PublicGatewayWS/";

	[SerializeField]
	private string productionHttpServer = "http://localhost:8276/api/";
	[SerializeField]
	private string stagingHttpServer = "http://localhost:8276/api/";
	[SerializeField]
	private string developmentHttpServer = "http://localhost:8276/api/";
	[SerializeField]
	private string localHttpServer = "http://localhost:8276/api/";

	[SerializeField]
	private int timeoutInSecond = 300;

	/// <summary>
	/// Seconds the app may stay paused before resuming shows the session-timeout popup; compared
	/// with a strict greater-than in OnApplicationPause.
	/// </summary>
	[SerializeField]
	private int sleepTimeoutInSecond = 300;

	#endregion

	/// <summary>
	/// Created only by initWebsocketAndBindingEvent, so it stays null until StartNewConnection
	/// runs; OnDestroy checks for null, while CloseCommunication relies on isInitSuccess instead.
	/// </summary>
	private WebSocket webSocket;
	/// <summary>
	/// Set true only in OnSocketOpen and never cleared in this class. Until then Request just
	/// queues, and that includes HTTP-mode requests.
	/// </summary>
	private bool isInitSuccess;
	public delegate void OnNetworkListener();

	private long sendRequestTime = -1;

	/// <summary>
	/// Raised at the end of OnSocketOpen, after the queued head has been dispatched.
	/// </summary>
	public event OnNetworkListener OnNetworkOpen;

	public delegate void ErrorCommunicationCallback(string errorDetail);
	/// <summary>
	/// Raised with the exception message, or an empty string when the socket reported no exception,
	/// after the error popup is spawned.
	/// </summary>
	public event ErrorCommunicationCallback OnError;

	/// <summary>
	/// Assigned in Awake; the most recently awakened controller wins if more than one exists.
	/// </summary>
	private static NetworkController instance;

	/// <summary>
	/// FIFO of pending requests. Index 0 is the one in flight and the one every incoming response
	/// is credited to. Null until init runs.
	/// </summary>
	private List<BaseRequestObject> requestObjectList;

	/// <summary>
	/// Filled by init from the selected environment; stays empty if serverSelect matches no case.
	/// </summary>
	private string serverUrl = string.Empty;
	private string httpServerUrl = string.Empty;

	/// <summary>
	/// Time of the last pause, read on resume to measure how long the app slept.
	/// </summary>
	private DateTime OnPausedTime;

	public void Debug_ResetData(BaseRequestObject.ResultCallback callBack)
	{
		Request(new DebugResetDataRequestObj(callBack));
	}

	/// <summary>
	/// Seeds the pause time here so that a resume with no recorded pause measures from startup
	/// rather than from DateTime.MinValue.
	/// </summary>
	void Awake()
	{
		instance = this;
		OnPausedTime = DateTime.Now;
	}

	void Start ()
	{
		// init runs in Start, after every Awake, so the queue does not exist until the first
		// frame's Start calls have begun.
		init();
	}

	void OnDestroy()
	{
		// Closes only a socket that exists and is open; a controller destroyed before
		// StartNewConnection has nothing to close.
		if (webSocket != null && webSocket.IsOpen)
		{
			webSocket.Close();
		}
	}

	/// <summary>
	/// Only spawns and relabels the error popup. Nothing here closes the socket or touches the
	/// request queue.
	/// </summary>
	public void DebugForceRestartApp()
	{
		var popup = UIManager.inst.SpawnPopup("NetworkErrorPopup") as NetworkErrorPopup;
		popup.TitleText.text = "DEBUG FORCE RESTART!";
		popup.ButtonText.text = "Restart";
		popup.MessageText.text = "THIS IS DEBUG FORCE RESTART!";
	}

	public static NetworkController Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// Gating example: with A in flight, Request(B) makes Count 2 and returns, and B is sent only
	/// after A's response removes A. Before the socket opens every call just appends; OnSocketOpen
	/// later dispatches only the head, and the rest follow one response at a time.
	/// </summary>
	public void Request(BaseRequestObject requestObject)
	{
		Debug.Log("NetworkController.Request()");
		requestObjectList.Add(requestObject);
		if(!isInitSuccess)
		{
			return;
		}

		// More than one entry means an earlier request is still pending, so sending now would
		// break the head-of-queue pairing of replies.
		if(requestObjectList.Count > 1)
		{
			return;
		}
		Debug.Log("NetworkController.Request() execute request object");
		executeRequest();

	}

	/// <summary>
	/// Does nothing before the socket has opened, even if a WebSocket object already exists and is
	/// still connecting.
	/// </summary>
	public void CloseCommunication()
	{
		if(!isInitSuccess)
		{
			return;
		}

		webSocket.Close();
	}

	/// <summary>
	/// Requires a live instance; closes the socket first, then destroys the whole GameObject that
	/// carries this component.
	/// </summary>
	public static void Terminate()
	{
		NetworkController.instance.CloseCommunication();
		UnityEngine.Object.Destroy(NetworkController.instance.gameObject);
	}

	/// <summary>
	/// Replaces requestObjectList with a new empty list, so calling it again would drop any queued
	/// requests. The switch has no default branch, so a value outside the four cases leaves both
	/// URLs empty.
	/// </summary>
	public void init()
	{
		// Keeps the controller, its queue and its socket alive across scene loads.
		DontDestroyOnLoad(this);

		Debug.Log("NetworkController.init()");

		requestObjectList = new List<BaseRequestObject>();

		switch (serverSelect)
		{
			case ServerSelect.LocalServer:
				serverUrl = localServer;
				httpServerUrl = localHttpServer;
				break;
			case ServerSelect.Staging:
				serverUrl = stagingServer;
				httpServerUrl = stagingHttpServer;
				break;
			case ServerSelect.Development:
				serverUrl = developmentServer;
				httpServerUrl = developmentHttpServer;
				break;
			case ServerSelect.Production:
				serverUrl = productionServer;
				httpServerUrl = productionHttpServer;
				break;
		}

		Debug.Log("NetworkController.init() Select Staging Server: " + serverSelect);
	}

	/// <summary>
	/// Handlers are bound before Open so the OnOpen callback that sets isInitSuccess is not missed.
	/// Each call builds a new WebSocket without unbinding the previous one's handlers.
	/// </summary>
	private void initWebsocketAndBindingEvent()
	{
		Debug.Log("NetworkController.initWebsocketAndBindingEvent() Server URL: " + serverUrl);
		// An empty serverUrl, as left by init for an unmatched environment, makes the Uri
		// constructor throw here.
		webSocket = new WebSocket(new Uri(serverUrl));
		webSocket.OnOpen += OnSocketOpen;
		webSocket.OnBinary += OnRecieveBinaryData;
		webSocket.OnError += OnSocketError;
		webSocket.OnClosed += OnSocketClose;

		Debug.Log("NetworkController, calling webSocket.Open() after binding event.");
		webSocket.Open();
	}

	/// <summary>
	/// Only logs the close. isInitSuccess stays true, and queued requests are neither failed nor
	/// removed.
	/// </summary>
	private void OnSocketClose(WebSocket webSocket, UInt16 code, string message)
	{
		Debug.Log("webSocket closed: " + code + " , message: " + message);
	}

	/// <summary>
	/// Dispatches only the head. The queue advances when ProcessResponseData or the HTTP failure
	/// branch removes the head and calls back into this method.
	/// </summary>
	private void executeRequest()
	{
		// An empty queue is the normal end of a chain of responses.
		if(requestObjectList.Count == 0)
		{
			return;
		}

		var request = requestObjectList[0];

		// A head that already reports Start status is not sent again, so a repeated call such as a
		// second OnSocketOpen cannot resend it.
		if(request.RequestCurrentStatus == BaseRequestObject.RequestStatus.Start)
		{
			return;
		}

		// Default parameters are added before choosing the transport, so both the WebSocket
		// payload and the HTTP form can carry them.
		request.AddDefaultParameters();

		// Any mode other than WebSocket takes the HTTP path.
		if(request.Mode == BaseRequestObject.RequestMode.WebSocket)
		{
			MakeRequestWithWebsocket(request);
		}
		else
		{
			MakeRequestWithHttp(request);
		}
	}

	private void MakeRequestWithWebsocket(BaseRequestObject request)
	{
		// The payload is serialized before ExecuteRequest runs. The reply arrives later through
		// OnRecieveBinaryData.
		byte[] sendData = NetworkSerialization.Serialize(request.CommunicationData);
		request.ExecuteRequest();

		webSocket.Send(sendData);
	}

	private void MakeRequestWithHttp(BaseRequestObject request)
	{
		request.ExecuteRequest();

		// HttpGet maps to GET; every other non-WebSocket mode, HttpPost included, maps to POST.
		var method = request.Mode == BaseRequestObject.RequestMode.HttpGet
			? BestHTTP.HTTPMethods.Get
			: BestHTTP.HTTPMethods.Post;

		// The full URL is plain concatenation of the selected base URL and the request's relative
		// EndPointUri.
		var httpRequest = new BestHTTP.HTTPRequest(new Uri(httpServerUrl + request.EndPointUri), method,
		(req, response) =>
		{
			// A null response is the failure case. The callback gets false and null data, the head
			// is removed and the next request is sent, so one failed call does not stall the
			// queue.
			if (response == null)
			{
				Debug.Log("HTTP request failed: " + request.EndPointUri);
				if (request.ResultResponse != null)
				{
					request.ResultResponse(false, null);
				}
				requestObjectList.RemoveAt(0);
				executeRequest();
				return;
			}
			Debug.Log("HTTP response: " + response.DataAsText);
			// Any non-null response takes the same path as WebSocket replies whatever its status
			// code, so the JSON success flag alone decides the result.
			ProcessResponseData(response.Data);
		});
		Debug.Log("HTTP Request: " + request.EndPointUri);

		httpRequest.SetHeader("Content-Type", "application/x-www-form-urlencoded; charset=UTF-8");
		// The form is attached for GET as well as POST. Content-Length is computed from the
		// encoded form bytes after AddFields has filled them.
		var formData = new BestHTTP.Forms.HTTPUrlEncodedForm();
		request.AddFields(formData);
		httpRequest.SetForm(formData);
		httpRequest.SetHeader("Content-Length", formData.GetData().Length.ToString());
		httpRequest.Send();

	}

	private void OnSocketError(WebSocket webSocket, Exception ex)
	{
		string errorMsg = string.Empty;

		// A null exception still produces a popup and an OnError call, just with an empty message.
		if (ex != null)
		{
			errorMsg = ex.Message;
		}

		Debug.Log("NetworkController.OnSocketError() Message: " + errorMsg);

		// The popup is spawned on every socket error. The pending head is not removed, so it stays
		// at index 0 of requestObjectList.
		UIManager.inst.SpawnPopup("NetworkErrorPopup");

		if (this.OnError != null)
		{
			this.OnError(errorMsg);
		}
	}

	/// <summary>
	/// Must be called explicitly to connect; nothing in Start opens the socket.
	/// </summary>
	public void StartNewConnection()
	{
		initWebsocketAndBindingEvent();
	}

	private void OnRecieveBinaryData(WebSocket webSocket, byte[] data)
	{
		ProcessResponseData(data);
	}

	/// <summary>
	/// Credits the reply to requestObjectList[0]. This pairing holds only because Request keeps a
	/// single request in flight, and a frame arriving with an empty queue would make the index
	/// throw.
	/// </summary>
	private void ProcessResponseData(byte[] data)
	{
		var request = requestObjectList[0];

		if (request.Mode == BaseRequestObject.RequestMode.WebSocket)
		{
			var parseData = NetworkSerialization.Deserialize(data);

			// The unboxing cast requires IsSuccess in the deserialized values to hold a bool.
			bool isSuccess = (bool)parseData.Values["IsSuccess"];

			Debug.Log(string.Format("Response: {0} - IsSuccess = {1}", parseData.ActionName, isSuccess));

			if (request.ResultResponse != null)
			{
				request.ResultResponse(isSuccess, parseData.Values);
			}
		}
		else
		{
			// HTTP bodies are decoded as UTF-8 and must be a JSON object for JObject.Parse.
			var json = JObject.Parse(System.Text.Encoding.UTF8.GetString(data));

			// Success flag
			JToken successToken;
			bool hasSuccessFlag = json.TryGetValue("success", out successToken);

			// Example: {"success":true} gives true, while {"success":false} or a body without a
			// "success" key gives false.
			bool isSuccess = hasSuccessFlag && (bool)successToken;

			Debug.Log(string.Format("Response: {0} - IsSuccess = {1}", request.EndPointUri, isSuccess));

			if (request.ResultResponse != null)
			{
				request.ResultResponse(isSuccess, json);
			}
		}

		// The head is removed after the callback. A callback that calls Request therefore sees
		// Count 2 and only appends, and the executeRequest below sends that new request once the
		// head is gone.
		requestObjectList.RemoveAt(0);
		executeRequest();
	}

	void OnSocketOpen(WebSocket webSocket)
	{

		Debug.Log("NetworkController.OnSocketOpen() Init success");
		// Opening is the only gate for sending, so from here on both WebSocket and HTTP requests
		// can go out.
		isInitSuccess = true;
		// executeRequest runs before OnNetworkOpen is raised, so a request queued before the open
		// is sent ahead of anything the listeners add.
		executeRequest();
		if(this.OnNetworkOpen != null)
		{
			this.OnNetworkOpen();
		}
	}

	void OnApplicationPause(bool isPaused)
	{
		if (isPaused)
		{
			OnPausedTime = DateTime.Now;
		}
		else
		{
			
			// Example with the default 300: a resume after 301 seconds shows the timeout popup; a
			// resume after exactly 300 seconds does not. The popup appears without closing the
			// socket.
			if ( (DateTime.Now - OnPausedTime).TotalSeconds > sleepTimeoutInSecond )
			{
				var popup = UIManager.inst.SpawnPopup("NetworkErrorPopup") as NetworkErrorPopup;
				popup.TitleText.text = "Session has timed out";
				popup.ButtonText.text = "Restart";
				popup.MessageText.text = "Your session has timed out, please restart the game.";
			}
		}

	}

	#region API

	/// <summary>
	/// The county argument is sent as Country. All other fields map one-to-one onto Params.
	/// </summary>
	public void Register(string facebookId, string uid, string managerName, string clubName, string city, string stadiumName, string nation, string county, BaseRequestObject.ResultCallback callback)
	{
		Debug.Log("NetworkController.Register FBID: " + facebookId + " UID: " + uid + " ClubName: " + clubName + " City: " + city + " StadiumName: " + stadiumName + " Nation: " + nation);

		this.Request(new RegisterRequestObject(new RegisterRequestObject.Params()
			{
				FacebookID = facebookId,
				UID = uid,
				ClubName = clubName,
				ManagerName = managerName,
				City = city,
				StadiumName = stadiumName,
				Nation = nation,
				Country = county,
			}, callback));
	}

	public void GetLeagueData(string facebookId, string uid, BaseRequestObject.ResultCallback callback)
	{
		this.Request(new GetLeagueRequestObject(new GetLeagueRequestObject.Params
			{
			}, callback));
	}

	public void Login(string facebookId, string uid, BaseRequestObject.ResultCallback callback)
	{
		Debug.Log("NetworkController.Login FBID: " + facebookId + " UID: " + uid);
		this.Request(new LoginRequestObject(new LoginRequestObject.Params
			{
				FacebookID = facebookId,
				UID = uid
			}, callback));
	}

	public void IsLangUpdate(string langID, string version, BaseRequestObject.ResultCallback callback)
	{
		Debug.Log("NetworkController.IsLangUpdate langID: " + langID + " version " + version);

		this.Request(new LocalizeRequestObject(new LocalizeRequestObject.Params
			{
				LangID = langID,
				Version = version

			}, callback));
	}

	public void UpdateSquadData(UpdateSquadDataRequestObject.Params data, BaseRequestObject.ResultCallback callback)
	{
		Debug.Log("NetworkController.UpdateSquadData  ...");

		this.Request(new UpdateSquadDataRequestObject(data, callback));
	}

	public void UpdateSquadDataNew(UpdateSquadDataRequestObjectNew.Params data, BaseRequestObject.ResultCallback callback)
	{
		Debug.Log("NetworkController.UpdateSquadData NEW ...");

		this.Request(new UpdateSquadDataRequestObjectNew(data, callback));
	}

	/// <summary>
	/// Tutorial mode uses a separate request type that takes only the callback, so it carries no
	/// parameters of its own.
	/// </summary>
	public void GetFixture(bool forTutorial, BaseRequestObject.ResultCallback callback)
	{
		if (forTutorial)
		{
			this.Request(new TutorialFixtureRequestObject(callback));
		}
		else
		{
			this.Request(new FixtureRequestObject(callback));
		}

	}

	public void GetMatchData(List<Guid> matchIDList, BaseRequestObject.ResultCallback callback)
	{
		this.Request(new GetMatchDataRequestObject(matchIDList, callback));
	}

	/// <summary>
	/// ClubID is read from UserManager when this method is called, not when the request is sent, so
	/// ClubData must already be loaded. The same applies to every API method below that reads
	/// UserManager.
	/// </summary>
	public void GetMatchContraint(Guid matchID, BaseRequestObject.ResultCallback callback)
	{
		this.Request(new GetMatchContraintRequestObject(
			new GetMatchContraintRequestObject.Params(){ 
				MatchID = matchID,
				ClubID = UserManager.Instance.ClubData.ID
			}, callback));
	}
	
	public void ChangeMatchTime(	Guid matchID , DateTime time, 	Guid competitiveID, BaseRequestObject.ResultCallback callback)
	{
		this.Request(new ChangeMatchTimeRequestObject(
			new ChangeMatchTimeRequestObject.Params(){ 
				Time = time,
				MatchID = matchID,
				CompetitiveID = competitiveID
			}, callback));
	}

	/// <summary>
	/// Adapts the raw JSON callback into a typed one. It succeeds only if the transport reports
	/// success and the payload's own IsSuccess is true.
	/// </summary>
	public void GetMatchPreview(Guid matchID, Guid competitiveID, System.Action<bool, MatchPreviewData> callback)
	{
		this.Request(new MatchPreviewRequestObject(
			new MatchPreviewRequestObject.Params(){
				MatchID = matchID,
				CompetitiveID = competitiveID,
			}, (bool success, JObject data) => {
				Debug.Log(success);
				Debug.Log(data);

				// && short-circuits, so a failed call with null data never indexes data. The
				// caller then receives false and default(MatchPreviewData).
				if(success && (bool)data["IsSuccess"]) {
					MatchPreviewData matchPreviewData = data["MatchPreviewData"].ToObject<MatchPreviewData>();
					callback(true, matchPreviewData);
				} else {
					callback(false, default(MatchPreviewData));
				}
			}));
	}


	public void GetPlayerViewData(Guid playerID,Guid clubID, int leagueLevel, BaseRequestObject.ResultCallback callback)
	{
		Request(new GetPlayerViewDataRequestObject(
			new GetPlayerViewDataRequestObject.Params(){ 
				playerID = playerID,
				clubID = clubID,
				leagueLevel = leagueLevel
			}, callback));
	}

	public void GetLeagueStanding(Guid leagueID, BaseRequestObject.ResultCallback callback)
	{
		Request(new GetLeagueStandingRequestObject(
			new GetLeagueStandingRequestObject.Params(){ 
				leagueID = leagueID
			}, callback));
	}

	/// <summary>
	/// matchID and clubID are used only outside tutorial mode.
	/// </summary>
	public void GetMatchRecord(Guid matchID, Guid clubID, bool forTutorial, BaseRequestObject.ResultCallback callback)
	{
		if (forTutorial)
		{
			Request(new GetTutorialMatchRecordRequestObject(callback));
		}
		else
		{
			Request(new GetMatchRecordRequestObject(
				new GetMatchRecordRequestObject.Params()
				{
					matchID = matchID,
					clubID = clubID
				}, callback));
		}

	}

	public void GetMatchReport(Guid matchID, Guid clubID, BaseRequestObject.ResultCallback callback)
	{
		Request(new GetMatchReportRequestObject(matchID, clubID, callback));
	}

	public void TrainPlayers(List<Guid> players, List<string> drills, BaseRequestObject.ResultCallback callback)
	{
		Request(new TrainPlayersRequestObject(
			new TrainPlayersRequestObject.Params()
			{
				ClubID = UserManager.Instance.ClubData.ID,
				Players = players,
				Drills  = drills
			}, callback));
	}

	/// <summary>
	/// User and squad IDs come from UserManager; only the players and pack amounts come from the
	/// caller.
	/// </summary>
	public void UseRestPacks(List<Guid> players, List<int> restPacks, BaseRequestObject.ResultCallback callback)
	{
		Request(new UseRestPackRequestObject(
			new UseRestPackRequestObject.Params()
			{
				UserID = UserManager.Instance.UserData.ID,
				SquadID = UserManager.Instance.SquadData.ID,
				Players = players,
				RestPacks  = restPacks
			}, callback));
	}

	public void UseHealthPacks(List<Guid> players, List<int> days, BaseRequestObject.ResultCallback callback)
	{
		Request(new UseHealthPackRequestObject(
			new UseHealthPackRequestObject.Params()
			{
				UserID = UserManager.Instance.UserData.ID,
				SquadID = UserManager.Instance.SquadData.ID,
				Players = players,
				Days  = days
			}, callback));
	}

	public void UseMoralePacks(List<Guid> players, List<int> moralePacks, BaseRequestObject.ResultCallback callback)
	{
		Request(new UseMoralePackRequestObject(
			new UseMoralePackRequestObject.Params()
			{
				UserID = UserManager.Instance.UserData.ID,
				SquadID = UserManager.Instance.SquadData.ID,
				Players = players,
				MoralePacks  = moralePacks
			}, callback));
	}

    public void ResetPlayersCondition(Guid squadID, BaseRequestObject.ResultCallback callback)
    {
        Request(new ResetPlayerConditionRequestObject(
            new ResetPlayerConditionRequestObject.Params()
            {
                SquadID = squadID
            }, callback));
    }

    /// <summary>
    /// Takes no arguments of its own; the request is scoped to the current user and squad.
    /// </summary>
    public void SpeedUpRestCycle(BaseRequestObject.ResultCallback callback)
	{
		Request(new SpeedUpRestRequestObject(
			new SpeedUpRestRequestObject.Params()
			{
				UserID = UserManager.Instance.UserData.ID,
				SquadID = UserManager.Instance.SquadData.ID
			}, callback));
	}

	public void GetSquadData(Guid squadID, BaseRequestObject.ResultCallback callback)
	{
		Request(new GetSquadRequestObject(
			new GetSquadRequestObject.Params()
			{
				SquadID = squadID
			}, callback));
	}

	public void GetTrainingBonus(Guid squadID, BaseRequestObject.ResultCallback callback)
	{
		Request(new GetTrainingBonusRequestObject(
			new GetTrainingBonusRequestObject.Params()
			{
				SquadID = squadID
			}, callback));
	}

	public void TrainSpeciality(Guid squadID, Guid playerID, Guid speciality, bool pause, BaseRequestObject.ResultCallback callback)
	{
		Request(new TrainSpecialityRequestObject(
			new TrainSpecialityRequestObject.Params()
			{
				SquadID = squadID,
				PlayerID = playerID,
				Speciality = speciality,
				Pause = pause
			}, callback));
	}

	public void TrainRole(Guid squadID, Guid playerID, string role, bool pause, BaseRequestObject.ResultCallback callback)
	{
		Request(new TrainRoleRequestObject(
		        new TrainRoleRequestObject.Params()
		        {
		        	SquadID   = squadID,
		        	PlayerID  = playerID,
		        	Role      = role,
		        	Pause     = pause,
		        }, callback));
	}

	/// <summary>
	/// Passes null as the params; the request type receives only the callback's context.
	/// </summary>
	public void CheckWorldRankWeeklyCalibration(BaseRequestObject.ResultCallback callback)
	{
		this.Request(new CheckWorldRankWeeklyCalibrationRequestObject(null,callback));
	}

	public void PurchaseToken(AndroidPurchaseOrder purchaseOrder, BaseRequestObject.ResultCallback callback)
	{
		this.Request(new PurchaseTokenRequestObject(
			new PurchaseTokenRequestObject.Params()
			{
				purchaseOrder = purchaseOrder
			}, callback));
	}

	/// <summary>
	/// LeagueLevel is filled from the club's current ClubLevel, as in ExtendContract, SellPlayer
	/// and WatchVideoAds.
	/// </summary>
	public void PurchasePackage(string packageName, BaseRequestObject.ResultCallback callback)
	{
		this.Request(new PurchasePackageRequestObject(
			new PurchasePackageRequestObject.Params()
			{
				UserID = UserManager.Instance.UserData.ID,
                PackageName = packageName,
                LeagueLevel = UserManager.Instance.ClubData.ClubLevel
			}, callback));
	}

	/// <summary>
	/// Tutorial mode ignores leagueID and sends empty Params.
	/// </summary>
	public void GetTransferPlayers(Guid leagueID, bool forTutorial, BaseRequestObject.ResultCallback callback)
	{
		if (forTutorial)
		{
			Request(new GetTutorialTransferPlayersRequestzObject(
				new GetTutorialTransferPlayersRequestzObject.Params(), callback));
		}
		else
		{
			Request(new GetTransferPlayerRequestObject(
				new GetTransferPlayerRequestObject.Params()
				{
					LeagueID = leagueID,
				}, callback));
		}
	}

	/// <summary>
	/// The tutorial variant omits LeagueID and sends only the player and club.
	/// </summary>
	public void BuyTransferPlayer(Guid leagueID, Guid playerID, Guid clubID, bool forTutorial, BaseRequestObject.ResultCallback callback)
	{
		if (forTutorial)
		{
			Request(new BuyTutorialTransferPlayerRequestObject(
				new BuyTutorialTransferPlayerRequestObject.Params()
				{
					PlayerID = playerID,
					ClubID = clubID
				}, callback));
		}
		else
		{
			Request(new BuyTransferPlayerRequestObject(
				new BuyTransferPlayerRequestObject.Params()
				{
					LeagueID = leagueID,
					PlayerID = playerID,
					ClubID = clubID
				}, callback));
		}
	}

	/// <summary>
	/// Tutorial mode sends neither playerID nor leagueID.
	/// </summary>
	public void GetTransferPlayerViewData(Guid playerID, Guid leagueID, bool forTutorial, BaseRequestObject.ResultCallback callback)
	{
		if (forTutorial)
		{
			Request(new GetTutorialTransferPlayerViewRequestObject(callback));
		}
		else
		{
			Request(new GetTransferPlayerViewRequestObject(
				new GetTransferPlayerViewRequestObject.Params()
				{
					playerID = playerID,
					leagueID = leagueID,
				}, callback));
		}
	}

	/// <summary>
	/// Tutorial mode sends only MatchID. The normal path also sends competitveID and the current
	/// club ID.
	/// </summary>
	public void GetHomeData(Guid matchID, Guid competitveID, bool forTutorial, BaseRequestObject.ResultCallback callback)
	{
		if (forTutorial)
		{
			Request(new GetTutorialHomeDataRequestObject(new GetTutorialHomeDataRequestObject.Params() { MatchID = matchID }, callback));
		}
		else
		{
			Request(new GetHomeDataRequestObject(new GetHomeDataRequestObject.Params() { MatchID = matchID, CompetitiveID = competitveID, ClubID = UserManager.Instance.ClubData.ID }, callback));
		}
	}

	public void ExtendContract(Guid playerID, BaseRequestObject.ResultCallback callback)
	{
		Request(new ExtendContractRequestObject(				
			new ExtendContractRequestObject.Params()
			{
				UserID = UserManager.Instance.UserData.ID,
				SquadID = UserManager.Instance.SquadData.ID,
				PlayerID = playerID,
                LeagueLevel = UserManager.Instance.ClubData.ClubLevel
			}, callback));
	}

	public void SellPlayer(Guid playerID, BaseRequestObject.ResultCallback callback)
	{
		Request(new SellPlayerRequestObject(				
			new SellPlayerRequestObject.Params()
			{
				UserID = UserManager.Instance.UserData.ID,
				SquadID = UserManager.Instance.SquadData.ID,
				PlayerID = playerID,
                LeagueLevel = UserManager.Instance.ClubData.ClubLevel
			}, callback));
	}

	public void ChangePlayerDetail(Guid playerID, string firstName, string lastName, string nationality, int shirtNumber, BaseRequestObject.ResultCallback callback)
	{
		Request(new ChangePlayerDetailRequestObject(				
			new ChangePlayerDetailRequestObject.Params()
			{
				UserID = UserManager.Instance.UserData.ID,
				SquadID = UserManager.Instance.SquadData.ID,
				PlayerID = playerID,
				FirstName = firstName,
				LastName = lastName,
				Nationality = nationality,
				ShirtNumber = shirtNumber
			}, callback));
	}

	/// <summary>
	/// StadiumName is copied from the current club, so this call keeps the stadium name and changes
	/// only the other fields.
	/// </summary>
	public void ChangeClubDetail(string clubName, string fanClubName, string city, string country, BaseRequestObject.ResultCallback callback)
	{
		Request(new ChangeClubDetailRequestObject(				
			new ChangeClubDetailRequestObject.Params()
			{
				UserID = UserManager.Instance.UserData.ID,
				ClubID = UserManager.Instance.ClubData.ID,
				ClubName = clubName,
				FanClubName = fanClubName,
				City = city,
				Country = country,
				StadiumName = UserManager.Instance.ClubData.StadiumName
			}, callback));
	}

	public void ClaimGiftItem(Guid giftID, BaseRequestObject.ResultCallback callback)
	{
		Request(new ClaimGiftItemRequestObject(				
			new ClaimGiftItemRequestObject.Params()
			{
				GiftID = giftID,
				ClubID = UserManager.Instance.ClubData.ID
			}, callback));
	}

	/// <summary>
	/// Reuses the club-detail request, filling every other field from the current ClubData so that
	/// only the stadium name changes.
	/// </summary>
	public void ChangeStadiumName(string stadiumName, BaseRequestObject.ResultCallback callback)
	{
		var club = UserManager.Instance.ClubData;

		Request(new ChangeClubDetailRequestObject(	
			new ChangeClubDetailRequestObject.Params()
			{
				UserID = UserManager.Instance.UserData.ID,
				ClubID = club.ID,
				ClubName = club.Name,
				FanClubName = club.FanClub,
				City = club.City,
				Country = club.Country,
				StadiumName = stadiumName
			}, callback));
	}

    public void WatchVideoAds(string placementName, BaseRequestObject.ResultCallback callback)
    {
        Request(new WatchVideoAdRequestObject(
            new WatchVideoAdRequestObject.Params()
            {
                UserID = UserManager.Instance.UserData.ID,
                LeagueLevel = UserManager.Instance.ClubData.ClubLevel,
                PlacementName = placementName
            }, callback));
    }

	public void UpdateTutorialCheckPoint(string checkpoint, BaseRequestObject.ResultCallback callback)
	{
		Request(new UpdateTutorialCheckPointRequestObject(
		        new UpdateTutorialCheckPointRequestObject.Params()
		        {
		        	UserID     = UserManager.Instance.UserData.ID,
		        	Milestone = checkpoint
		        }, callback));
	}

	/// <summary>
	/// The whole ClubJerseyData object is passed through in Params; the request object decides how
	/// it is encoded.
	/// </summary>
	public void AddJersey(ClubJerseyData jersey, BaseRequestObject.ResultCallback callback)
	{
		Request(new AddJerseyRequestObject(
			new AddJerseyRequestObject.Params()
			{
				ClubID = UserManager.Instance.ClubData.ID,
				Jersey = jersey
			}, callback));
	}

	public void RemoveJersey(string jerseyID, BaseRequestObject.ResultCallback callback)
	{
		Request(new RemoveJerseyRequestObject(
			new RemoveJerseyRequestObject.Params()
			{
				ClubID = UserManager.Instance.ClubData.ID,
				JerseyID = jerseyID
			}, callback));
	}

	public void SetActiveJersey(string jerseyID, BaseRequestObject.ResultCallback callback)
	{
		Request(new SetActiveJerseyRequestObject(
		        new SetActiveJerseyRequestObject.Params()
		        {
		        	ClubID = UserManager.Instance.ClubData.ID,
		        	JerseyID = jerseyID
		        }, callback));
	}

	/// <summary>
	/// Clubs that have claimed a custom jersey get the regular parts request; others get the
	/// free-parts request. GetEmblemParts uses the same rule with ClaimedCustomEmblem.
	/// </summary>
	public void GetJerseyParts(BaseRequestObject.ResultCallback callback)
	{
		if(UserManager.Instance.ClubData.ClaimedCustomJersey)
		{
			Request(new GetCustomJerseyPartsRequestObject(callback));
		}
		else
		{
			Request(new GetFreeCustomJerseyPartsRequestObject(callback));
		}
	}

	public void GetPremiumJersey(BaseRequestObject.ResultCallback callback)
	{
		Request(new GetPremiumJerseysRequestObject(callback));
	}

	public void AddEmblem(ClubEmblemData emblem, BaseRequestObject.ResultCallback callback)
	{
		Request(new AddEmblemRequestObject(
			new AddEmblemRequestObject.Params()
			{
				ClubID = UserManager.Instance.ClubData.ID,
				Emblem = emblem
			}, callback));
	}

	public void RemoveEmblem(string emblemID, BaseRequestObject.ResultCallback callback)
	{
		Request(new RemoveEmblemRequestObject(
			new RemoveEmblemRequestObject.Params()
			{
				ClubID = UserManager.Instance.ClubData.ID,
				EmblemID = emblemID
			}, callback));
	}

	public void SetActiveEmblem(string emblemID, BaseRequestObject.ResultCallback callback)
	{
		Request(new SetActiveEmblemRequestObject(
		        new SetActiveEmblemRequestObject.Params()
		        {
		        	ClubID = UserManager.Instance.ClubData.ID,
		        	EmblemID = emblemID
		        }, callback));
	}

	public void GetEmblemParts(BaseRequestObject.ResultCallback callback)
	{
		if(UserManager.Instance.ClubData.ClaimedCustomEmblem)
		{
			Request(new GetCustomEmblemPartsRequestObject(callback));
		}
		else
		{
			Request(new GetFreeCustomEmblemPartsRequestObject(callback));
		}
	}

	public void GetPremiumEmblems(BaseRequestObject.ResultCallback callback)
	{
		Request(new GetPremiumEmblemsRequestObject(callback));
	}

    /// <summary>
    /// Defined inside the controller; an HTTP POST to "Season/start" that carries no parameters
    /// beyond the callback.
    /// </summary>
    public class DebugStartSeasonRequestObject : BaseRequestObject
    {
        public DebugStartSeasonRequestObject(ResultCallback callback)
        {
            CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("DebugStartSeason");

            SetupCallback(callback);
        }

        public override RequestMode Mode
        {
            get
            {
                return RequestMode.HttpPost;
            }
        }

        /// <summary>
        /// Relative path that MakeRequestWithHttp appends to httpServerUrl.
        /// </summary>
        public override string EndPointUri
        {
            get
            {
                return "Season/start";
            }
        }
    }

    /// <summary>
    /// HTTP POST to "Season/end"; the endpoint, not the CommunicationData name, is what differs
    /// from the start request.
    /// </summary>
    public class DebugStopSeasonRequestObject : BaseRequestObject
    {
        public DebugStopSeasonRequestObject(ResultCallback callback)
        {
            CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("DebugStartSeason");

            SetupCallback(callback);
        }
        public override RequestMode Mode
        {
            get
            {
                return RequestMode.HttpPost;
            }
        }

        public override string EndPointUri
        {
            get
            {
                return "Season/end";
            }
        }
    }

    public void DebugStartSeason(BaseRequestObject.ResultCallback callback)
    {
        this.Request(new DebugStartSeasonRequestObject(callback));
    }

    public void DebugStopSeason(BaseRequestObject.ResultCallback callback)
    {
        this.Request(new DebugStopSeasonRequestObject(callback));
    }

    /// <summary>
    /// LeagueID is looked up from the club's Competitives entry for CompetitiveType.League when
    /// this method is called.
    /// </summary>
    public void DebugChangeMatchTime(Guid matchID, DateTime newTime, BaseRequestObject.ResultCallback callback)
    {
        this.Request(new DebugChangeMatchTimeRequestObject(new DebugChangeMatchTimeRequestObject.Params()
        {
            ClubID = UserManager.Instance.ClubData.ID,
            LeagueID = UserManager.Instance.ClubData.Competitives[CompetitiveType.League],
            MatchID = matchID,
            NewTime = newTime
        },callback));
   }

    /// <summary>
    /// HTTP POST to "match/changematchscheduletime" that sends the new kickoff time and its IDs as
    /// form fields.
    /// </summary>
    public class DebugChangeMatchTimeRequestObject : BaseRequestObject
    {
        public struct Params
        {
            public Guid LeagueID;
            public Guid ClubID;
            public Guid MatchID;
            public DateTime NewTime;
        }

        /// <summary>
        /// Stored by the constructor and read only when AddFields builds the form.
        /// </summary>
        Params param;
        public DebugChangeMatchTimeRequestObject(Params args, ResultCallback callback)
        {
            CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("ChangeMatchTime");

            this.param = args;

            SetupCallback(callback);
        }
        public override RequestMode Mode
        {
            get
            {
                return RequestMode.HttpPost;
            }
        }

        public override string EndPointUri
        {
            get
            {
                return "match/changematchscheduletime";
            }
        }

        public override void AddFields(BestHTTP.Forms.HTTPFormBase request)
        {
            // Base fields are added first, before the four match-specific fields.
            base.AddFields(request);
            // Month/day/year, then an unpadded 24-hour hour, minutes, seconds and a UTC offset
            // such as "+07:00". The "/" and ":" in a custom format are the current culture's date
            // and time separators.
            request.AddField("Date", string.Format("{0:MM/dd/yyyy H:mm:ss zzz}",param.NewTime));
            request.AddField("MatchID", param.MatchID.ToString());
            request.AddField("LeagueID", param.LeagueID.ToString());
            request.AddField("ClubID", param.ClubID.ToString());
        }
    }

	public void GetTrainingRewards(BaseRequestObject.ResultCallback callback)
	{
		Request(new GetTrainingRewardRequestObject(callback));
	}

	/// <summary>
	/// amount is a double and is passed through unchanged with the reward name.
	/// </summary>
	public void ClaimTrainingReward(string reward, double amount, BaseRequestObject.ResultCallback callback)
	{
		Request(new ClaimTrainingRewardRequestObject(new ClaimTrainingRewardRequestObject.Params
			{
				Reward = reward,
				Amount = amount
			}, callback));
	}

	public void GetDailyRewards(BaseRequestObject.ResultCallback callback)
	{
		Request(new GetDailyRewardsRequestObject(callback));
	}

	public void ClaimDailyRewards(int rewardIndex, BaseRequestObject.ResultCallback callback)
	{
		Request(new ClaimDailyRewardRequestObject(new ClaimDailyRewardRequestObject.Params
			{
				RewardIndex = rewardIndex,
			}, callback));
	}

	public void ClaimCompensateReward(CompensationModel compensationModel, BaseRequestObject.ResultCallback callback)
	{
		Request(new ClaimCompensateRewardRequestObject(compensationModel, callback));
	}
	/// <summary>
	/// The reward dictionary is handed to the request object as is.
	/// </summary>
	public void ClaimFacebookLoginReward(Dictionary<string, double> reward, BaseRequestObject.ResultCallback callback)
	{
		Request(new ClaimFacebookLoginRewardRequestObject(reward, callback));
	}

	public void IsClubNameExist(string clubName, BaseRequestObject.ResultCallback callback)
	{
		Request(new IsClubNameExistRequestObject(clubName, callback));
	}

	public void RegisterTVRight(TVRightOption option, BaseRequestObject.ResultCallback callback)
	{
		Request(new RegisterTVRightRequestObject(
			new RegisterTVRightRequestObject.Params()
			{
				ClubID = UserManager.Instance.ClubData.ID,
				Option = option
			}, callback));
	}

	public void CancelTVRight(BaseRequestObject.ResultCallback callback)
	{
		Request(new CancelTVRightRequestObject(
			new CancelTVRightRequestObject.Params()
			{
				ClubID = UserManager.Instance.ClubData.ID
			}, callback));
	}

	public void RegisterSponsorship(SponsorshipOption option, BaseRequestObject.ResultCallback callback)
	{
		Request(new RegisterSponsorshipRequestObject(
			new RegisterSponsorshipRequestObject.Params()
			{
				ClubID = UserManager.Instance.ClubData.ID,
				Option = option
			}, callback));
	}

	public void ShowTournamentRewardDone(BaseRequestObject.ResultCallback callback)
	{
		Request(new ShowTournamentRewardDoneRequestObject(callback));
	}

	public void AchievementUnlockedNotified(int achievement, BaseRequestObject.ResultCallback callback)
	{
		Request(new AchievementUnlockNotifiedRequestObject(
			new AchievementUnlockNotifiedRequestObject.Params()
			{
				Achievement = achievement
			}, callback));
	}

	public void GetFinancialRecords(BaseRequestObject.ResultCallback callback)
	{
		Request(new GetFinancialRecordRequestObject(callback));
	}

	public void SetActiveSticker(int position, int id, BaseRequestObject.ResultCallback callback)
	{
		Request(new SetActiveStickersRequestObject(
			new SetActiveStickersRequestObject.Params()
			{
				Position = position,
				StickerID = id
			}, callback));
	}

	/// <summary>
	/// Same request as SetActiveSticker; kept as a separate name for callers.
	/// </summary>
	public void SetSticker(int position, int id, BaseRequestObject.ResultCallback callback)
	{
		SetActiveSticker(position, id, callback);
	}
	/// <summary>
	/// Clearing a position is sent as sticker ID 0 at that position.
	/// </summary>
	public void RemoveSticker(int position, BaseRequestObject.ResultCallback callback)
	{
		SetActiveSticker(position, 0, callback);
	}

	/// <summary>
	/// Coroutine that brings the server's sticker positions in line with the stickers dictionary,
	/// one request at a time. Example: current {1:5, 2:7} and target {2:7, 3:9} remove position 1,
	/// skip 2 and set 3 to 9.
	/// </summary>
	public IEnumerator UpdateActiveSticker(Dictionary<int, int> stickers, UnityAction onComplete)
	{

		// One flag shared by every callback lambda; each loop step sets it, sends, and waits for
		// the callback to clear it.
		bool busy;
		UserData userData = UserManager.Instance.UserData;
		Dictionary<int, int> currentStickers = userData.ActiveAchievementSticker;

		// First pass: positions present now but absent from the target are cleared.
		foreach (KeyValuePair<int, int> pair in currentStickers)
		{
			if (stickers.ContainsKey(pair.Key))
			{
				continue;
			}
					busy = true;

					// The success flag is ignored; the callback only releases the wait.
					RemoveSticker(pair.Key, (bool success,  JObject data) => {

						Debug.Log(data);

						busy = false;

					});


					// Resumes once the callback clears busy. If the callback never runs, the
					// coroutine stays suspended here.
					yield return new WaitWhile(()=>busy);

		}

		foreach (KeyValuePair<int, int> pair in stickers)
		{
			// Second pass: a position is sent only if it is new or its sticker ID differs from the
			// current one.
			if (currentStickers.ContainsKey(pair.Key) && currentStickers[pair.Key] == pair.Value)
			{
				continue;
			}


			busy = true;
			SetSticker(pair.Key, pair.Value , (bool success,  JObject data) => {

				Debug.Log(data);
				busy = false;

			});


					yield return new WaitWhile(()=>busy);


		}

		// Replaces the cached dictionary with the caller's object whatever the per-request results
		// were, then calls onComplete.
		userData.ActiveAchievementSticker = stickers;
		onComplete();
	}

	public void GetClubComparisonInfo(Guid club, Guid opponentClub, BaseRequestObject.ResultCallback callback)
	{
		Request(new GetClubCompareRequestObject(
			new GetClubCompareRequestObject.Params()
			{
				ClubID = club,
				OpponentClubID = opponentClub
			}, callback));
	}

	/// <summary>
	/// Sends the facility type together with the current club ID.
	/// </summary>
	public void UpgradeFacility(FacilityType facility, BaseRequestObject.ResultCallback callback)
	{
		Request(new UpgradeFacilityRequestObject(
			new UpgradeFacilityRequestObject.Params()
			{
				facilityType = facility
				,clubID = UserManager.Instance.ClubData.ID
			}, callback));
	}
	/// <summary>
	/// Takes only the callback; no facility or club is passed in.
	/// </summary>
	public void RushFacility(BaseRequestObject.ResultCallback callback)
	{
		Request(new RushFaciliyRequestObject(callback));
	}

	public void CheckUpgradeFacility(BaseRequestObject.ResultCallback callback)
	{
		Request(new CheckUpgradeFacilityRequestObject(callback));
	}

	public void CheckFacilityReward(BaseRequestObject.ResultCallback callback)
	{
		Request(new CheckFacilityRewardRequestObject(callback));
	}

	/// <summary>
	/// Both dictionaries are keyed by competition type and passed through unchanged with the club
	/// ID.
	/// </summary>
	public void SetTicketPrice(Dictionary<CompetitiveType, int> ticketPrice, Dictionary<CompetitiveType, int> winBonus, BaseRequestObject.ResultCallback callback)
	{
		Request(new SetTicketPriceRequestObject(
			new SetTicketPriceRequestObject.Params()
			{
				clubID = UserManager.Instance.ClubData.ID,
				ticketPrice = ticketPrice,
				winBonus = winBonus
			}, callback));
	}

	/// <summary>
	/// isTutorialMatch comes from MatchDataManager's current live match, so live match data must
	/// exist when this is called.
	/// </summary>
	public void ConfirmLiveMatch(BaseRequestObject.ResultCallback callback)
	{
		Request(new ConfirmLiveMatchRequestObject(
			new ConfirmLiveMatchRequestObject.Params()
			{
				clubID = UserManager.Instance.ClubData.ID,
				squadID = UserManager.Instance.SquadData.ID,
				isTutorialMatch = MatchDataManager.Instance.CurrentLiveMatchData.isTutorialMatch
			}, callback));
	}

	/// <summary>
	/// Registers the given player IDs for the current club; GetRegisterPromoterCost takes the same
	/// list.
	/// </summary>
	public void RegisterPromoter(List<Guid> players, BaseRequestObject.ResultCallback callback)
	{
		Request(new RegisterPromoterRequestObject(
			new RegisterPromoterRequestObject.Params
			{
				ClubID = UserManager.Instance.ClubData.ID,
				PlayerIDs = players
			}, callback));
	}

	public void UnregisterPromoter(BaseRequestObject.ResultCallback callback)
	{
		Request(new UnregisterPromoterRequestObject(
			new UnregisterPromoterRequestObject.Params
			{
				ClubID = UserManager.Instance.ClubData.ID
			}, callback));
	}

	public void GetPromoterData(BaseRequestObject.ResultCallback callback)
	{
		Request(new GetPromoterDataRequestObject(callback));
	}

	public void GetAvailablePromoterSlot(BaseRequestObject.ResultCallback callback)
	{
		Request(new GetAvailablePromoterSlotRequestObject(callback));
	}

	public void GetRegisterPromoterCost(List<Guid> players, BaseRequestObject.ResultCallback callback)
	{
		Request(new GetRegisterPromoterCostRequestObject(
			new GetRegisterPromoterCostRequestObject.Params
			{
				ClubID = UserManager.Instance.ClubData.ID,
				Players = players
			}, callback));
	}

	public void GetLeaderboard(BaseRequestObject.ResultCallback callback)
	{
		Request(new GetLeaderboard(callback));
	}

	public void GetCupLobbyInfo(BaseRequestObject.ResultCallback callback)
	{
		Request(new GetCupLobbyInfoRequestObject(
			new GetCupLobbyInfoRequestObject.Params
			{
				ClubID = UserManager.Instance.ClubData.ID
			}, callback));
	}

	public void GetCupActivityFeed(BaseRequestObject.ResultCallback callback)
	{
		Request(new GetCupFeedActivityRequestObject(callback));
	}

	public void RequestCupOpponent(Guid cupID, BaseRequestObject.ResultCallback callback)
	{
		Request(new RequestCupOpponentRequestObject(
			new RequestCupOpponentRequestObject.Params
			{
				ClubID = UserManager.Instance.ClubData.ID,
				CupID = cupID
			}, callback));
	}

	/// <summary>
	/// Sends the caller's MatchData with the cup and club IDs; isSkipLiveMatch is passed through
	/// unchanged.
	/// </summary>
	public void RequestNewCupGame(MatchData matchData, Guid cupID, bool isSkipLiveMatch, BaseRequestObject.ResultCallback callback)
	{
		Request(new RequestNewCupGameRequestObject(
			new RequestNewCupGameRequestObject.Params
			{
				ClubID = UserManager.Instance.ClubData.ID,
				CupID = cupID,
				MatchData = matchData,
				IsSkipLiveMatch = isSkipLiveMatch
			}, callback));
	}

	public void GetCupLeaderboard(Guid cupID, BaseRequestObject.ResultCallback callback)
	{
		Request(new GetCupLeaderboardRequestObject(
			new GetCupLeaderboardRequestObject.Params
			{
				CupID = cupID,
			}, callback));
	}

	public void ClaimCupReward(Guid rewardID, BaseRequestObject.ResultCallback callback)
	{
		Request(new ClaimCupRewardRequestObject(
			new ClaimCupRewardRequestObject.Params
			{
				ClubID = UserManager.Instance.ClubData.ID,
				RewardID = rewardID
			}, callback));
	}

    /// <summary>
    /// Same parameter shape as ClaimCupReward, but a different request type.
    /// </summary>
    public void ClaimCupDailyReward(Guid rewardID, BaseRequestObject.ResultCallback callback)
    {
        Request(new ClaimCupDailyRewardRequestObject(
            new ClaimCupDailyRewardRequestObject.Params
            {
                ClubID = UserManager.Instance.ClubData.ID,
                RewardID = rewardID
            }, callback));
    }

	#endregion

}
