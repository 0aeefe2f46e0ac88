/*
 * Builds the SetActiveAchievementSticker request from two ints, a position and a sticker ID, then
 * registers the callback that receives the result.
 */
using UnityEngine;
using NetworkCommunicationData;

public class SetActiveStickersRequestObject : BaseRequestObject
{
    public SetActiveStickersRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("SetActiveAchievementSticker");
        CommunicationData.AddValueData("Position", args.Position);
        CommunicationData.AddValueData("StickerID", args.StickerID);
        SetupCallback(callback);
    }

    public struct Params
    {
        /// <summary>
        /// Both ints default to 0 when unset.
        /// </summary>
        public int Position;
        public int StickerID;
    }
}
