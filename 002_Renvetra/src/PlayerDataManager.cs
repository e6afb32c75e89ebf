using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The player's balances and flags from the server, and the energy used per day on this device.
/// The Update methods take a server reply; a field missing from the reply leaves its value as it
/// was.
/// </summary>
public static class PlayerDataManager
{
    /// <summary>
    /// Null until the first reply has been read.
    /// </summary>
    public static PlayerData Data;
    public static EnergyHistory EnergyHistory;

    public static void LoadPlayerData(UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
    {
        APIConnector.Instance.API.PlayerData(StaticData.PLAYER_ID, onSuccess, onFail);
    }

    /// <summary>
    /// Reads a user_data reply, whose fields are named as PlayerData's.
    /// </summary>
    public static void UpdateData(JObject obj)
    {
        if (Data == null)
        {
            Data = new PlayerData();
        }
        JsonConvert.PopulateObject(obj.ToString(), Data);
    }

    public static void LoadEnergy(UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
    {
        APIConnector.Instance.API.GetEnergy(StaticData.PLAYER_ID, onSuccess, onFail);
    }

    /// <summary>
    /// Reads the energy of a reply: count, cooldown (seconds), FreeEnergy, PaidEnergy.
    /// </summary>
    public static void UpdateEnergy(JObject obj)
    {
        if (Data == null)
        {
            Data = new PlayerData();
        }
        Read(obj, "count", ref Data.Energy);
        Read(obj, "cooldown", ref Data.CoolDown);
        Read(obj, "FreeEnergy", ref Data.FreeEnergy);
        Read(obj, "PaidEnergy", ref Data.PaidEnergy);
    }

    /// <summary>
    /// Asks the server for the gem balance and keeps it; a failure keeps the old balance.
    /// </summary>
    public static void LoadGem()
    {
        APIConnector.Instance.API.GetGem(StaticData.PLAYER_ID, UpdateGem, (errCode, msg) =>
        {
            Debug.Log("Failed to load gem: " + errCode + " " + msg);
        });
    }

    /// <summary>
    /// Reads the gems of a reply: Gem, FreeGem, PaidGem.
    /// </summary>
    public static void UpdateGem(JObject obj)
    {
        if (Data == null)
        {
            Data = new PlayerData();
        }
        Read(obj, "Gem", ref Data.Gem);
        Read(obj, "FreeGem", ref Data.FreeGem);
        Read(obj, "PaidGem", ref Data.PaidGem);
    }

    /// <summary>
    /// Reads both balances of a reply that credits a reward or a purchase.
    /// </summary>
    public static void UpdateGemEnergy(JObject obj)
    {
        UpdateGem(obj);
        UpdateEnergy(obj);
    }

    public static void SetAds(int progress, int max)
    {
        Data.RewardedAdsProgress = progress;
        Data.MaxRewardedAds = max;
    }

    /// <summary>
    /// Reads the history from local storage; the first time, it starts one from now and saves it.
    /// </summary>
    public static void LoadEnergyHistory()
    {
        string json = LocalStorageRepository.GetString(Constant.ENERGY_HISTORY, string.Empty);
        if (!string.IsNullOrEmpty(json))
        {
            EnergyHistory = JsonConvert.DeserializeObject<EnergyHistory>(json);
        }

        if (EnergyHistory == null || string.IsNullOrEmpty(EnergyHistory.FirstLogin))
        {
            EnergyHistory = new EnergyHistory();
            EnergyHistory.FirstLogin = DateTime.UtcNow.ToString("s");
            SaveEnergyHistory();
        }
        if (EnergyHistory.UsedEnergy == null)
        {
            EnergyHistory.UsedEnergy = new Dictionary<int, int>();
        }
    }

    /// <summary>
    /// Adds one to the energy used today.
    /// </summary>
    public static void AddUseEnergy()
    {
        int day = MyAnalytics.GetCurrDay();
        int used;
        EnergyHistory.UsedEnergy.TryGetValue(day, out used);
        EnergyHistory.UsedEnergy[day] = used + 1;
        SaveEnergyHistory();
    }

    /// <summary>
    /// Reports the energy used on each day that has ended, then forgets those days; today is kept
    /// until it is over.
    /// </summary>
    public static void SendHistory()
    {
        int today = MyAnalytics.GetCurrDay();
        var sent = new List<int>();
        foreach (var day in EnergyHistory.UsedEnergy)
        {
            if (day.Key < today)
            {
                MyAnalytics.SendEnergyPerDay(day.Key, day.Value);
                TopazAnalytics.SendEnergyPerDay(day.Key, day.Value);
                sent.Add(day.Key);
            }
        }

        if (sent.Count > 0)
        {
            sent.ForEach(day => EnergyHistory.UsedEnergy.Remove(day));
            SaveEnergyHistory();
        }
    }

    private static void SaveEnergyHistory()
    {
        LocalStorageRepository.SetString(Constant.ENERGY_HISTORY, JsonConvert.SerializeObject(EnergyHistory));
    }

    private static void Read(JObject obj, string key, ref int value)
    {
        if (obj[key] != null && obj[key].Type != JTokenType.Null)
        {
            value = (int)obj[key];
        }
    }

    private static void Read(JObject obj, string key, ref float value)
    {
        if (obj[key] != null && obj[key].Type != JTokenType.Null)
        {
            value = (float)obj[key];
        }
    }
}
