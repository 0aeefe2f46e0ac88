/*
 * Models a store purchase order and sends it as a PurchaseToken request: the order can log itself
 * with its token masked and report whether all its fields are filled.
 */
using System;

using NetworkCommunicationData;

[Serializable]
public class AndroidPurchaseOrder
{
    public string orderId;
    public string productId;
    public string packageName;
    public long purchaseTime;
    public short purchaseState;
    public string developerPayload;
    public string purchaseToken;

    public void LogData()
    {
        // The token itself never reaches the log; a non-empty token prints as "***" and a null or
        // empty one as an empty string.
        UnityEngine.Debug.Log("AndroidPurchaseOrder: \n{\n  orderId: " + orderId
            + "\n productId: " + productId
            + "\n packageName: " + packageName
            + "\n purchaseTime: " + purchaseTime
            + "\n purchaseState: " + purchaseState
            + "\n developerPayload: " + developerPayload
            + "\n purchaseToken: " + (System.String.IsNullOrEmpty(purchaseToken) ? "" : "***") + "\n}");
    }

    public bool IsValid
    {
        get
        {
            // Example: an order with every string filled, purchaseTime 1 and purchaseState 0 is
            // valid, but purchaseState -1, purchaseTime 0 or any null or empty string makes it
            // invalid.
            return !System.String.IsNullOrEmpty(orderId) 
                && !System.String.IsNullOrEmpty(productId)
                && !System.String.IsNullOrEmpty(packageName)
                && purchaseTime > 0
                && purchaseState >= 0
                && !System.String.IsNullOrEmpty(developerPayload)
                && !System.String.IsNullOrEmpty(purchaseToken);
        }
    }
}

public class PurchaseTokenRequestObject : BaseRequestObject
{
    public PurchaseTokenRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("PurchaseToken");
        // purchaseOrder must not be null, since productId is read from it here; the whole order
        // then follows under PurchasedOrder.
        CommunicationData.AddValueData("SKU", args.purchaseOrder.productId);
        CommunicationData.AddValueData("PurchasedOrder", args.purchaseOrder);
        SetupCallback(callback);
    }

    public struct Params
    {
        // 영수증 정보
        public AndroidPurchaseOrder purchaseOrder;
    }
}
