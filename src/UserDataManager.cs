/*
 * Keeps the player's coins, scores, unlocks and equipped items, backed by SaveCore. Awake loads
 * the unlock, equip and overall-result objects. Each unlock or equip method changes the in-memory
 * object and then saves the whole object back, while Coin, LifetimeSession and BestScore read and
 * write SaveCore directly. The data classes below store unlocked codes as a list with a
 * comma-joined string form, and MaskInt holds game values XOR-masked in memory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserDataManager : Singleton<UserDataManager>
{
	public OverallResultData overallResult = new OverallResultData();
	public SessionResultData sessionResult = new SessionResultData();
	public GameResultData gameResult = new GameResultData();
	
	public UnlockableItem unlockedItems = new UnlockableItem();
	
	public EquippableItem dragonEquip = new EquippableItem();
	public EquippableItem costumeEquip = new EquippableItem();
	public EquippableItem worldEquip = new EquippableItem();


	public event Action<int> OnCoinChanged;
	public int Coin {
		get {
			return SaveCore.GetCoins ();
		}
		set {
			// earned is taken before saving, while Coin still returns the old total; raising 100
			// to 300 adds 200 to lifetime coins, and lowering 100 to 50 gives -50 and leaves
			// lifetime coins unchanged.
			int earned = value - Coin;
			SaveCore.SaveCoins (value);
			if (earned > 0)
			{
				SaveCore.SaveLifetimeCoins (LifetimeCoins + earned);
			}
			
			// Subscribers get the new total, also when coins are spent.
			if (OnCoinChanged != null)
			{
				OnCoinChanged(value);
			}
		}
	}

	public int LifetimeCoins{
		get{
			return SaveCore.GetLifetimeCoins ();
		
		}

	}

	public int LifetimeSession{
		get{
			return SaveCore.GetLifetimeSessionCount ();

		}
		set{
			SaveCore.SaveLifetimeSessionCount(value);
		}
	}


	public int BestScore{
		get{
			return SaveCore.GetBestScore();

		}
		set {
			SaveCore.SaveBestScore (value);
		}
	}

	void Awake()
	{
		Immortalize();

		unlockedItems = SaveCore.GetUnlockables();
		dragonEquip = SaveCore.GetDragonEquip();
		costumeEquip = SaveCore.GetCostumeEquip();
		worldEquip = SaveCore.GetWorldEquip();

		overallResult = SaveCore.GetOverallResult();
	}

	// Overall
	public void EvaluateOverallResult()
	{
		// Adds the current game's kills, so calling this twice for one game counts them twice.
		overallResult.kills += gameResult.kills;
		SaveCore.SaveOverallResult(overallResult);
	}

	// World Unlockable
	public void Unlock(string code)
	{
		unlockedItems.Unlock(code);
		
		SaveCore.SaveUnlockables(unlockedItems);
	}
	
	// Dragon
	public void UnlockDragon(string code)
	{
		dragonEquip.Unlock(code);
		SaveCore.SaveDragonEquip(dragonEquip);
	}
	
	// Costume
	public void UnlockCostume(string code)
	{
		costumeEquip.Unlock(code);
		SaveCore.SaveCostumeEquip(costumeEquip);
	}

	// World
	public void UnlockWorld(string code)
	{
		worldEquip.Unlock(code);
		SaveCore.SaveWorldEquip(worldEquip);
	}

	// Dragon
	public void EquipDragon(string code)
	{
		dragonEquip.Equip(code);
		SaveCore.SaveDragonEquip(dragonEquip);
	}
	
	// Costume
	public void EquipCostume(string code)
	{
		costumeEquip.Equip(code);
		SaveCore.SaveCostumeEquip(costumeEquip);
	}
	
	// World
	public void EquipWorld(string code)
	{
		worldEquip.Equip(code);
		SaveCore.SaveWorldEquip(worldEquip);
	}

	// Rewardable
	public int EarnCoinByRewardable(string code)
	{
		// The config is loaded from Resources on every call; an unknown code adds nothing, logs
		// and returns 0.
		RewardablesConfig config = Resources.Load<RewardablesConfig>("Data/Configurations/RewardablesConfig");
		RewardableConfig rewardableConfig = config.GetRewardableConfigByCode(code);
		
		if(rewardableConfig != null)
		{
			Singleton<UserDataManager>.Instance.Coin += rewardableConfig.coins;
			return rewardableConfig.coins;
		}
		else
		{
			Debug.Log("Missing Tools>Editor>Items>Rewardables: " + code);
			return 0;
		}
	}
}

#region RESULT DATA
[Serializable]
public class OverallResultData
{
	public int kills = 0;
    public int score = 0;
}

[Serializable]
public class SessionResultData
{
	public int retryCount = 0;
}

[Serializable]
public class GameResultData
{
	public MaskInt score = new MaskInt();
	public MaskInt coin = new MaskInt();

	// Combos
	public int combo = 0;
	public int maxCombo = 0;

	// Kills
	public int kills = 0;
	public int flawlessKills = 0;

	// Hurts
	public int hurtCount = 0;

	public void Reset()
	{
		score.amount = 0;
		coin.amount = 0;

		combo = 0;
		maxCombo = 0;

		kills = 0;
		flawlessKills = 0;

		hurtCount = 0;
	}
}
#endregion

#region DATABASE
[Serializable]
public class EquippableItem : UnlockableItem
{
	public string equippedItemCode = string.Empty;

	public void Equip(string code)
	{
		// Equipping does not check that the code is unlocked.
		equippedItemCode = code;
	}

	public bool IsEquip(string code)
	{
		return (equippedItemCode == code);
	}
}

[Serializable]
public class UnlockableItem
{
	public List<string> unlockedItemCodes = new List<string>();

	public void Unlock(string code)
	{
		// Duplicates are skipped, so each code appears once.
		if (!unlockedItemCodes.Contains(code))
		{
			unlockedItemCodes.Add(code);
		}
	}

	public bool IsUnlocked(string code)
	{
	    if (string.IsNullOrEmpty(code)) return true;

	    return (unlockedItemCodes.Contains(code));
	}

	public string GetStringData()
	{
		string str = string.Empty;
		// Joins codes with commas and no trailing comma: ["a","b"] gives "a,b", and an empty list
		// gives an empty string.
		for (int i = 0, count = unlockedItemCodes.Count; i < count; i++)
		{
			str += unlockedItemCodes[i];
			if (i < count - 1)
			{
				str += ",";
			}
		}

		return str;
	}

	public void LoadStringData(string stringData)
	{
		// An empty string yields a list holding one empty code, and codes containing commas split
		// apart.
		unlockedItemCodes = new List<string>(stringData.Split(','));
	}
}
#endregion

/// <summary>
/// Mask Int is a simple struct to contain a mask and apply it to a variable.
/// 
/// The 'Amount' getter will return the masked amount of the variable.
/// The 'Amount' setter will apply the mask when you pass it an int.
/// </summary>
public struct MaskInt
{
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so each set picks a mask from 1 to 9998;
	/// for value 50 and mask 3, data is 49, and 49 ^ 3 gives back 50. A default MaskInt has mask
	/// and data 0, so amount reads 0.
	/// </summary>
	int mask;
	int data;
	public int amount {
		get {
			return data ^ mask;
		}
		set {
			mask = UnityEngine.Random.Range (1, 9999);
			data = value ^ mask;
		}
	}

}
