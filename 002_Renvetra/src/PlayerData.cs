/*
 * Plain holder for a player's energy and gem counts, social follow and purchase flags, ad progress
 * and server time, with no behaviour.
 */
using System;

public class PlayerData
{
    public int Energy;
    public int Gem;
    public int FreeEnergy;
    public int PaidEnergy;
    public int FreeGem;
    public int PaidGem;
    public float CoolDown;
    public bool HasFollowFB;
    public bool HasFollowIG;
    public bool HasBuyIAP;
    public bool ShowForceAds;
    public DateTime TimeServer;
    public float NextLogin = 0f;
    public int RewardedAdsProgress;
    public int MaxRewardedAds;
}
