/*
 * Shows the end-of-run results screen. Awake reads the stored game result and passes it to Load,
 * which logs analytics, updates the best score and session counters, fills the texts and switches
 * between the tournament and normal layouts. In tournament mode the score is submitted through
 * ATSampleFlowHelper, and the buttons stay hidden until that call answers. In normal mode a
 * progression bar and orb animation may run, followed by a delayed chain of popups. Start then
 * starts the score counter and particle coroutines, which allow Escape to act after about six
 * seconds, and the button handlers run Exit before another screen loads.
 */
using DarkTonic.MasterAudio;
using BeltarixUnityWrapper;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UI.Abstract;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel
{
	public class PayoutPanel : MonoBehaviour
	{
		/// <summary>
		/// A serialized group of result buttons that are shown or hidden together. Play and compete
		/// are exclusive by mode: for example, (true, true) shows shop, main menu, compete and
		/// double coins but hides play.
		/// </summary>
		[Serializable]
		public class PayoutPanelButtons
		{
			public Button shopButton;

			public Button mainMenuButton;

			public Button playButton;

			public Button competeButton;

			public Button doubleCoins;

			public void WillEnableButtons(bool willEnable, bool IsTournamentMode)
			{
				this.shopButton.gameObject.SetActive(willEnable);
				this.mainMenuButton.gameObject.SetActive(willEnable);
				this.playButton.gameObject.SetActive(willEnable && !IsTournamentMode);
				this.competeButton.gameObject.SetActive(willEnable && IsTournamentMode);
				this.doubleCoins.gameObject.SetActive(willEnable);
			}
		}

		[SerializeField]
		private Text scoreText;

		[SerializeField]
		private Text highscoreLabel;

		[SerializeField]
		private Text bestText;

		[SerializeField]
		private Text comboText;

		[SerializeField]
		private Text coinText;

		[SerializeField]
		private GameObject doubleCoinButton;

		[SerializeField]
		private Image earnedCoinIcon;

		[SerializeField]
		private Image totalCoinIcon;

		[SerializeField]
		private Text totalCoinText;

		/// <summary>
		/// Load activates one of these two arrays and deactivates the other, depending on
		/// tournament mode.
		/// </summary>
		[SerializeField]
		private GameObject[] normalUI;

		[SerializeField]
		private GameObject[] tournamentUI;

		/// <summary>
		/// These are dimmed and made non-interactable by TournamentFirstTime on the first
		/// tournament payout.
		/// </summary>
		[SerializeField]
		private Button[] tournamentButtonsToDisable;

		[SerializeField]
		private GameObject arrowForLeaderboard;

		[SerializeField]
		private GameObject scoreCounterContainer;

		[SerializeField]
		private GameObject scoreCounter;

		[SerializeField]
		private Animator bheemAnimator;

		[SerializeField]
		private PayoutPanelButtons payoutButtons;

		/// <summary>
		/// Indexed by the popup id in RandomShopCategoryPopup, and random ids are drawn from 0 up
		/// to its length minus one. Only ids 0 to 4 have a popup, so any later entries show
		/// nothing.
		/// </summary>
		[SerializeField]
		private Sprite[] storeCategorySprites;

		[SerializeField]
		private Image keyImage;

		[SerializeField]
		private Slider progressionBar;

		[SerializeField]
		private Text progressionText;

		[SerializeField]
		private GameObject progressionCompleteParticle;

		[SerializeField]
		private Camera mainCamera;

		[SerializeField]
		private Camera uiCamera;

		[SerializeField]
		private OrbParticleConfig coinOrbParticleConfig;

		[SerializeField]
		private OrbParticleConfig scoreOrbParticleConfig;

		[SerializeField]
		private ButtonHitParticleConfig scoreButtonHitParticleConfig;

		/// <summary>
		/// Stays false until SpawningScoreButtonHitParticle finishes, which is six seconds after
		/// Start, so Escape can't skip the result animations.
		/// </summary>
		private bool allowBackButton;

		/// <summary>
		/// Set by Load and read later by the coroutines and popup callbacks.
		/// </summary>
		private GameResultData gameResultData;

		private void Awake()
		{
			this.totalCoinText.text = Singleton<UserDataManager>.Instance.Coin.ToString();
			Button coinButton = this.coinText.transform.parent.GetComponent<Button>();
			if (coinButton != null)
			{
				// When the coin counter's parent carries a Button, tapping it leaves the panel for
				// the coin bundle section of the shop.
				coinButton.onClick.AddListener(delegate
				{
					this.Exit();
					ShopScreen.Load("coinBundles");
				});
			}
			// Load runs in Awake so that gameResultData and the texts are ready before Start,
			// which reads the score for the counter and the leaderboard.
			this.Load(Singleton<UserDataManager>.Instance.gameResult);
		}

		private void Update()
		{
			// Escape acts only after allowBackButton is set, and only while no popup is shown and
			// no screen transition is running.
			if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<GenericPopupManager>.Instance.isShown && !Singleton<ScreenManager>.Instance.isTransitioning && this.allowBackButton)
			{
				this.OnMainMenuClick();
				MainScreen.Load();
			}
		}

		public void Load(GameResultData data)
		{
			string eventName = "PayoutResult";
			Dictionary<string, string> eventData = new Dictionary<string, string>();
			eventData.Add("score", data.score.amount.ToString());
			eventData.Add("coins", data.coin.amount.ToString());
			BeltarixUnityWrapper.NAZARASDK.Analytics.TDLogEvent(eventName, eventData);
			// The currency entry is added once, while the tournament end data is still unsent. The
			// ContainsKey guard keeps Dictionary.Add from throwing on a duplicate key.
			if (TournamentManager.IsTournamentMode && TournamentManager.WillTournamentEndRecordData == 0 && !TournamentManager.tournamentGameEndDatas.ContainsKey("Currency"))
			{
				TournamentManager.tournamentGameEndDatas.Add("Currency", data.coin.amount.ToString());
			}
			// The overall result is evaluated before the progression bar below reads
			// overallResult.score.
			Singleton<UserDataManager>.Instance.EvaluateOverallResult();
			Singleton<UserDataManager>.Instance.sessionResult.retryCount++;
			this.gameResultData = data;
			this.scoreText.text = this.gameResultData.score.amount.ToString();
			this.comboText.text = this.gameResultData.maxCombo.ToString();
			this.coinText.text = this.gameResultData.coin.amount.ToString();
			if (this.gameResultData.score.amount > Singleton<UserDataManager>.Instance.BestScore)
			{
				Singleton<UserDataManager>.Instance.BestScore = this.gameResultData.score.amount;
			}
			// In tournament mode every result button stays hidden here. SubmitScore's callbacks
			// re-enable them once the server answers.
			if (TournamentManager.IsTournamentMode)
			{
				this.payoutButtons.WillEnableButtons(false, true);
				for (int i = 0; i < this.tournamentUI.Length; i++)
				{
					this.tournamentUI[i].SetActive(true);
				}
				for (int j = 0; j < this.normalUI.Length; j++)
				{
					this.normalUI[j].SetActive(false);
				}
				this.progressionBar.transform.parent.gameObject.SetActive(false);
				this.SubmitScore();
			}
			else
			{
				this.payoutButtons.WillEnableButtons(true, false);
				for (int k = 0; k < this.normalUI.Length; k++)
				{
					this.normalUI[k].SetActive(true);
				}
				for (int l = 0; l < this.tournamentUI.Length; l++)
				{
					this.tournamentUI[l].SetActive(false);
				}
				// The progression panel appears only when the current world name matches this
				// exact string. The activeInHierarchy check below is also false if any parent is
				// inactive.
				this.progressionBar.transform.parent.gameObject.SetActive(Singleton<WorldManager>.Instance.CurrentWorldName == "Sky Islands");
				if (this.progressionBar.transform.parent.gameObject.activeInHierarchy)
				{
					this.progressionBar.maxValue = Singleton<WorldManager>.Instance.ScoreNeededToGetKey;
					// The bar starts at the overall score minus this run, and SpawnEndOrb later
					// raises it. For example, with overall 1200, run 300 and 1000 needed, it shows
					// "900 / 1000", then reaches 1200 and shows "KEY OBTAINED".
					this.progressionBar.value = Singleton<UserDataManager>.Instance.overallResult.score - this.gameResultData.score.amount;
					this.progressionText.text = ((this.progressionBar.value >= this.progressionBar.maxValue) ? "KEY OBTAINED" : string.Format("{0} / {1}", this.progressionBar.value, this.progressionBar.maxValue));
					this.keyImage.sprite = Singleton<WorldManager>.Instance.KeyImage;
					base.StartCoroutine(this.DelaySpawnOrb(this.scoreText.transform, this.keyImage.transform, this.scoreOrbParticleConfig, default(Vector3)));
				}
			}
			// Visibility is set again after both branches. In tournament mode the main menu button
			// is still inactive here, so compete stays hidden until SubmitScore enables it.
			this.payoutButtons.competeButton.gameObject.SetActive(TournamentManager.IsTournamentMode && this.payoutButtons.mainMenuButton.gameObject.activeSelf);
			this.payoutButtons.playButton.gameObject.SetActive(!TournamentManager.IsTournamentMode);
			// On the first payout after the tutorial, all buttons are hidden. Outside tournament
			// mode the panel then leaves for the main screen after 7 seconds. Setting the flag
			// sends later runs down the popup branches instead.
			if (!TutorialManager.IsTutorialPayoutDone)
			{
				this.payoutButtons.WillEnableButtons(false, false);
				AnalyticsData.SendFirstTutorialDataAnalytics(this.gameResultData.coin.amount, this.gameResultData.score.amount);
				if (!TournamentManager.IsTournamentMode)
				{
					base.StartCoroutine(this.WaitToGoToMainScreenAfterTutorial(7f));
				}
				TutorialManager.IsTutorialPayoutDone = true;
				EventsManager.UnlockedWorldNoticePayout = false;
			}
			else if (!EventsManager.UnlockedWorldNoticePayout)
			{
				base.StartCoroutine(this.DoubleCoinPopupDelay(4f));
			}
			else
			{
				base.StartCoroutine(this.UnlockNewWorldPopup(4f));
			}
			this.bestText.text = Singleton<UserDataManager>.Instance.BestScore.ToString();
			// With zero coins earned the double-coin button is hidden. DoubleCoinPopupDelay also
			// skips its offer in that case.
			if (this.gameResultData.coin.amount <= 0)
			{
				this.doubleCoinButton.gameObject.SetActive(false);
			}
			// The panel is activated last, after all of its content has been set.
			base.gameObject.SetActive(true);
		}

		/// <summary>
		/// Shows a shop promotion only on even game counts above zero (2, 4, 6 and so on).
		/// shopSpriteID picks both the popup's sprite and the shop section opened on confirm, and
		/// ids outside 0 to 4 show nothing.
		/// </summary>
		private void RandomShopCategoryPopup(int shopSpriteID)
		{
			if (GameplayScreen.GamesPlayed > 0 && GameplayScreen.GamesPlayed % 2 == 0)
			{
				switch (shopSpriteID)
				{
				case 0:
					Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("PLAY WITHOUT ADS", "Enjoy playing the game without ads!", "GO TO SHOP", this.storeCategorySprites[shopSpriteID], false, "No"), delegate
					{
						ShopScreen.Load(string.Empty);
					}, null, null, false, false);
					break;
				case 1:
					Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("MORE COINS", "Not getting enough coins? Buy coin bundles to spend on your game!", "GO TO SHOP", this.storeCategorySprites[shopSpriteID], false, "No"), delegate
					{
						ShopScreen.Load("coinBundles");
					}, null, null, false, false);
					break;
				case 2:
					Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("BE SUPER COOL", "Upgrade Super Bheem's costume and gain amazing effects!", "GO TO SHOP", this.storeCategorySprites[shopSpriteID], false, "No"), delegate
					{
						ShopScreen.Load("costumes");
					}, null, null, false, false);
					break;
				case 3:
					Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("SURVIVE FURTHER", "Upgrade Super Bheem's health recovery!", "GO TO SHOP", this.storeCategorySprites[shopSpriteID], false, "No"), delegate
					{
						ShopScreen.Load("healthregen");
					}, null, null, false, false);
					break;
				case 4:
					Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("SKY DRAGON ATTACKS", "Upgrade the Sky Dragon's attacks and eliminate more enemies!", "GO TO SHOP", this.storeCategorySprites[shopSpriteID], false, "No"), delegate
					{
						ShopScreen.Load("dragon");
					}, null, null, false, false);
					break;
				}
			}
		}

		/// <summary>
		/// After the delay, shows the current key image in a popup. Both callbacks continue
		/// straight to the double-coin offer with no further delay. If the world manager has no key
		/// image, nothing is shown and both notice flags stay set.
		/// </summary>
		private IEnumerator UnlockNewWorldPopup(float delay)
		{
			yield return new WaitForSeconds(delay);
			if (Singleton<WorldManager>.Instance.KeyImage)
			{
				Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("GOT A KEY!", "You can now unlock a new world! Visit World Selection in main menu.", "OK", Singleton<WorldManager>.Instance.KeyImage, false, "No"), delegate
				{
					base.StartCoroutine(this.DoubleCoinPopupDelay(0f));
				}, null, delegate
				{
					base.StartCoroutine(this.DoubleCoinPopupDelay(0f));
				}, true, false);
				// Both flags are cleared so the notice is not shown again, either here or on the
				// main screen.
				EventsManager.UnlockedWorldNoticePayout = false;
				EventsManager.UnlockedWorldNoticeMainScreen = false;
			}
			yield break;
		}

		/// <summary>
		/// Every path ends in RandomShopCategoryPopup. Zero coins go straight there. Otherwise the
		/// offer's confirm tries a rewarded video, then an interstitial, then falls back to the
		/// promotion. A completed ad first runs ShowAdsCompleted, which grants the extra coins.
		/// </summary>
		private IEnumerator DoubleCoinPopupDelay(float delay)
		{
			yield return new WaitForSeconds(delay);
			if (this.gameResultData.coin.amount <= 0)
			{
				this.RandomShopCategoryPopup(UnityEngine.Random.Range(0, this.storeCategorySprites.Length));
				yield return null;
			}
			else
			{
				Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("DOUBLE YOUR COINS!", "Watch a video to double your earned coins!", "Watch Video", null, false, "No"), delegate
				{
					if (Singleton<NSDK>.Instance.isVideoAvailable())
					{
						Singleton<NSDK>.Instance.ShowVideo(delegate
						{
							this.ShowAdsCompleted();
							this.RandomShopCategoryPopup(UnityEngine.Random.Range(0, this.storeCategorySprites.Length));
						}, delegate
						{
							this.RandomShopCategoryPopup(UnityEngine.Random.Range(0, this.storeCategorySprites.Length));
						});
					}
					else
					{
						if (NSDK.instance.IsReady())
						{
							NSDK.instance.ShowInterstitial(delegate
							{
								this.ShowAdsCompleted();
								this.RandomShopCategoryPopup(UnityEngine.Random.Range(0, this.storeCategorySprites.Length));
							}, delegate
							{
								this.RandomShopCategoryPopup(UnityEngine.Random.Range(0, this.storeCategorySprites.Length));
							});
						}
						else
						{
							this.RandomShopCategoryPopup(UnityEngine.Random.Range(0, this.storeCategorySprites.Length));
						}
					}
				}, null, delegate
				{
					this.RandomShopCategoryPopup(UnityEngine.Random.Range(0, this.storeCategorySprites.Length));
				}, false, false);
			}
			yield break;
		}

		/// <summary>
		/// After the configured delay, converts both ends to screen space. The start is one unit
		/// behind the source along its forward, plus the offset, seen by the gameplay camera; the
		/// target is seen by the UI camera. A pooled orb then flies between them and goes back to
		/// the pool after the flight duration.
		/// </summary>
		private IEnumerator DelaySpawnOrb(Transform fromTransform, Transform toTransform, OrbParticleConfig orbParticleConfig, Vector3 offset = default(Vector3))
		{
			float delay = orbParticleConfig.delay;
			yield return new WaitForSeconds(delay);
			Vector3 fromScreenSpace = this.mainCamera.WorldToScreenPoint(fromTransform.position - fromTransform.forward + offset);
			Vector3 toScreenSpace = this.uiCamera.WorldToScreenPoint(toTransform.position);
			float force = orbParticleConfig.force;
			float duration = orbParticleConfig.duration;
			// The end effect is started before the flight, with a wait equal to the flight
			// duration, so it lands as the orb arrives.
			base.StartCoroutine(this.SpawnEndOrb(duration, toTransform, orbParticleConfig));
			GameObject go = Manager<PoolManager>.Instance.ReuseObject(orbParticleConfig.prefab, default(Vector3), default(Quaternion));
			Singleton<ScreenSpaceManager>.Instance.MoveTowards(go.transform, fromScreenSpace, toScreenSpace, force, duration);
			CombatParticleSpawnManager.PlayParticles(go);
			yield return new WaitForSeconds(duration);
			Manager<PoolManager>.Instance.ReturnObject(go);
			yield break;
		}

		/// <summary>
		/// Places a pooled end effect at the target and moves the progression bar to the full
		/// overall score. The completion particle is turned on once the bar reaches its maximum.
		/// The effect is returned to the pool after the particle duration reported by
		/// PlayParticles.
		/// </summary>
		private IEnumerator SpawnEndOrb(float delay, Transform toTransform, OrbParticleConfig orbParticleConfig)
		{
			yield return new WaitForSeconds(delay);
			Vector3 toScreenSpace = this.uiCamera.WorldToScreenPoint(toTransform.position);
			GameObject go = Manager<PoolManager>.Instance.ReuseObject(orbParticleConfig.endPrefab, default(Vector3), default(Quaternion));
			Singleton<ScreenSpaceManager>.Instance.MoveTo(go.transform, toScreenSpace);
			if (this.progressionBar.transform.parent.gameObject.activeInHierarchy)
			{
				this.progressionBar.maxValue = Singleton<WorldManager>.Instance.ScoreNeededToGetKey;
				this.progressionBar.value = Singleton<UserDataManager>.Instance.overallResult.score;
				this.progressionText.text = ((this.progressionBar.value >= this.progressionBar.maxValue) ? "KEY OBTAINED" : string.Format("{0} / {1}", this.progressionBar.value, this.progressionBar.maxValue));
				this.progressionCompleteParticle.SetActive(this.progressionBar.value >= this.progressionBar.maxValue);
			}
			float duration = CombatParticleSpawnManager.PlayParticles(go);
			yield return new WaitForSeconds(duration);
			Manager<PoolManager>.Instance.ReturnObject(go);
			yield break;
		}

		/// <summary>
		/// Shows a loading overlay while the score is sent. On success, the buttons are enabled,
		/// the first-time check runs and the top 50 leaderboard is requested for analytics. On
		/// failure, the buttons stay hidden and an error popup offers a retry, which calls
		/// SubmitScore again, or a cancel, which enables the buttons without a submission.
		/// </summary>
		private void SubmitScore()
		{
			AnalyticsData.SendPlayEnd("Select_leaderboard", TournamentManager.IsTournamentMode);
			Screen<LoadingPanel>.Instance.ShowLoading("SUBMITTING SCORE...");
			ATSampleFlowHelper.SubmitScore(this.gameResultData.score.amount, delegate
			{
				this.payoutButtons.WillEnableButtons(true, true);
				this.TournamentFirstTime();
				ATSampleFlowHelper.RequestLeaderboardWithPrize(ATSampleFlowHelper.currentMatch, 50, new Action<LeaderboardItemWithPrize[]>(this.RequestTournamentLeaderboard));
				Screen<LoadingPanel>.Instance.HideLoading();
			}, delegate
			{
				this.payoutButtons.WillEnableButtons(false, true);
				Screen<LoadingPanel>.Instance.HideLoading();
				Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("Error!", "There is an error in sending your score. Would you like to try again?", "OK", null, false, "CANCEL"), delegate
				{
					Screen<LoadingPanel>.Instance.HideLoading();
					this.SubmitScore();
				}, null, delegate
				{
					this.payoutButtons.WillEnableButtons(true, true);
					this.TournamentFirstTime();
					Screen<LoadingPanel>.Instance.HideLoading();
				}, false, false);
			});
		}

		/// <summary>
		/// Only the entry flagged as the current player is reported, with a rank of zero or less
		/// sent as "No Rank". An empty array sends nothing.
		/// </summary>
		private void RequestTournamentLeaderboard(LeaderboardItemWithPrize[] leaderboardItemWithPrizes)
		{
			for (int i = 0; i < leaderboardItemWithPrizes.Length; i++)
			{
				if (leaderboardItemWithPrizes[i].isCurrentPlayer)
				{
					if (leaderboardItemWithPrizes[i].rank > 0)
					{
						AnalyticsData.SendLeaderboardAnalytics(ATSampleFlowHelper.currentMatch.tournamentDetails.title, this.gameResultData.score.amount, leaderboardItemWithPrizes[i].rank.ToString());
					}
					else
					{
						AnalyticsData.SendLeaderboardAnalytics(ATSampleFlowHelper.currentMatch.tournamentDetails.title, this.gameResultData.score.amount, "No Rank");
					}
				}
			}
		}

		/// <summary>
		/// Acts only while the first-time flag is 0, which stays so until GoToTournamentScene sets
		/// it to 1. The listed buttons are dimmed to half alpha and disabled, and the leaderboard
		/// arrow appears after 4 seconds.
		/// </summary>
		private void TournamentFirstTime()
		{
			if (TournamentManager.IsTournamentFirstTime == 0)
			{
				for (int i = 0; i < this.tournamentButtonsToDisable.Length; i++)
				{
					this.tournamentButtonsToDisable[i].interactable = false;
					this.tournamentButtonsToDisable[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
				}
				base.StartCoroutine(this.DelayArrow(4f));
			}
		}

		private IEnumerator DelayArrow(float delay = 4f)
		{
			yield return new WaitForSeconds(delay);
			this.arrowForLeaderboard.SetActive(true);
			yield break;
		}

		/// <summary>
		/// Runs after Awake's Load, so gameResultData is already set here.
		/// </summary>
		private void Start()
		{
			base.GetComponent<Animator>().SetTrigger("TransitionIn");
			// While the tournament end data is unsent, each session detail is added once. The date
			// is written in day/month/year form.
			if (TournamentManager.IsTournamentMode && TournamentManager.WillTournamentEndRecordData == 0)
			{
				string date = DateTime.Now.ToString("dd/MM/yyyy");
				if (!TournamentManager.tournamentGameEndDatas.ContainsKey("Date"))
				{
					TournamentManager.tournamentGameEndDatas.Add("Date", date);
				}
				if (!TournamentManager.tournamentGameEndDatas.ContainsKey("AppVersion"))
				{
					TournamentManager.tournamentGameEndDatas.Add("AppVersion", Singleton<VersionChecker>.Instance.CurrentVersionName);
				}
				if (!TournamentManager.tournamentGameEndDatas.ContainsKey("UserID"))
				{
					TournamentManager.tournamentGameEndDatas.Add("UserID", SystemInfo.deviceUniqueIdentifier);
				}
				if (!TournamentManager.tournamentGameEndDatas.ContainsKey("SessionID"))
				{
					TournamentManager.tournamentGameEndDatas.Add("SessionID", "YOUR_SESSION_ID");
				}
			}
			base.StartCoroutine(this.SpawningScoreCounter());
			base.StartCoroutine(this.SpawningScoreButtonHitParticle());
			Singleton<GooglePlayServicesManager>.Instance.SubmitLeaderboardScore(this.gameResultData.score.amount);
			Singleton<AchievementManager>.Instance.EvaluateEndGame();
			// An interstitial is shown on entry whenever one is ready, with no callbacks.
			if (Singleton<NSDK>.Instance.IsReady())
			{
				Singleton<NSDK>.Instance.ShowInterstitial(null, null);
			}
		}

		/// <summary>
		/// Fills the counter's digit texts with random digits, except for the last two, which copy
		/// the first two. This makes the strip end on the digits it starts with. For example, with
		/// five texts, 0 to 2 get random digits, 3 copies 0 and 4 copies 1. At least two texts are
		/// needed.
		/// </summary>
		private void RandomizeTextNumbers(Text[] texts)
		{
			for (int i = 0; i < texts.Length; i++)
			{
				if (i >= texts.Length - 1)
				{
					texts[i].text = texts[1].text;
				}
				else
				{
					if (i >= texts.Length - 2)
					{
						texts[i].text = texts[0].text;
					}
					else
					{
						texts[i].text = UnityEngine.Random.Range(0, 10).ToString();
					}
				}
			}
		}

		/// <summary>
		/// Adds one extra counter copy for each digit beyond the first, spread over 2 seconds. For
		/// example, score 4520 gives log10 ≈ 3.66, so 3 copies, one every 0.67 s, at speeds 1.75,
		/// 2.0 and 2.25. Scores from 1 to 9 add none. The score &gt; 0 guard keeps Log10 away from
		/// zero.
		/// </summary>
		private IEnumerator SpawningScoreCounter()
		{
			MasterAudio.PlaySoundAndForget("highscore_count", 1f, null, 0f, null);
			this.scoreCounter.GetComponent<Animator>().SetFloat("speedMultiplier", 1.5f);
			this.RandomizeTextNumbers(this.scoreCounter.GetComponentsInChildren<Text>());
			int score = this.gameResultData.score.amount;
			if (score > 0)
			{
				int digits = (int)Mathf.Log10(score);
				float waitTime = 2f;
				for (int i = 0; i < digits; i++)
				{
					yield return new WaitForSeconds(waitTime / digits);
					GameObject go = UnityEngine.Object.Instantiate<GameObject>(this.scoreCounter, this.scoreCounter.transform.parent);
					float speedMultiplier = 1.5f + 0.25f * (i + 1);
					go.GetComponent<Animator>().SetFloat("speedMultiplier", speedMultiplier);
					this.RandomizeTextNumbers(go.GetComponentsInChildren<Text>());
				}
			}
			yield break;
		}

		/// <summary>
		/// After 3 seconds, swaps the counting sound for the highscore sound and bursts a particle
		/// at the score text's screen position. The burst is destroyed after its main duration.
		/// After 3 more seconds, the back button is allowed.
		/// </summary>
		private IEnumerator SpawningScoreButtonHitParticle()
		{
			yield return new WaitForSeconds(3f);
			MasterAudio.StopAllOfSound("highscore_count");
			MasterAudio.PlaySoundAndForget("highscore", 1f, null, 0f, null);
			GameObject prefab = this.scoreButtonHitParticleConfig.prefab;
			if (prefab != null)
			{
				Vector3 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, this.scoreText.rectTransform.position);
				GameObject go = UnityEngine.Object.Instantiate<GameObject>(prefab);
				Singleton<ScreenSpaceManager>.Instance.MoveTo(go.transform, pos);
				ParticleSystem ps = go.GetComponentInChildren<ParticleSystem>();
				if (ps != null)
				{
					UnityEngine.Object.Destroy(go, ps.main.duration);
				}
			}
			yield return new WaitForSeconds(3f);
			this.allowBackButton = true;
			yield break;
		}

		/// <summary>
		/// Expects Coin to already include the earned amount, since ShowAdsCompleted adds it first.
		/// Up to 10 coins get one orb each; more get floor(log10) × 10 orbs. For example, 250 coins
		/// with a total of 1250 gives 20 orbs counting from 1000, and orb 5 shows 1062.
		/// </summary>
		private IEnumerator SpawningCoinOrbs(int amount, float delay = 5f)
		{
			if (amount > 0)
			{
				yield return new WaitForSeconds(delay);
				Vector3 fromScreenSpace = RectTransformUtility.WorldToScreenPoint(Camera.main, this.earnedCoinIcon.rectTransform.position);
				Vector3 toScreenSpace = RectTransformUtility.WorldToScreenPoint(Camera.main, this.totalCoinIcon.rectTransform.position);
				int startTotal = Singleton<UserDataManager>.Instance.Coin - amount;
				int endTotal = Singleton<UserDataManager>.Instance.Coin;
				int spawnCount = (amount > 10) ? ((int)Mathf.Log10(amount) * 10) : amount;
				for (int i = 0; i < spawnCount; i++)
				{
					yield return new WaitForSeconds(0.1f);
					GameObject go = UnityEngine.Object.Instantiate<GameObject>(this.coinOrbParticleConfig.prefab);
					float duration = 1f;
					Singleton<ScreenSpaceManager>.Instance.MoveTowards(go.transform, fromScreenSpace, toScreenSpace, 15f, duration);
					UnityEngine.Object.Destroy(go, duration);
					// The fraction i / spawnCount never reaches 1. That is why the text is set to
					// the real total one second after the last orb.
					int earned = (int)Mathf.Lerp(startTotal, endTotal, (float)i / spawnCount);
					base.StartCoroutine(this.SpawningEndOrb(duration, toScreenSpace, earned));
				}
				yield return new WaitForSeconds(1f);
				this.totalCoinText.text = Singleton<UserDataManager>.Instance.Coin.ToString();
			}
			yield break;
		}

		/// <summary>
		/// When the orb lands, shows its intermediate total and plays the end burst at the target
		/// point.
		/// </summary>
		private IEnumerator SpawningEndOrb(float delay, Vector3 toScreenSpace, int amount)
		{
			yield return new WaitForSeconds(delay);
			this.totalCoinText.text = amount.ToString();
			GameObject go = UnityEngine.Object.Instantiate<GameObject>(this.coinOrbParticleConfig.endPrefab);
			Singleton<ScreenSpaceManager>.Instance.MoveTo(go.transform, toScreenSpace);
			ParticleSystem ps = go.GetComponentInChildren<ParticleSystem>();
			if (ps != null)
			{
				UnityEngine.Object.Destroy(go, ps.duration);
			}
			yield break;
		}

		/// <summary>
		/// Used only on the first post-tutorial payout outside tournament mode.
		/// </summary>
		private IEnumerator WaitToGoToMainScreenAfterTutorial(float waitTime)
		{
			yield return new WaitForSeconds(waitTime);
			this.Exit();
			MainScreen.Load();
			yield break;
		}

		public void OnRetryClick()
		{
			AnalyticsData.SendPlayEnd("select_play_again", TournamentManager.IsTournamentMode);
			MasterAudio.PlaySoundAndForget("ui_buttonclick", 1f, null, 0f, null);
			// In tournament mode with the end data unsent, the chosen action is stored once under
			// "Game_Result_Screen". Otherwise, once the tutorial is done, first-play analytics are
			// sent. The shop and main menu handlers follow the same pattern.
			if (TournamentManager.IsTournamentMode && TournamentManager.WillTournamentEndRecordData == 0)
			{
				if (!TournamentManager.tournamentGameEndDatas.ContainsKey("Game_Result_Screen"))
				{
					TournamentManager.tournamentGameEndDatas.Add("Game_Result_Screen", PayoutScreenActions.Play_Again.ToString());
				}
			}
			else
			{
				if (TutorialManager.IsTutorialDone)
				{
					AnalyticsData.SendFirstPlayEndDataAnalytics("Select_Play_Again");
				}
			}
			this.Exit();
			GameplayScreen.Load();
		}

		/// <summary>
		/// Same flow as OnRetryClick, but it records the shop action and opens the shop's default
		/// section.
		/// </summary>
		public void OnShopClick()
		{
			AnalyticsData.SendPlayEnd("select_shop", TournamentManager.IsTournamentMode);
			MasterAudio.PlaySoundAndForget("ui_buttonclick", 1f, null, 0f, null);
			if (TournamentManager.IsTournamentMode && TournamentManager.WillTournamentEndRecordData == 0)
			{
				if (!TournamentManager.tournamentGameEndDatas.ContainsKey("Game_Result_Screen"))
				{
					TournamentManager.tournamentGameEndDatas.Add("Game_Result_Screen", PayoutScreenActions.Shop.ToString());
				}
			}
			else
			{
				if (TutorialManager.IsTutorialDone)
				{
					AnalyticsData.SendFirstPlayEndDataAnalytics("Select_Shop");
				}
			}
			this.Exit();
			ShopScreen.Load(string.Empty);
		}

		/// <summary>
		/// Unless "removeads" is unlocked, plays a rewarded video, or an interstitial if no video
		/// is available, before leaving for the main screen.
		/// </summary>
		public void OnMainMenuClick()
		{
			if (!Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("removeads"))
			{
				if (Singleton<NSDK>.Instance.isVideoAvailable())
				{
					Singleton<NSDK>.Instance.ShowVideo(delegate
					{
					}, null);
				}
				else
				{
					if (NSDK.instance.IsReady())
					{
						NSDK.instance.ShowInterstitial(null, null);
					}
				}
			}
			AnalyticsData.SendPlayEnd("select_home", TournamentManager.IsTournamentMode);
			MasterAudio.PlaySoundAndForget("ui_buttonclick", 1f, null, 0f, null);
			if (TournamentManager.IsTournamentMode && TournamentManager.WillTournamentEndRecordData == 0)
			{
				if (!TournamentManager.tournamentGameEndDatas.ContainsKey("Game_Result_Screen"))
				{
					TournamentManager.tournamentGameEndDatas.Add("Game_Result_Screen", PayoutScreenActions.Home.ToString());
				}
			}
			else
			{
				if (TutorialManager.IsTutorialDone)
				{
					AnalyticsData.SendFirstPlayEndDataAnalytics("Select_MainMenu");
				}
			}
			this.Exit();
			MainScreen.Load();
		}

		/// <summary>
		/// Sends the first-tournament end data once, when the first-time flag is 1, and then marks
		/// it sent. GoToTournamentScene calls Exit before setting that flag, so the send happens on
		/// a later exit. The raycaster is disabled so no clicks reach the panel during
		/// TransitionOut.
		/// </summary>
		private void Exit()
		{
			this.bheemAnimator.SetTrigger("Jump");
			if (TournamentManager.IsTournamentFirstTime == 1 && TournamentManager.WillTournamentEndRecordData == 0)
			{
				BeltarixUnityWrapper.NAZARASDK.Analytics.TDLogEvent(ParameterName.First_Play_Tournament_End.ToString(), TournamentManager.tournamentGameEndDatas);
				TournamentManager.WillTournamentEndRecordData = 1;
			}
			this.progressionCompleteParticle.SetActive(false);
			base.GetComponentInChildren<GraphicRaycaster>().enabled = false;
			base.GetComponent<Animator>().SetTrigger("TransitionOut");
		}

		/// <summary>
		/// Ignored until the tutorial payout is done. A video is preferred and an interstitial is
		/// the fallback. If neither is available, nothing happens.
		/// </summary>
		public void OnDoubleCoinClick()
		{
			if (TutorialManager.IsTutorialPayoutDone)
			{
				MasterAudio.PlaySoundAndForget("ui_buttonclick", 1f, null, 0f, null);
				if (Singleton<NSDK>.Instance.isVideoAvailable())
				{
					Singleton<NSDK>.Instance.ShowVideo(delegate
					{
						this.ShowAdsCompleted();
					}, null);
				}
				else
				{
					if (NSDK.instance.IsReady())
					{
						NSDK.instance.ShowInterstitial(delegate
						{
							this.ShowAdsCompleted();
						}, null);
					}
				}
			}
		}

		/// <summary>
		/// Hides the button so the reward can't be claimed from it again. The "doublecoin" popup
		/// replaces [coins] with the earned amount. Either callback adds that amount once more,
		/// doubling the run's coins, before the orb animation that relies on the updated total.
		/// </summary>
		private void ShowAdsCompleted()
		{
			this.doubleCoinButton.SetActive(false);
			Dictionary<string, string> tags = new Dictionary<string, string>
			{
				{
					"[coins]",
					this.gameResultData.coin.amount.ToString()
				}
			};
			Singleton<GenericPopupManager>.Instance.Show("doublecoin", delegate
			{
				Singleton<UserDataManager>.Instance.Coin += this.gameResultData.coin.amount;
				base.StartCoroutine(this.SpawningCoinOrbs(this.gameResultData.coin.amount, 0f));
			}, tags, delegate
			{
				Singleton<UserDataManager>.Instance.Coin += this.gameResultData.coin.amount;
				base.StartCoroutine(this.SpawningCoinOrbs(this.gameResultData.coin.amount, 0f));
			}, false);
		}

		/// <summary>
		/// The first time, opens the tournament screen and sets the flag. After that, compete
		/// starts gameplay directly.
		/// </summary>
		public void GoToTournamentScene()
		{
			this.Exit();
			if (TournamentManager.IsTournamentFirstTime == 0)
			{
				TournamentScreen.Load();
				TournamentManager.IsTournamentFirstTime = 1;
			}
			else
			{
				GameplayScreen.Load();
			}
		}
	}
}
