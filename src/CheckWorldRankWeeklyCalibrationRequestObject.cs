/*
 * Builds a request with no values under the action name "CheckWorkRankWeeklyCalibration", and
 * stores the callback that receives the reply.
 */
using System;

public class CheckWorldRankWeeklyCalibrationRequestObject : BaseRequestObject
{
    public CheckWorldRankWeeklyCalibrationRequestObject(UnityEngine.Object args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("CheckWorkRankWeeklyCalibration");
        SetupCallback(callback);
    }
}
