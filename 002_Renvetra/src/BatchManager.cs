/*
 * Queues bookmark progress and in-app purchase records in local storage and uploads them to the
 * server in a fixed chain. ProcessBatch first sends the current player's bookmark batch, then a
 * pending purchase receipt, then stored failed-purchase reports one at a time. Each step is
 * started from the previous step's success callback. The callbacks passed to ProcessBatch are kept
 * in static fields and called by whichever step ends the chain. LoadLocalBatch must run before
 * ProcessBatch, because the chain dereferences Batch, IAPBatch and IAPFails without creating them.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

public static class BatchManager
{
    /// <summary>
    /// Pending bookmark records, persisted as JSON under "ds_batchdata".
    /// </summary>
    public static LocalBatch Batch;
    /// <summary>
    /// Holds at most one pending purchase; an empty IapId means nothing is pending.
    /// </summary>
    public static IAPBatch IAPBatch;
    public static IAPFails IAPFails;

    /// <summary>
    /// Set on each ProcessBatch call and shared by every later step, so a second ProcessBatch
    /// before the first finishes replaces the callbacks for both.
    /// </summary>
    private static UnityAction _onSuccess;
    private static UnityAction<int, string> _onFail;

    /// <summary>
    /// Creates empty holders first so each field is non-null when storage is empty, then replaces
    /// each with its stored JSON when present.
    /// </summary>
    public static void LoadLocalBatch()
    {
        if(Batch == null)
        {
            Batch = new LocalBatch();
        }

        if(IAPBatch == null)
        {
            IAPBatch = new IAPBatch();
        }

        if(IAPFails == null)
        {
            IAPFails = new IAPFails();
        }

        string json = LocalStorageRepository.GetString("ds_batchdata", string.Empty);
        if(!string.IsNullOrEmpty(json))
            Batch = JsonConvert.DeserializeObject<LocalBatch>(json);

        // Stored JSON may lack the list, and AddBatch and ProcessBatch use it directly.
        if(Batch.BatchList == null)
        {
            Batch.BatchList = new List<BookmarkData>();
        }

        json = LocalStorageRepository.GetString("ds_iapbatch", string.Empty);
        if (!string.IsNullOrEmpty(json))
            IAPBatch = JsonConvert.DeserializeObject<IAPBatch>(json);

        json = LocalStorageRepository.GetString("ds_failiap", string.Empty);
        if (!string.IsNullOrEmpty(json))
            IAPFails = JsonConvert.DeserializeObject<IAPFails>(json);
    }

    public static void ProcessBatch(UnityAction onSuccess, UnityAction<int, string> onFail)
    { 
        List<string> dataList = new List<string>();

        // Only non-null entries for the current StaticData.PLAYER_ID are serialized for upload.
        for(int i = 0; i < Batch.BatchList.Count; i++)
        {
            if(Batch.BatchList[i] != null && Batch.BatchList[i].PlayerId == StaticData.PLAYER_ID)
                dataList.Add(JsonConvert.SerializeObject(Batch.BatchList[i]));
        }

        _onSuccess = onSuccess;
        _onFail = onFail;

        // Check if no Batch Data
        if(dataList == null || dataList.Count == 0)
        {
            // Either no IAP Batch, Either no Fail IAP
            if(string.IsNullOrEmpty(IAPBatch.IapId) && !IAPFails.HasItem())
            {
                // With nothing to send, this finishes through the normal success path, which still
                // clears and saves the batch list before calling onSuccess.
                SuccessSaveBatch(null);

                return;
            }
        }

        // Save Batch
        if (dataList != null && dataList.Count > 0)
        {
            // The bookmark upload goes first; SuccessSaveBatch then moves on to the purchase and
            // the fail reports.
            APIConnector.Instance.API.SaveBatchState(StaticData.PLAYER_ID, dataList, SuccessSaveBatch, onFail);
        }
        // Purchase IAP
        else if(!string.IsNullOrEmpty(IAPBatch.IapId))
        {
            APIConnector.Instance.API.PurchaseIAP(IAPBatch.PlayerId, IAPBatch.IapId, IAPBatch.Receipt, SuccessIAPBatch, FailedIAPBatch);
        }
        // Send Fail IAP
        else
        {
            SendFailBatch();
        }

    }

    /// <summary>
    /// Loads storage on demand, then appends and saves at once so the record survives a restart
    /// before upload.
    /// </summary>
    public static void AddBatch(BookmarkData data)
    {
        if(Batch == null)
        {
            LoadLocalBatch();
        }

        Batch.BatchList.Add(data);

        SaveLocalBatch();
    }

    /// <summary>
    /// Runs after a successful bookmark upload, or directly when there was nothing to send. It
    /// clears every entry in the list and then picks the next step: onSuccess when nothing else is
    /// pending, otherwise the purchase, otherwise the fail reports.
    /// </summary>
    private static void SuccessSaveBatch(JObject obj)
    {
        Batch.BatchList.Clear();

        SaveLocalBatch();

        if ((IAPBatch == null || string.IsNullOrEmpty(IAPBatch.IapId)) && !IAPFails.HasItem())
        {
            // Save Success
            _onSuccess.Invoke();
        }
        // Purchase IAP
        else if (IAPBatch != null && !string.IsNullOrEmpty(IAPBatch.IapId))
        {
            APIConnector.Instance.API.PurchaseIAP(IAPBatch.PlayerId, IAPBatch.IapId, IAPBatch.Receipt, SuccessIAPBatch, FailedIAPBatch);
        }
        // Send Fail IAP
        else
        {
            SendFailBatch();
        }
    }

    public static void SaveLocalBatch()
    {
        string json = JsonConvert.SerializeObject(Batch);

        LocalStorageRepository.SetString("ds_batchdata", json);
    }

    /// <summary>
    /// Copies the fields into the existing IAPBatch instead of keeping data, so IAPBatch must
    /// already exist.
    /// </summary>
    public static void AddIAPBatch(IAPBatch data)
    {
        IAPBatch.IapId = data.IapId;
        IAPBatch.PlayerId = data.PlayerId;
        IAPBatch.Receipt = data.Receipt;

        string json = JsonConvert.SerializeObject(data);
        LocalStorageRepository.SetString("ds_iapbatch", json);
    }

    /// <summary>
    /// Only IapId is cleared, since an empty IapId is what the chain reads as no pending purchase.
    /// </summary>
    public static void RemoveIAPBatch()
    {
        IAPBatch.IapId = string.Empty;
        LocalStorageRepository.SetString("ds_iapbatch", string.Empty);
    }

    /// <summary>
    /// On a confirmed purchase the record is dropped from memory and storage before the fail
    /// reports are sent.
    /// </summary>
    private static void SuccessIAPBatch(JObject obj)
    {
        // Clear IAP Batch
        IAPBatch.IapId = string.Empty;
        IAPBatch.Receipt = string.Empty;

        LocalStorageRepository.SetString("ds_iapbatch", string.Empty);

        SendFailBatch();
    }

    private static void FailedIAPBatch(int errCode, string msg)
    {
        // These two codes end the chain through onFail and keep the purchase pending for a later
        // ProcessBatch; any other code drops the purchase and continues with the fail reports.
        if(errCode == 9999 || errCode == 2001)
        {
            // Delegate Error Iap
            _onFail.Invoke(errCode, msg);
        }
        // Else Just Failed
        else
        {
            // Clear IAP Batch
            IAPBatch.IapId = string.Empty;
            LocalStorageRepository.SetString("ds_iapbatch", string.Empty);

            SendFailBatch();
        }
    }

    #region Fail IAP

    /// <summary>
    /// Creates the holder and its list on demand, so this works before LoadLocalBatch; each item is
    /// saved at once.
    /// </summary>
    public static void AddFailIAP(FailIAPItem item)
    {
        if(IAPFails == null)
        {
            IAPFails = new IAPFails();
        }

        if(IAPFails.Fails == null)
        {
            IAPFails.Fails = new List<FailIAPItem>();
        }

        IAPFails.Fails.Add(item);

        SaveLocalFail();
    }

    private static void SaveLocalFail()
    {
        string json = JsonConvert.SerializeObject(IAPFails);

        LocalStorageRepository.SetString("ds_failiap", json);
    }

    /// <summary>
    /// Sends only the first stored item; SuccessFailBatch removes it, saves and calls back here.
    /// Items therefore go out one at a time in insertion order until onSuccess fires. For example,
    /// three items make three server calls and then onSuccess.
    /// </summary>
    private static void SendFailBatch()
    {
        if(!IAPFails.HasItem())
            _onSuccess.Invoke();
        else
            APIConnector.Instance.API.FailedPurchaseIAP(IAPFails.Fails[0].PlayerId, IAPFails.Fails[0].Item.Definition.IapID,
                                              IAPFails.Fails[0].Item.Transaction.Receipt, IAPFails.Fails[0].FailureReason,
                                              SuccessFailBatch, ErrorFailBatch);
    }

    private static void SuccessFailBatch(JObject obj)
    {
        IAPFails.Fails.RemoveAt(0);
        SaveLocalFail();
        SendFailBatch();
    }

    /// <summary>
    /// A failed report stops the chain; that item and later ones stay stored for the next
    /// ProcessBatch.
    /// </summary>
    private static void ErrorFailBatch(int errCode, string msg)
    {
        _onFail.Invoke(errCode, msg);
    }

    #endregion

}

public class LocalBatch
{
    public List<BookmarkData> BatchList;
}
