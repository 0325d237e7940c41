/*
 * Dresses the player in the costume equipped in the shop. Awake reads the equipped costume code
 * from UserDataManager (no code, or an unknown one, is the Normal costume), keeps it in
 * equippedCostume for GameManager, and puts that costume's materials on the character's renderer
 * when the costume list has them.
 */
using System;
using UnityEngine;

public class CostumeSwapper : Manager<CostumeSwapper>
{
    [Serializable]
    public class CostumeMaterials
    {
        public EquippedCostume costume;
        public Material[] materials;
    }

    [SerializeField] private SkinnedMeshRenderer characterRenderer;
    [SerializeField] private CostumeMaterials[] costumes;

    internal EquippedCostume equippedCostume;

    private void Awake()
    {
        equippedCostume = ToCostume(Singleton<UserDataManager>.Instance.costumeEquip.equippedItemCode);
        Swap(equippedCostume);
    }

    private void Swap(EquippedCostume costume)
    {
        if (characterRenderer == null || costumes == null)
        {
            return;
        }

        for (int i = 0; i < costumes.Length; i++)
        {
            if (costumes[i].costume == costume && costumes[i].materials != null && costumes[i].materials.Length > 0)
            {
                characterRenderer.materials = costumes[i].materials;
                return;
            }
        }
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
