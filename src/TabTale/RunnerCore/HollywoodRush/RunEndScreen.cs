/*
 * Drives the end-of-run results screen. SetScreen picks the buttons and colours for a win or a
 * loss, fills in the objective text, saves progress and starts per-frame count-ups of score and
 * coins. It also asks the fame service for level-ups. OnEnable poses the player and camera for the
 * stored state and may show the first-level tutorial mask. It also sets up the coin-doubler
 * purchase panel, the leaderboard and item unlocks. Count-ups run through the updater delegate,
 * which Update calls every frame.
 */
using System;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;

using TabTale;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class RunEndScreen : GameView
	{
		public const string WIN_MSG = "AWESOME";
		public const string LOOSE_MSG = "FAILED!";
		
		public enum State
		{
			WIN,
			LOSE,
			QUIT
		};
		
		public State state;
		public Color winColor;
		public Color loseColor;
		
		public Text objectiveDescription;
		public Image objectiveIconFrame;
		public Image objectiveIcon;
		
		public Camera playerCamera;
		
		public RectTransform newHighScore;
		
		public Text topFilmLabel;
		public Text scoreText;
		public Text currencyText;
		
		public Button backToMapButton;
		public Button continueButton;
		public Button tryAgainButton;

		//Leaderboard Component
		public MapPlayerLeaderboardView LeaderboardsObject;
		public FameBar fameBar;

		[Header("Gift Button")]
		public GiftButtonView giftButton;
		/// <summary>
		/// Kept so that the new-high-score badge appears only when the score count-up ends.
		/// </summary>
		private bool _isHighScore;

		public void SetScreen(State state, int score, bool highScore)
		{
			_isHighScore = highScore;

			// Every button and the badge are hidden first, then only the ones for this outcome are
			// shown again.
			continueButton.gameObject.SetActive(false);
			tryAgainButton.gameObject.SetActive(false);
			backToMapButton.gameObject.SetActive(false);
			newHighScore.gameObject.SetActive(false);

			bool isWin = state == State.WIN;
			topFilmLabel.text = isWin ? WIN_MSG : LOOSE_MSG;

			continueButton.gameObject.SetActive(isWin);
			continueButton.interactable = isWin;
			tryAgainButton.gameObject.SetActive(!isWin);
			tryAgainButton.interactable = !isWin;
			backToMapButton.gameObject.SetActive(true);
			backToMapButton.interactable = true;

			scoreText.text = "0";

			objectiveDescription.color = winColor;
			objectiveIconFrame.color = winColor;
			if (!isWin)
			{
				objectiveDescription.color = loseColor;
				objectiveIconFrame.color = loseColor;
			}

			objectiveIcon.sprite = LevelUI.instance.objectiveProgressBar.bannerObjectiveIcon.sprite;

			// A "%n" marker is replaced with the amount for the next star. Zero stars uses
			// oneStarAmount, one star uses twoStarAmount, and two or more use threeStarAmount. For
			// example, "Collect %n coins" with one star and twoStarAmount 500 becomes "Collect 500
			// coins". Only the text on either side of the first marker is kept.
			ObjectiveDescription objective = GameRuntime.Runtime.currentObjective.description;
			string descriptionText = objective.description;
			if (descriptionText.Contains("%n"))
			{
				string[] parts = Regex.Split(descriptionText, "%n");
				int starAmount = objective.oneStarAmount;
				if (GameRuntime.Runtime.currentObjective.stars == 1)
				{
					starAmount = objective.twoStarAmount;
				}
				else if (GameRuntime.Runtime.currentObjective.stars >= 2)
				{
					starAmount = objective.threeStarAmount;
				}
				descriptionText = parts[0] + starAmount + parts[1];
			}
			if (descriptionText.Contains("%p"))
			{
				string[] parts = Regex.Split(descriptionText, "%p");
				descriptionText = parts[0] + Powerup.GetPowerupName(objective.powerupType) + parts[1];
			}
			objectiveDescription.text = descriptionText;

			this.state = state;

			// Progress is written before the count-ups start, so saving does not depend on the
			// animation finishing.
			GameRuntime.Runtime.WriteProgress();

			EnterCountUpFameState(GameRuntime.Runtime.totalScore, 0);
			EnterCountUpCoinsState(GameRuntime.Runtime.softCurrencyCollected, 0, false);

			AddXP();
		}

        [Inject]
        public IStoreManager storeManager { get; set; }

		[Header("Buy Perma Doubler")]
		public Button doubleUpButton;
		public Text permaDoublerPrice;
		public Text permaDoublerMessage;
		public Text doubleUpLabel;
		public Image tick;
		public GameObject buyPermaDoublerScreen;
		public GameObject buyDoublerDialog;
		public GameObject tutorialMask;

		public float countUpFameDuration = 1.0f;
		public float countUpCoinDuration = 1.0f;

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }
        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }
        [Inject]
        public IAPConfigModel iapConfigModel { get; set; }
        [Inject]
        public IBillingService billingService { get; set; }
        [Inject]
        public UnlockService unlockService { get; set; }
        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }
        [Inject]
        public NoUnlocksOrFinishedAllUnlocks noUnlocksOrFinishedAllUnlocks { get; set; }


        /// <summary>
        /// Sets inInventory when the player already owns "PermaDoubleCoin", and returns the
        /// doubler's store price whether it is owned or not.
        /// </summary>
        public string InitPermaDouble(out bool inInventory)
        {
            inInventory = false;
            string price = String.Empty;

            ItemData items = inventoryStateModel.GetItem("PermaDoubleCoin");
            if (items != null)
            {
                inInventory = true;
            }

            var itemConfigData = itemConfigModel.GetItem("PermaDoubleCoin");
            price = GetLocalizedPrice(itemConfigData.id);
            return price;
        }

        public string GetLocalizedPrice(string itemConfigId)
        {
            // The item config id leads to its IAP config id, which leads to the billing product
            // id. If the billing service throws, the price shows as "--".
            string iapConfigId = iapConfigModel.GetIAPId(itemConfigModel.GetItem(itemConfigId).iapConfigId);
            string localizedPrice = "--";
            try {
                localizedPrice = billingService.GetLocalizedPriceString(iapConfigId);
            }
            catch (Exception e) {
                Debug.LogWarning(("There was an exception while getting localized price: " + e.ToString()));
            }
            return localizedPrice;
        }

        [Inject]
        public DeltaDNAManagerEvents deltaDNAManagerEvents { get; set; }

		public void ButtonBuyPermaDoubler()
		{
			deltaDNAManagerEvents.UIInteractionEvent(itemConfigModel.GetItem("PermaDoubleCoin").name, "EndScreen-DoubleUp");

			// The screen stays locked until OnDoubleCoinsDone runs, and every path through that
			// method unlocks it.
			LevelUI.instance.ScreenLock(true);

            storeManager.BuyItem("PermaDoubleCoin")
				.Done((result) => {
  					OnDoubleCoinsDone(result);
				});
		}

        public void OnDoubleCoinsDone(BuyItemResult res)
        {
            if (res.purchaseIAPResult != null)
            {
                if (res.purchaseIAPResult.result == PurchaseIAPResult.SUCCESS)
                {
                    LevelUI.instance.ScreenUnlock();

                    doubleUpLabel.text = "DOUBLED UP!";
                    tick.gameObject.SetActive(true);
                    buyPermaDoublerScreen.SetActive(false);
                    doubleUpButton.enabled = false;

                    // The player already holds this run's coins, so adding the same amount again
                    // doubles them. With 120 collected, currency rises by 120 and the label counts
                    // up from 120 to 240.
                    currencyStateModel.IncreaseCurrency(Currency.Type.SOFT, GameRuntime.Runtime.softCurrencyCollected);

                    EnterCountUpCoinsState(GameRuntime.Runtime.softCurrencyCollected * 2, GameRuntime.Runtime.softCurrencyCollected, true);
                }
                else
                {
                    LevelUI.instance.ScreenUnlock();
                }
            }
            else
            {
                LevelUI.instance.ScreenUnlock();
            }
        }		

		private void OnEnable()
		{
            int level = 0;
            // If the id is not a number, TryParse leaves 0. That value and any value outside 1..50
            // become 1, so such levels also get the level-one tutorial check.
            Int32.TryParse(GameRuntime.Runtime.currentLevelConfig.id, out level);
            if (level < 1 || level > 50)
            {
                level = 1;
            }

            if (level == 1)
            {
                GameElementData firstLevelStar = null;
                int numStars = 0;
                // Scans the progress list from the end and takes the last OBJECTIVE_STARS entry.
                // The mask shows when there is no such entry or it holds zero stars.
                for (var i = GameRuntime.Runtime.currentLevelState.progress.Count; --i >= 0;)
                {
                    GameElementData data = GameRuntime.Runtime.currentLevelState.progress[i];
                    if (data.key == Objective.ProgressType.OBJECTIVE_STARS.ToString())
                    {
                        firstLevelStar = data;
                        numStars = firstLevelStar.value;
                        break;
                    }
                }
                if(null == firstLevelStar || 0 == numStars)
                {
                    ShowTutorialMask();
                }
            }

			//Leaderboard object
			LeaderboardsObject.setExpandable (false);
			LeaderboardsObject.CheckLoginAndShowleaderboard (level);


			bool inInventory = false;
			string permaDoubler = InitPermaDouble(out inInventory);

			if (inInventory)
			{
				doubleUpLabel.text = "DOUBLED UP!";
				tick.gameObject.SetActive(true);
				doubleUpButton.enabled = false;
			}

			permaDoublerMessage.text = "Get the coin doubler and double all coin gained <color=#CC6B1FFF>FOREVER!</color>";
			permaDoublerPrice.text = "BUY NOW!\n" + permaDoubler;

			currencyText.text = "0";

			// Puts the camera 0.34 units above the player and 1.1 units back along z.
			Vector3 pos = PlayerController.player._selfTransform.position;
			pos[1] += 0.34f;
			pos[2] -= 1.1f;
			playerCamera.transform.position = pos;
			
			PlayerController.player.visual.localPosition = Vector3.zero;

			// This reads the state stored by the most recent SetScreen call, or the inspector
			// value if SetScreen has not run yet.
			if (state == State.WIN)
			{
				PlayerController.player.animator.Play("Idle");
				
				PlayerController.player._selfTransform.localRotation = Quaternion.identity;
				// Turns the model 180 degrees around Y so it faces the camera.
				PlayerController.player.visual.localEulerAngles = Vector3.up * 180;
			}
			else
			{
				PlayerController.player.animator.SetFloat("deathSelector", (float) DeathType.CHASERS_CATCH);
				PlayerController.player.animator.SetTrigger("die");
			}
			
			Rect rect = playerCamera.rect;
			// Moves the viewport horizontally with screen shape. At a 16:9 aspect of about 1.778,
			// x = -1.03 + 1.333 = 0.303.
			rect.x = -1.03f + Camera.main.aspect * 0.75f;
			playerCamera.rect = rect;

            // Old listeners are cleared so that re-enabling the screen does not stack handlers.
            // The handler also removes itself after its first call, since UnlockItems may raise
            // this signal.
            noUnlocksOrFinishedAllUnlocks.RemoveAllListeners();
            noUnlocksOrFinishedAllUnlocks.AddListener(() =>
            {
                fameBar.UpdateToPrevLevel();
                noUnlocksOrFinishedAllUnlocks.RemoveAllListeners();
            });
            unlockService.UnlockItems();
		}

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Listeners are dropped so the signal cannot call back into a destroyed view.
            noUnlocksOrFinishedAllUnlocks.RemoveAllListeners();
        }

		public void ButtonDoubleUp()
		{
			buyPermaDoublerScreen.SetActive(true);
			TTShop.instance.deltaDNAManagerEvents.ShopEnteredEvent ("5", "EndScreen-DoubleUp", "Real", UnityEngine.Application.loadedLevelName);
		}

		private void ShowTutorialMask()
		{
			tutorialMask.SetActive(true);
			giftButton.gameObject.SetActive(false);
		}

        [Inject]
        public FameLevelUpService fameLevelUpService { get; set; }
        [Inject]
        public PlayerStateModel playerStateModel { get; set; }
        [Inject]
        public GameConfigModel gameConfigModel { get; set; }
        [Inject]
        public FameLeveledUpSignal fameLeveledUpSignal { get; set; }
        [Inject]
        public TitleConfigModel titleConfigModel { get; set; }

        public void AddXP()
        {
            // The listener is reset before LevelUp runs, so only one OnLeveledUp call receives the
            // result.
            fameLeveledUpSignal.RemoveAllListeners();
            fameLeveledUpSignal.AddListener(OnLeveledUp);
            fameLevelUpService.LevelUp();
        }

        public void OnLeveledUp(int[] levelsGained, System.Collections.Generic.List<ItemConfigData> rewards, float startXpValue, float endXPValue)
        {
            int level = 0;
            int levelFrom = playerStateModel.fameLevel;
            // With no levels gained, the bar stays at the current fame level and uses the
            // titles[0] entry. Otherwise it runs from the level before the first gain to the last
            // gain. For example, {4, 5} gives levelFrom 3, level 5 and a count of 2.
            if (levelsGained.Length > 0)
            {
                level = levelsGained[levelsGained.Length - 1];
                levelFrom = (levelsGained[0] - 1);
            }
            fameBar.LevelUp(levelsGained.Length, startXpValue, endXPValue, levelFrom, level, titleConfigModel.titles[level], titleConfigModel.descriptions[level], rewards);
        }

		private int _currenctFameValue;
		private int _targetFameValue;
		private int _fameIncrement;

		private int _currenctCoinValue;
		private int _targetCoinValue;
		private int _coinIncrement;

		private void EnterCountUpFameState(int toValue, int startValue = 0)
		{
			_currenctFameValue = startValue;
			_targetFameValue = toValue;

			scoreText.text = startValue.ToString();

			// The step assumes about 60 frames per second. For example, counting 0 to 1000 over 1
			// second gives ceil(16.67) = 17 per frame, so the target is reached after 59 frames.
			// Equal start and target values give a step of 0, and the count finishes on the first
			// frame.
			_fameIncrement = Mathf.CeilToInt((toValue - startValue) / (60f * countUpFameDuration));

			// Removing before adding keeps CountUpFame subscribed at most once, even when this
			// method is called again.
			updater -= CountUpFame;
			updater += CountUpFame;
		}

		private void CountUpFame()
		{
			_currenctFameValue += _fameIncrement;
			scoreText.text = _currenctFameValue.ToString();

			if(_currenctFameValue >= _targetFameValue)
			{
				ExitCountUpFameState();
			}
		}

		private void ExitCountUpFameState()
		{
			// The last step can overshoot the target, so the value is snapped back to it.
			_currenctFameValue = _targetFameValue;
			scoreText.text = _currenctFameValue.ToString();
			updater -= CountUpFame;
			
			newHighScore.gameObject.SetActive(_isHighScore);
		}

		private bool _fromDoubleUp;

		private void EnterCountUpCoinsState(int toValue, int startValue = 0, bool fromDoubleUp = false)
		{
			_currenctCoinValue = startValue;
			_targetCoinValue = toValue;
			
			currencyText.text = startValue.ToString();
			
			// Uses the same per-frame step formula as the score count-up, with its own duration.
			_coinIncrement = Mathf.CeilToInt((toValue - startValue) / (60f * countUpCoinDuration));

			_fromDoubleUp = fromDoubleUp;
			
			updater -= CountUpCoins;
			updater += CountUpCoins;
		}
		
		private void CountUpCoins()
		{
			_currenctCoinValue += _coinIncrement;
			currencyText.text = _currenctCoinValue.ToString();
			
			if(_currenctCoinValue >= _targetCoinValue)
			{
				ExitCountUpCoinsState();
			}
		}

		private void ExitCountUpCoinsState()
		{
			_currenctCoinValue = _targetCoinValue;
			currencyText.text = _currenctCoinValue.ToString();
			updater -= CountUpCoins;
		}
		
		/// <summary>
		/// Holds every per-frame callback. Awake adds CoreEventManager.IdleVoid, so the delegate
		/// stays non-null after both count-ups remove themselves and Update can call it without a
		/// check.
		/// </summary>
		private VoidDelegate  updater;
		
		private void Update ()
		{
			updater ();
		}

        protected override void Awake()
        {
            base.Awake();

            updater -= CoreEventManager.IdleVoid; 
            updater += CoreEventManager.IdleVoid;
        }
	}
}
