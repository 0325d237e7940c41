/*
 * Runs the coin-bought helper boosters shown as buttons during play. Each FriendBoosters entry
 * pairs a button, a cost label and a cooldown fill image with its own timer. Start loads each
 * entry's cost from the data asset and wires its button to ActivateFriendBooster, and Update
 * advances every timer each frame. A press is ignored during the intro, a jump, a miss, a hurt
 * state or a cooldown. After the tutorial a press charges coins and applies the effect. During the
 * tutorial only Full Power responds, and only at one step.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UI.Abstract;
using UnityEngine;
using UnityEngine.UI;

public class FriendBoosterManager : Manager<FriendBoosterManager>
{
    [System.Serializable]
    public class FriendBoosters
    {
        public Text costText;
        public Button boosterButton;
        public FriendBoosterType boosterType;
        public Image cooldownImage;
        public GameObject boosterSelectParticle;
        public int cost;

        private float cooldown;
        private float maxCooldown;
        private bool isOnCooldown;

        /// <summary>
        /// Setting this also syncs the UI. The fill image shows only while cooling down, and during
        /// the tutorial the button stays disabled whatever the cooldown.
        /// </summary>
        public bool IsOnCooldown
        {
            get
            {
                return isOnCooldown;
            }
            set
            {
                isOnCooldown = value;

                if (cooldownImage)
                {
                    cooldownImage.gameObject.SetActive(isOnCooldown);
                }

                if (boosterButton)
                {
                    if (!TutorialManager.IsTutorialDone)
                    {
                        boosterButton.interactable = false;
                    }
                    else
                    {
                        boosterButton.interactable = !isOnCooldown;
                    }
                }
            }
        }

        /// <summary>
        /// Every booster starts on cooldown, 1 second by default, so its button unlocks shortly
        /// after the round begins.
        /// </summary>
        public void SetData(int cost, float initialCooldown = 1f)
        {
            this.cost = cost;
            costText.text = this.cost.ToString();
            SetMaxCooldown(initialCooldown);
            IsOnCooldown = true;
        }

        public void SetButtonAction(UnityEngine.Events.UnityAction<FriendBoosters> onButtonClick)
        {
            // Clearing listeners first stops repeated calls from stacking handlers, which would
            // fire one press several times.
            boosterButton.onClick.RemoveAllListeners();
            boosterButton.onClick.AddListener(() => { onButtonClick(this); });
        }

        private void SetMaxCooldown(float maxCooldown)
        {
            this.maxCooldown = maxCooldown;
            this.cooldown = this.maxCooldown;
        }

        /// <summary>
        /// Keeps the larger of the current and the requested max cooldown, so passing 0 keeps the
        /// existing length. A booster set up with the default cools for 1 second. MoreCoins passes
        /// 60 and keeps 60 from then on. Either branch also refills the timer.
        /// </summary>
        public void ActivateBooster(float maxCooldown)
        {
            if (this.maxCooldown > maxCooldown)
            {
                SetMaxCooldown(this.maxCooldown);
            }
            else
            {
                SetMaxCooldown(maxCooldown);
            }

            // Coins are taken here, so every booster that reaches ActivateBooster pays;
            // ActivateFriendBooster checks the balance beforehand.
            Singleton<UserDataManager>.Instance.Coin -= cost;
            Screen<GameplayScreen>.Instance.gameplayPanel.UpdateCoin(0);

            IsOnCooldown = true;
            boosterSelectParticle.SetActive(true);
            MasterAudio.PlaySoundAndForget("ui_buttonclick");
            // The first argument is true only when the config's reviveCount is negative.
            AnalyticsData.SendPlayAnalytics(Manager<GameManager>.Instance.GameConfig.reviveCount < 0, TournamentManager.IsTournamentMode, boosterType);
        }

        public void UpdateBooster(float deltaTime)
        {
            if (IsOnCooldown)
            {
                // The fill drains from 1 to 0: with a max of 60 and 15 seconds gone, the image
                // shows 0.75.
                cooldown -= deltaTime;
                cooldownImage.fillAmount = cooldown / maxCooldown;

                // At the end of the cooldown, MoreCoins switches double coins off, so its effect
                // lasts exactly one cooldown. The other boosters only become usable again. The
                // timer refills for the next use.
                if (cooldownImage.fillAmount <= 0)
                {
                    if (boosterType == FriendBoosterType.MoreCoins)
                    {
                        Manager<GameManager>.Instance.IsDoubleCoin = false; 
                    }
                    IsOnCooldown = false;
                    cooldown = maxCooldown;

                    if (boosterSelectParticle.activeInHierarchy)
                    {
                        boosterSelectParticle.SetActive(false);
                    }
                }
            }
        }
    }

    [SerializeField] private FriendBoosterEditorDatas friendBoosterDatas;

    /// <summary>
    /// Built on first access from the data asset and keyed by booster type. Two entries of the same
    /// type would make Add throw.
    /// </summary>
    private Dictionary<FriendBoosterType, FriendBoosterScriptableObject> _friendBoosterDictionary;
    internal Dictionary<FriendBoosterType, FriendBoosterScriptableObject> FriendBoosterDictionary
    {
        get
        {
            if (_friendBoosterDictionary == null)
            {
                _friendBoosterDictionary = new Dictionary<FriendBoosterType, FriendBoosterScriptableObject>();

                for (int i = 0; i < friendBoosterDatas.friends.Count; i++)
                {
                    _friendBoosterDictionary.Add(friendBoosterDatas.friends[i].friendType, friendBoosterDatas.friends[i]);
                }
            }
            return _friendBoosterDictionary;
        }
    }

    public FriendBoosters[] friendBoosters;
    internal List<FriendBoosterScriptableObject> equippedFriendBoosters = new List<FriendBoosterScriptableObject>();
    private void Awake()
    {
        // Falls back to the asset in Resources when none is assigned in the inspector.
        if (friendBoosterDatas == null)
        {
            friendBoosterDatas = Resources.Load("Data/Editor Datas/Friend Editor Data", typeof(FriendBoosterEditorDatas)) as FriendBoosterEditorDatas;
        }
    }

    private void Start()
    {
        for (int i = 0; i < friendBoosters.Length; i++)
        {
            // Every configured button needs a matching type in the data asset, or the dictionary
            // lookup throws.
            friendBoosters[i].SetData(FriendBoosterDictionary[friendBoosters[i].boosterType].friendCost);

            friendBoosters[i].SetButtonAction(ActivateFriendBooster);
        }
    }

    /// <summary>
    /// Enables every booster button directly, without the cooldown and tutorial rules in
    /// IsOnCooldown.
    /// </summary>
    internal void BoosterButtonInteractable()
    {
        for (int i = 0; i < friendBoosters.Length; i++)
        {
            friendBoosters[i].boosterButton.interactable = true;
        }
    }

    /// <summary>
    /// Same as above, but only for the Full Power button.
    /// </summary>
    internal void FullPowerBoosterButtonInteractable()
    {
        for (int i = 0; i < friendBoosters.Length; i++)
        {
            if (friendBoosters[i].boosterType == FriendBoosterType.FullPower)
            {
                friendBoosters[i].boosterButton.interactable = true;
            }
        }
    }

    internal void ActivateFriendBooster(FriendBoosters friendBooster)
    {
        // Presses during these player states are dropped, with no charge and no cooldown.
        if (!Singleton<PlayerBehaviour>.Instance.IsIntroDone
            || Singleton<PlayerBehaviour>.Instance.IsJumpedOut
            || Singleton<PlayerBehaviour>.Instance.IsAttackMissed
            || Singleton<PlayerBehaviour>.Instance.IsHurt
            || Singleton<PlayerBehaviour>.Instance.HadAttackMissed
            || friendBooster.IsOnCooldown)
        {
            return; 
        }

        if (TutorialManager.IsTutorialDone)
        {
            // With too few coins the press does nothing.
            if (Singleton<UserDataManager>.Instance.Coin >= friendBooster.cost)
            {
                switch (friendBooster.boosterType)
                {
                    case FriendBoosterType.MoreCoins:
                        Manager<GameManager>.Instance.IsDoubleCoin = true;
                        // Double coins stay on until the 60-second cooldown ends in UpdateBooster.
                        friendBooster.ActivateBooster(60f);
                        break;
                    case FriendBoosterType.Shield:
                        // Shield, Full Power and More Health charge and start the cooldown only
                        // when their effect would change something. Pressing while already
                        // shielded, at full power or at full health costs nothing.
                        if (!Manager<GameManager>.Instance.HasShield)
                        {
                            Manager<GameManager>.Instance.HasShield = true;
                            Singleton<PlayerBehaviour>.Instance.PlayerControl.shieldParticle.SetActive(Manager<GameManager>.Instance.HasShield);
                            friendBooster.ActivateBooster(0f);
                        }                        
                        break;
                    case FriendBoosterType.FullPower:
                        if (Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount < Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerMaxAmount)
                        {
                            Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount = Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerMaxAmount;
                            Singleton<SkyDragonPanel>.Instance.UpdateSkyDragonPowerAmount(Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount);
                            friendBooster.ActivateBooster(0f);
                        } 
                        break;
                    case FriendBoosterType.MoreHealth:
                        if (Singleton<PlayerBehaviour>.Instance.PlayerHealth < Manager<GameManager>.Instance.PlayerMaxHealth)
                        {
                            // AddHealth gets the health value before the increment, along with the
                            // button's transform.
                            Screen<GameplayScreen>.Instance.gameplayPanel.AddHealth(Singleton<PlayerBehaviour>.Instance.PlayerHealth, friendBooster.boosterButton.transform);
                            Singleton<PlayerBehaviour>.Instance.PlayerHealth++;
                            friendBooster.ActivateBooster(0f);
                        }
                        break;
                }
            } // Not enough coin
        }
        else
        {
            switch (friendBooster.boosterType)
            {
                case FriendBoosterType.FullPower:
                    if (Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount < Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerMaxAmount)
                    {
                        // Works only at tutorial step 14. No coins are taken and ActivateBooster
                        // is skipped, so the cooldown keeps its last length. The coin label is
                        // refreshed from the current balance, then the tutorial moves to the next
                        // step.
                        if (Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 14)
                        {
                            Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount = Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerMaxAmount;
                            Singleton<SkyDragonPanel>.Instance.UpdateSkyDragonPowerAmount(Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount);
                            friendBooster.IsOnCooldown = true;
                            friendBooster.boosterSelectParticle.SetActive(true);
                            MasterAudio.PlaySoundAndForget("ui_buttonclick");

                            Screen<GameplayScreen>.Instance.gameplayPanel.coinText.text = Singleton<UserDataManager>.Instance.Coin.ToString();

                            Screen<TutorialScreen>.Instance.HideCurrentTutorial(Screen<TutorialScreen>.Instance.CurrentTutorialIndex);
                            Screen<TutorialScreen>.Instance.CurrentTutorialIndex++;
                            Screen<TutorialScreen>.Instance.ShowTutorial(Screen<TutorialScreen>.Instance.CurrentTutorialIndex);
                        } // Wait until certain tutorial screen finish
                    }
                    break;
            }
        }
    }

    private void Update()
    {
        for (int i = 0; i < friendBoosters.Length; i++)
        {
            // Uses scaled frame time, so a Time.timeScale of 0 also stops cooldowns.
            friendBoosters[i].UpdateBooster(Time.deltaTime);
        }
    }
}
