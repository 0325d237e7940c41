/*
 * Knows the costume equipped in the shop for the round. Awake reads the equipped costume code
 * from UserDataManager (no code, or an unknown one, is the Normal costume) and keeps it in
 * equippedCostume for GameManager.
 */
using UnityEngine;

public class CostumeSwapper : Manager<CostumeSwapper>
{
    internal EquippedCostume equippedCostume;

    private void Awake()
    {
        equippedCostume = ToCostume(Singleton<UserDataManager>.Instance.costumeEquip.equippedItemCode);
    }

    // The costume item codes of the shop's costumes group.
    private static EquippedCostume ToCostume(string costumeCode)
    {
        switch (costumeCode)
        {
            case "dark":
                return EquippedCostume.Dark;
            case "honey":
                return EquippedCostume.Honey;
            case "hyacinth":
                return EquippedCostume.Hyacinth;
            case "sunset":
                return EquippedCostume.Sunset;
            case "light":
                return EquippedCostume.Light;
            // "normal", an unset code or an unknown one.
            default:
                return EquippedCostume.Normal;
        }
    }
}
