/*
 * Selects the active world and publishes its data. Awake calls Immortalize, loads the world list
 * asset from Resources and applies the world matching the equipped world item. SetCurrentWorld can
 * run again later, as LevelManager.Initialize does. The selection config is loaded lazily and then
 * cached.
 */
using System.Collections.Generic;

using UnityEngine;



public class WorldManager : Singleton<WorldManager>

{

    #region Getter/Settter Variables

    internal WorldScriptableObject CurrentWorld { get; private set; }

    internal int CurrentWorldID { get; private set; }

    internal string CurrentWorldName { get; private set; }

    internal int ScoreNeededToGetKey { get; private set; }

    internal Sprite KeyImage { get; private set; }

    #endregion



    WorldEditorDatas worldDatas;

    SelectWorldsConfig worldSelectionConfig;


    internal List<LevelScriptableObject> currentWorldLevels = new List<LevelScriptableObject>();



    public SelectWorldsConfig WorldSelectionConfig {
        get {
            if (worldSelectionConfig == null) {
                // The config is loaded from Resources only on first access, and later calls reuse
                // the cached reference.
                worldSelectionConfig = Resources.Load("Data/Configurations/SelectWorldsConfig", typeof(SelectWorldsConfig)) as SelectWorldsConfig;
            }
            return worldSelectionConfig;
        }
    }


	public SelectWorldConfig ActiveWorldConfig {
		get {
			// An unknown or unset equipped world code falls back to the "skyislands" config.
			SelectWorldConfig activeConfig = WorldSelectionConfig.GetSelectWorldConfigByCode(Singleton<UserDataManager>.Instance.worldEquip.equippedItemCode);
			if (activeConfig == null) {
				activeConfig = WorldSelectionConfig.GetSelectWorldConfigByCode("skyislands");
			}
			return activeConfig;
		}
	}

    void Awake()
    {
        Immortalize();

        if (worldDatas == null) {
            worldDatas = Resources.Load("Data/Editor Datas/World Editor Data", typeof(WorldEditorDatas)) as WorldEditorDatas;
        }

        SetCurrentWorld(WorldSelectionConfig.GetIndexOfSelectedWorld(ActiveWorldConfig));
    }



    public void SetCurrentWorld(int worldID) {
        // As of now, use the last world for indexes equal or greater than worldDatas.worlds.Count
        CurrentWorldID = (worldID > worldDatas.worlds.Count) ? worldDatas.worlds.Count - 1 : worldID - 1;
        // Tournament mode always uses the first world, while CurrentWorldID keeps the computed
        // index that is passed to the appearance handler.
        CurrentWorld = !TournamentManager.IsTournamentMode ? worldDatas.worlds[CurrentWorldID] : worldDatas.worlds[0];
        currentWorldLevels = CurrentWorld.levels;
        CurrentWorldName = CurrentWorld.worldName;
        ScoreNeededToGetKey = CurrentWorld.scoreToGetKey;

        // A world without a key sprite leaves KeyImage holding the previous world's sprite.
        if (CurrentWorld.keyImage != null) {
            KeyImage = CurrentWorld.keyImage;
        }

		// The appearance is only applied when a WorldAppearanceHandler instance exists.
		if (Manager<WorldAppearanceHandler>.Instance) {
			Manager<WorldAppearanceHandler>.Instance.SetWorldAppearance(CurrentWorldID);
		}

    }
}
