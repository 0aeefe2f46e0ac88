using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the token purchases the store has charged for until the server has credited them. Purchaser
/// adds a purchase before sending it and removes it once the server answers; whatever is left (the
/// app closed or the request failed) is sent again by StartReportingTransaction, for the user who
/// bought it. The list lives in a file under persistentDataPath.
/// </summary>
public static class IAPSaveHelper
{
    [Serializable]
    private class Transaction
    {
        public Guid userID;
        public string transactionID;
        public int tokenAmount;
        public AndroidPurchaseOrder purchaseOrder;
    }

    private static List<Transaction> transactions = new List<Transaction>();
    private static bool isReporting;

    public static bool IsInitialized { get; private set; }

    private static string FolderPath { get { return Path.Combine(Application.persistentDataPath, "IAP"); } }
    private static string FilePath { get { return Path.Combine(FolderPath, "transactions.dat"); } }

    /// <summary>
    /// Loads the purchases still waiting from disk.
    /// </summary>
    public static void Initialize()
    {
        object loaded = null;
        transactions = SaveHelper.IsFileExist(FilePath) && SaveHelper.TryLoad(FilePath, out loaded) && loaded is List<Transaction>
            ? (List<Transaction>)loaded
            : new List<Transaction>();
        IsInitialized = true;
        Debug.Log("IAPSaveHelper: " + transactions.Count + " purchase(s) waiting to be reported.");
    }

    /// <summary>
    /// The token count a SKU sells, the number that ends it ("...token.14" sells 14); 0 if none.
    /// </summary>
    public static int GetTokenAmountUsingSKU(string sku)
    {
        int amount;
        string last = string.IsNullOrEmpty(sku) ? string.Empty : sku.Substring(sku.LastIndexOf('.') + 1);
        if (int.TryParse(last, out amount))
            return amount;

        Debug.LogWarning("IAPSaveHelper: no token amount in SKU " + sku);
        return 0;
    }

    public static void AddTransaction(Guid userID, string transactionID, int tokenAmount, AndroidPurchaseOrder purchaseOrder)
    {
        RemoveTransaction(transactionID);
        transactions.Add(new Transaction
        {
            userID = userID,
            transactionID = transactionID,
            tokenAmount = tokenAmount,
            purchaseOrder = purchaseOrder
        });
    }

    public static void RemoveTransaction(string transactionID)
    {
        transactions.RemoveAll(t => t.transactionID == transactionID);
    }

    public static void SaveChangesToDisk()
    {
        SaveHelper.TrySave(FolderPath, FilePath, transactions);
    }

    /// <summary>
    /// Sends the current user's waiting purchases to the server one after another; each one the
    /// server takes is dropped from the file and its tokens shown in the top menu.
    /// </summary>
    public static void StartReportingTransaction()
    {
        if (!IsInitialized || isReporting)
            return;

        Guid userID = Singleton<UserManager>.Instance.UserData.ID;
        Queue<Transaction> toReport = new Queue<Transaction>(transactions.FindAll(t => t.userID == userID));
        if (toReport.Count == 0)
            return;

        isReporting = true;
        ReportNext(toReport);
    }

    private static void ReportNext(Queue<Transaction> toReport)
    {
        if (toReport.Count == 0)
        {
            isReporting = false;
            return;
        }

        Transaction transaction = toReport.Dequeue();
        NetworkController.Instance.PurchaseToken(transaction.purchaseOrder, (success, data) =>
        {
            if (success)
            {
                Debug.Log("IAPSaveHelper: reported purchase " + transaction.transactionID + " of " + transaction.tokenAmount + " tokens.");
                RemoveTransaction(transaction.transactionID);
                SaveChangesToDisk();
                Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, true);
            }
            else
            {
                Debug.LogWarning("IAPSaveHelper: purchase " + transaction.transactionID + " not taken yet, kept for the next start.");
            }
            ReportNext(toReport);
        });
    }
}
