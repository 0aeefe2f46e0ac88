/*
 * Base for all request objects: each subclass constructor fills CommunicationData with an action
 * name and keyed values, then registers a ResultCallback. Status starts at Idle on construction,
 * becomes Start when ExecuteRequest is called, and becomes Finish in RecieveResponse.
 * RecieveResponse reads the reply's IsSuccess field as a boolean and hands it, together with the
 * whole reply, to the stored callback. Mode defaults to WebSocket and EndPointUri to a placeholder
 * text; subclasses override these.
 */
using BestHTTP.Forms;
using Newtonsoft.Json.Linq;

public abstract class BaseRequestObject
{
    public delegate void ResultCallback(bool success, JObject data);
    private const string IS_SUCCESS_FIELD = "IsSuccess";

    protected BaseRequestObject()
    {
        RequestCurrentStatus = RequestStatus.Idle;
    }

    public enum RequestStatus
    {
        Idle,
        Start,
        Finish
    }

    public RequestStatus RequestCurrentStatus { get; protected set; }

    public enum RequestMode
    {
        WebSocket,
        HttpGet,
        HttpPost,
    }

    public virtual RequestMode Mode
    {
        get
        {
            return RequestMode.WebSocket;
        }
    }

    public virtual string EndPointUri
    {
        get
        {
            return "<not set>";
        }
    }

    public NetworkCommunicationData.NetworkCommunicationModel CommunicationData { get; protected set; }
    public ResultCallback ResultResponse { get; private set; }
    public string ActionName
    {
        get
        {
            return this.CommunicationData.ActionName;
        }
    }

    public void SetupCallback(ResultCallback callback)
    {
        this.ResultResponse = callback;
    }

    public void AddDefaultParameters()
    {
        // The user ID is added only when both the manager instance and its user data exist;
        // otherwise the request is sent without it.
        if (Singleton<UserManager>.Instance != null && Singleton<UserManager>.Instance.UserData != null)
            CommunicationData.AddValueData("default_userID", Singleton<UserManager>.Instance.UserData.ID);
    }

    public void ExecuteRequest()
    {
        RequestCurrentStatus = RequestStatus.Start;
    }

    public void RecieveResponse(JObject responseDataModel)
    {
        var isSuccess = (bool) responseDataModel[IS_SUCCESS_FIELD];
        // Status is set to Finish before the callback runs, so code inside the callback already
        // sees the request as finished.
        RequestCurrentStatus = RequestStatus.Finish;
        ResultResponse.Invoke(isSuccess, responseDataModel);
    }

    public virtual void AddFields(HTTPFormBase request)
    {
        request.AddField("default_userID", Singleton<UserManager>.Instance.UserData.ID.ToString());
    }
}
