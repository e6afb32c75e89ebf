/*
 * Serializable reward entries, each a type and an amount, plus a list wrapper for them.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VoucherReward{
    public int Type;
    public int Num;
}

[System.Serializable]
public class VoucherRewardsList{
    public List<VoucherReward> Reward;
}
