/*
 * Stores the player's persistent progress in PlayerPrefs, one key per value. This covers coin
 * totals, best score, session count, a JSON overall result, unlockables, and the equipped and
 * unlocked items for dragon, costume and world. Each Save writes the value as given. Each Get
 * builds a result with a default when the key is absent. Each equippable category uses two keys,
 * the equipped code and the serialized unlocked list, and its Get rebuilds a new object from both.
 * Key strings must stay unchanged or earlier saves stop loading.
 */
using UnityEngine;





internal static class SaveCore

{

    // =======

    #region Coins



    internal static void SaveCoins(int coins)

    {

        PlayerPrefs.SetInt("Coins", coins);

    }



    internal static int GetCoins()

    {

        // A missing key and a stored negative value both read back as 0, so this never returns a
        // negative count.
        if (PlayerPrefs.GetInt("Coins") < 0) return 0;

        return PlayerPrefs.GetInt("Coins", 0);

    }



    #endregion

    // =======

    #region LifetimeCoins



    internal static void SaveLifetimeCoins(int coins)

    {

        PlayerPrefs.SetInt("LifetimeCoins", coins);

    }



    internal static int GetLifetimeCoins()

    {

        if (PlayerPrefs.GetInt("LifetimeCoins") < 0) return 0;

        return PlayerPrefs.GetInt("LifetimeCoins", 0);

    }



    #endregion

    // =======

    #region BestScore



    internal static void SaveBestScore(int score)

    {

        PlayerPrefs.SetInt("BestScore", score);

    }



    internal static int GetBestScore()

    {

        // Unlike the coin and session counters, the best score is not clamped, so a stored
        // negative value comes back as is.
        return PlayerPrefs.GetInt("BestScore", 0);

    }



    #endregion

    // =======

    #region LifeTimeSessionCount



    internal static void SaveLifetimeSessionCount(int session)

    {

        PlayerPrefs.SetInt("LifetimeSession", session);

    }



    internal static int GetLifetimeSessionCount()

    {

        if (PlayerPrefs.GetInt("LifetimeSession") < 0) return 0;

        return PlayerPrefs.GetInt("LifetimeSession", 0);

    }



    #endregion

    // =======

	#region OverallResult

	internal static void SaveOverallResult(OverallResultData overallResult) {
		PlayerPrefs.SetString("OverallResult", JsonUtility.ToJson(overallResult));
	}

	internal static OverallResultData GetOverallResult() {
		// When nothing was saved or parsing yields null, a new default object is returned, so
		// callers never receive null.
		OverallResultData data = JsonUtility.FromJson<OverallResultData>(PlayerPrefs.GetString("OverallResult", string.Empty));
		if (data == null) {
			data = new OverallResultData();
		}
		return data;
	}

	#endregion

	#region UNLOCKABLE INVENTORY

	internal static void SaveUnlockables(UnlockableItem unlockables) {
       
		PlayerPrefs.SetString("Unlockables", unlockables.GetStringData());

    }

    internal static UnlockableItem GetUnlockables() {

		// A new UnlockableItem is always returned. With no saved data, an empty string is passed
		// to LoadStringData.
		UnlockableItem unlockables = new UnlockableItem();

		unlockables.LoadStringData(PlayerPrefs.GetString("Unlockables", string.Empty));

		return unlockables;
    }
	#endregion
	// =======
	#region EQUIPPABLES

	#region DRAGON

	internal static void SaveDragonEquip(EquippableItem equippables) {
		// The equipped code and the unlocked list are saved separately, so an equipped code is
		// kept even when it is missing from the unlocked list.
		PlayerPrefs.SetString("dragonEquip", equippables.equippedItemCode);
		PlayerPrefs.SetString("dragonUnlocked", equippables.GetStringData());
    }

    internal static EquippableItem GetDragonEquip() {
		EquippableItem equip = new EquippableItem();
		equip.equippedItemCode = PlayerPrefs.GetString("dragonEquip", string.Empty);
		equip.LoadStringData(PlayerPrefs.GetString("dragonUnlocked", string.Empty));
		return equip;
	}
	#endregion

	#region COSTUME
	internal static void SaveCostumeEquip(EquippableItem equippables) {
		PlayerPrefs.SetString("costumeEquip", equippables.equippedItemCode);
		PlayerPrefs.SetString("costumeUnlocked", equippables.GetStringData());
    }

    internal static EquippableItem GetCostumeEquip() {
		EquippableItem equip = new EquippableItem();
		equip.equippedItemCode = PlayerPrefs.GetString("costumeEquip", string.Empty);
		equip.LoadStringData(PlayerPrefs.GetString("costumeUnlocked", string.Empty));
		return equip;
	}
	#endregion

	#region WORLD
	internal static void SaveWorldEquip(EquippableItem equippables) {
		PlayerPrefs.SetString("worldequipped", equippables.equippedItemCode);
		PlayerPrefs.SetString("worldunlocked", equippables.GetStringData());
    }

    internal static EquippableItem GetWorldEquip() {
		EquippableItem equip = new EquippableItem();
		equip.equippedItemCode = PlayerPrefs.GetString("worldequipped", string.Empty);
		equip.LoadStringData(PlayerPrefs.GetString("worldunlocked", string.Empty));
		return equip;
	}
	#endregion

	#endregion

	#region COIN FROM SERVER

	internal static void StartCoinReceive() {
		// Once set to 1, this flag is never cleared here, and any non-zero value counts as
		// received.
		PlayerPrefs.SetInt("startcoin", 1);
	}

	internal static bool IsStartCoinReceived() {
		if (PlayerPrefs.GetInt("startcoin", 0) != 0) {
			return true;
		}
		return false;
	}

	#endregion

}
