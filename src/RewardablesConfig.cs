/*
 * Coin rewards by code: the coin bundles of the shop and the coins of a watched video
 * (adsfreecoinbutton). UserDataManager.EarnCoinByRewardable adds the coins of a code; an unknown
 * code answers null.
 */
using System;
using UnityEngine;

public class RewardablesConfig : ScriptableObject
{
    public RewardableConfig[] rewardables = new RewardableConfig[0];

    public RewardableConfig GetRewardableConfigByCode(string code)
    {
        for (int i = 0, c = rewardables.Length; i < c; i++)
        {
            if (rewardables[i].code == code)
            {
                return rewardables[i];
            }
        }
        return null;
    }
}

[Serializable]
public class RewardableConfig
{
    public string code;
    public int coins;
}
