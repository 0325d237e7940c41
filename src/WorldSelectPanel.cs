using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using TALDEVIO;

public class WorldSelectPanel : QGMonobehaviour
{
    public Text descriptionText;
    public GameObject container;
    public Sprite skyKingdomPopupSprite;
    [SerializeField]
    private ButtonHitParticleConfig selectWorldButtonHitParticleConfig;

    WorldSelectButton[] worldSelectButtons;

    void Start()
    {
        Load();
    }

    void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.Keypad0))
        {
            UserDataManager.Instance.Unlock("skykingdomkey");
        }
#endif
    }

    private void Load()
    {
        descriptionText.text = WorldManager.Instance.ActiveWorldConfig.description;

        this.GetComponent<Animator>().SetTrigger("TransitionIn");
        worldSelectButtons = container.GetComponentsInChildren<WorldSelectButton>();

        for (int i = 0, len = worldSelectButtons.Length; i < len; i++)
        {
            WorldSelectButton worldSelectButton = worldSelectButtons[i];
            IdentifyState(worldSelectButton);
            worldSelectButton.UpdateMaxUnlockProgression(worldSelectButton.config.scoreToUnlock);
            worldSelectButton.UpdateUnlockProgression(UserDataManager.Instance.overallResult.score);
            worldSelectButton.GetComponent<Button>().onClick.AddListener(delegate
            {
                MasterAudio.PlaySoundAndForget("ui_buttonclick", 1.0f);
                switch (worldSelectButton.currentState)
                {
                    case WorldSelectButtonState.Active:
                        break;
                    case WorldSelectButtonState.Selectable:
                        Select(worldSelectButton);
                        break;
                    case WorldSelectButtonState.Unlockable:
                        UnlockWorldPanel.Instance.Show(
                            new PopupMessage(
                                string.Empty, 
                                "UNLOCK WORLD", 
                                string.Format("UNLOCK FOR {0}", worldSelectButton.config.costToUnlock),
                                this.skyKingdomPopupSprite,
                                true,
                                "CANCEL"),
                            ()=>RequestUnlock(worldSelectButton),
                            progressBar: worldSelectButton.unlockProgressionBar,
                            progressionText: worldSelectButton.progressionText.text
                            );
                        break;
                    case WorldSelectButtonState.Disabled:
                        break;
                }
            });

            worldSelectButton.costContainer.GetComponent<Button>().onClick.AddListener(worldSelectButton.GetComponent<Button>().onClick.Invoke);
        }

        WorldManager.Instance.SetCurrentWorld(WorldManager.Instance.WorldSelectionConfig.GetIndexOfSelectedWorld(WorldManager.Instance.ActiveWorldConfig));
    }

    private void RequestUnlock(WorldSelectButton worldSelectButton)
    {
        if (!UserDataManager.Instance.unlockedItems.IsUnlocked(worldSelectButton.config.requiredUnlockable))
        {
            GenericPopupManager.Instance.Show(
                new PopupMessage("NO KEY!", "You have to get the key first to unlock this world.", "OK", null, false, "CANCEL"));
            return;
        }

        if (UserDataManager.Instance.Coin < worldSelectButton.config.costToUnlock)
        {
            GenericPopupManager.Instance.Show("notenoughcoins", () => ShopScreen.Load("coinBundles"));
            return;
        }

        UserDataManager.Instance.Coin -= worldSelectButton.config.costToUnlock;

        Unlock(worldSelectButton);
    }

    private void Unlock(WorldSelectButton worldSelectButton)
    {
        UnlockedWorldPanel.Instance.Show(new PopupMessage(string.Empty, "UNLOCKING WORLD...", "OK", null, false, "CANCEL"));
        UserDataManager.Instance.worldEquip.Unlock(worldSelectButton.config.code);
        SaveCore.SaveWorldEquip(UserDataManager.Instance.worldEquip);

        AchievementManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID");

        for (int i = 0, len = worldSelectButtons.Length; i < len; i++)
        {
            IdentifyState(worldSelectButtons[i]);
        }
    }

    private void Select(WorldSelectButton worldSelectButton)
    {
        UserDataManager.Instance.worldEquip.equippedItemCode = worldSelectButton.config.code;
        SaveCore.SaveWorldEquip(UserDataManager.Instance.worldEquip);
        descriptionText.text = WorldManager.Instance.ActiveWorldConfig.description;
        WorldManager.Instance.SetCurrentWorld(WorldManager.Instance.WorldSelectionConfig.GetIndexOfSelectedWorld(WorldManager.Instance.ActiveWorldConfig));
        SpawnParticle(worldSelectButton.activeWorld.transform);

        for (int i = 0, len = worldSelectButtons.Length; i < len; i++)
        {
            IdentifyState(worldSelectButtons[i]);
        }
    }

    private void IdentifyState(WorldSelectButton worldSelectButton)
    {
        if (worldSelectButton.config == WorldManager.Instance.ActiveWorldConfig)
        {
            worldSelectButton.ChangeState(WorldSelectButtonState.Active);
        }
        else if (UserDataManager.Instance.worldEquip.IsUnlocked(worldSelectButton.config.code))
        {
            worldSelectButton.ChangeState(WorldSelectButtonState.Selectable);
        }
        else if (!UserDataManager.Instance.unlockedItems.IsUnlocked(worldSelectButton.config.requiredUnlockable))
        {
            worldSelectButton.ChangeState(WorldSelectButtonState.Unlockable);
        }
        else if (worldSelectButton.config.requiredWorld.Length > 0 && worldSelectButton.config.requiredWorld != "never" || UserDataManager.Instance.unlockedItems.IsUnlocked(worldSelectButton.config.requiredWorld))
        {
            worldSelectButton.ChangeState(WorldSelectButtonState.Unlockable);
        }
        else
        {
            worldSelectButton.ChangeState(WorldSelectButtonState.Disabled);
        }

    }

    void SpawnParticle(Transform sourceRect)
    {
        GameObject particlePrefab = this.selectWorldButtonHitParticleConfig.prefab;
        if (particlePrefab != null)
        {
            Vector3 point = RectTransformUtility.WorldToScreenPoint(Camera.main, sourceRect.position);
            GameObject particle = GameObject.Instantiate(particlePrefab);

            ScreenSpaceManager.Instance.MoveTo(particle.transform, point);
            ParticleSystem ps = particle.GetComponentInChildren<ParticleSystem>();
            if (ps != null)
            {
                GameObject.Destroy(particle, ps.main.duration);
            }
        }
    }
}
