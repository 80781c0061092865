/*
 * Drives the level-map screen: its popups, buttons, badges and audio toggles, using injected
 * models and signals for currency, inventory, progress, ads, social sign-in and billing. Start
 * sets up the platform buttons and music, applies the mute state, registers the map back-button
 * handler and listeners, and refreshes the free-video button and both exclamation badges.
 * OnDestroy removes the back-button handlers and signal listeners. Each popup registers its own
 * back-button handler with the shared BackButtonManager when it opens, and its close button
 * removes that handler again, so the two must stay paired. Gate unlocking works on
 * keyUnlocksGateIndex, which must be set before the key path or the paid path runs; it then
 * updates player state, the MapManager and the gate's animation.
 */
namespace TabTale.RunnerCore.HollywoodRush
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine.UI;
	using DarkTonic.MasterAudio;
	using TabTale;
	using TabTale.Publishing;
	
	
	public class MapGuiControl : GameView {

		/// <summary>
		/// Source of the gate objects and the map camera, and of the button and gate setup that
		/// this view rebuilds after a sync or a paid unlock.
		/// </summary>
		public MapManager manager;

		public GameObject SettingsPanel;
		
		public GameObject GameCenterPanel;
		
		public GameObject PleaseLoginIosPanel;
		
		public GameObject CheatPanel;
		
		public GameObject UnlockGatePanel;
		
		public GameObject KeyScreenPanel;

		public GameObject FriendsLeaderboardPanel;
		
		public GameObject ButtonFreeVideo;
		
		public GameObject ExitGamePanel;

		public GameObject NoInternetConnectionPanel;
		
		public GameObject EdgarRewardPanel;

		public GameObject FacebookLoginRewardPanel;

		public GameObject DebugEnableButton;

		public GameObject ButtonRestorePurchases;

		public GameObject RedExclamation_Me;
		public GameObject RedExclamation_Shop;
		
		public TopScoreLeaderboardView topScoreLeaderboardView;

		public GameObject keyObject;

		public Text numberOfStarsKey;

		public Text numberOfStarsGateLocked;

		public GameObject gateOpenTsunamiEffect;

		/// <summary>
		/// Index into manager.gateObjects that both the key unlock and the paid unlock act on. It
		/// starts at -1 and must hold a valid index before either path runs, or the indexing fails.
		/// </summary>
		public int keyUnlocksGateIndex = -1;

		public GameObject GameCenterIconAndroid;

		public GameObject GameCenterIconIOS;

		public GameObject GooglePlayButton;

		public GameObject GooglePlayCheck;

		public GameObject UI_SoundOn;
		public GameObject UI_SoundOff;
		public GameObject UI_MusicOn;
		public GameObject UI_MusicOff;

		/// <summary>
		/// Shown while a manual purchase restore runs and hidden again in RestorePurchaseComplete.
		/// </summary>
		[Header("Contacting Store Panel")]
		public Transform contactingStorePanel;

		public Text versionNumber;



		/// <summary>
		/// The [Inject] properties must be filled before Awake runs, because Awake already calls
		/// backButtonManager.
		/// </summary>
		[Inject]
		public SettingsStateModel settingState { get; set; }
		
		[Inject]
		public InterstitialDoneSignal interstitialDoneSignal { get; set; }
		
		[Inject]
		public RequestRewardedAdsSignal requestRewardedAdsSignal { get; set; }
		
		[Inject]
		public IRewardedAds rewardedAds { get; set; }
		
		[Inject]
		public RewardedAdResultSignal rewardedAdResultSignal { get; set; }
		
		[Inject]
		public CurrencyStateModel currencyStateModel { get; set; }
		
		[Inject]
		public PlayerStateModel playerState { get; set; }
		
		[Inject]
		public ServerTime serverTime { get; set; }
		
		[Inject]
		public BackButtonManager backButtonManager { get; set; }
		
		[Inject]
		public NetworkCheck networkCheck { get; set; }
		
		[Inject]
		public ISocialService socialService { get; set; }

		[Inject]
		public RequestShowAchievementsSignal showAchievementsSignal { get; set; }

		[Inject]
		public RequestShowLeaderboardSignal showLeaderboardSignal { get; set; }

		/// <summary>
		/// This is a plain field set in the scene, not an injected property like its neighbours;
		/// Start calls its CheckShow.
		/// </summary>
		public FacebookPopup facebookPopup;

		[Inject]
		public DeltaDNAManagerEvents deltaDNAmanager { get; set; }
		
		[Inject]
		public ISocialSync socialSync { get; set; }
		
		[Inject]
		public ProgressStateModel progressStateModel { get; set; }
		
		[Inject]
		public SignalBlackboardHax signalBlackboardHax { get; set; }
		
		[Inject]
		public ModelSyncCompletedSignal modelSyncCompletedSignal { get; set; }
		
		[Inject]
		public ItemConfigModel itemConfigModel { get; set; }
		
		[Inject]
		public ItemGroupConfigModel itemGroupConfigModel { get; set; }
		
		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }

		[Inject]
		public AchievementManager achievementManager { get; set; }

		[Inject]
		public GeneralParameterConfigModel generalParameters{get;set;}

		[Inject]
		public MysteryBoxOpenedSignal mysteryBoxOpenedSignal {get;set;}

		[Inject]
		public OpenMysteryBoxSignal openMysteryBoxSignal {get;set;}

		[Inject]
		public IBillingService billingService{get;set;}

		protected override void Awake () {
			base.Awake();
			// Clears every back-button handler before Start registers this map's own handler.
			backButtonManager.clearAll();
		}
		/// <summary>
		/// Opens a premium mystery box through the signal and returns the first reward. The value
		/// is captured by a one-shot listener, so it is non-null only if the opened signal fires
		/// while Dispatch is still running; otherwise null comes back. The rewards list must not be
		/// empty.
		/// </summary>
		public GameElementData CollectMysteryBoxStuff()
		{
			GameElementData res = null;
			mysteryBoxOpenedSignal.AddOnce((MysteryBoxData mbData) => {
				res = mbData.rewards[0];
				});
			openMysteryBoxSignal.Dispatch(itemConfigModel.GetConfig("PremiumMysteryBox"));
			return res;
		}
		/// <summary>
		/// Same flow as the method above, but the listener ignores the box's rewards. It adds 5000
		/// soft currency and returns a matching SOFT element of 5000, and the result is again null
		/// unless the signal fires during Dispatch.
		/// </summary>
		public GameElementData CollectMysteryBoxStuffFirstHardcode()
		{
			GameElementData res = null;
			mysteryBoxOpenedSignal.AddOnce((MysteryBoxData mbData) => {
				currencyStateModel.IncreaseCurrency(Currency.Type.SOFT,5000);
				res = new GameElementData(GameElementType.Currency,"SOFT",5000);
			});
			openMysteryBoxSignal.Dispatch(itemConfigModel.GetConfig("PremiumMysteryBox"));
			return res;
		}
		/// <summary>
		/// Grants a one-time review bundle, but only when the isReview general parameter is true
		/// and the bundle has not been collected yet. The bundle is 999 hard currency, 200000 soft
		/// currency, ten characters, and four upgrades unlocked at level 0 and put in use. The
		/// collected flag is set partway through, so any later call skips the whole block.
		/// </summary>
		private void ReviewCheck()
		{
			Debug.LogWarning("Checking for Review Mode...");
			if ((!playerState.GetState().isReviewRewardCollected) && generalParameters.GetBool("isReview", false)) {
				Debug.LogWarning("Initializing Review Mode...");
				currencyStateModel.IncreaseCurrency(Currency.Type.HARD,999);
				currencyStateModel.IncreaseCurrency(Currency.Type.SOFT,200000);
				inventoryStateModel.IncreaseQuantity("BennyHipster",1);
				inventoryStateModel.IncreaseQuantity("CasCasualkovich",1);
				inventoryStateModel.IncreaseQuantity("CheerGirl",1);
				inventoryStateModel.IncreaseQuantity("HanSolo",1);
				inventoryStateModel.IncreaseQuantity("HungryGirl",1);
				inventoryStateModel.IncreaseQuantity("IronMetal",1);
				inventoryStateModel.IncreaseQuantity("KawaiChan",1);
				inventoryStateModel.IncreaseQuantity("MerlinMonroe",1);
				inventoryStateModel.IncreaseQuantity("NirvanaGirl",1);
				inventoryStateModel.IncreaseQuantity("SurferDood",1);
				playerState.SetReviewRewardCollected(true);
				// Flags the shop to update so that it reflects the new currency and items.
				TTShop.shopNeedsUpdate = true;
				
				// Each upgrade is first unlocked in player state; then its level-0 item is added
				// to the inventory and set in use.
				playerState.AddItemToUnlockedList("BouncyShoes",string.Empty);
				inventoryStateModel.IncreaseQuantity("BouncyShoes0",1);
				inventoryStateModel.SetItemInUse("BouncyShoes0");
				
				playerState.AddItemToUnlockedList("DoubleCoinsUpgrade",string.Empty);
				inventoryStateModel.IncreaseQuantity("DoubleCoins0",1);
				inventoryStateModel.SetItemInUse("DoubleCoins0");
				
				playerState.AddItemToUnlockedList("Magnet",string.Empty);
				inventoryStateModel.IncreaseQuantity("Magnet0",1);
				inventoryStateModel.SetItemInUse("Magnet0");
				
				playerState.AddItemToUnlockedList("Supergirl",string.Empty);
				inventoryStateModel.IncreaseQuantity("Supergirl0",1);
				inventoryStateModel.SetItemInUse("Supergirl0");
				Debug.LogWarning("Done Initializing Review Mode!");
			}
		}
		/// <summary>
		/// The automatic restore is attempted only on Android.
		/// </summary>
		private void CheckRestorePurchases()
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AutoRestorePurchase();
			}
		}	
		protected override void Start() {
			base.Start();  

			// These are set the same way on every platform: the Android icon and button are shown
			// and the iOS icon is hidden.
			GameCenterIconAndroid.SetActive(true);
			GameCenterIconIOS.SetActive(false);
			
			GooglePlayButton.SetActive(true);

			
			// The manual restore button stays hidden.
			ButtonRestorePurchases.SetActive(false);
			
			// Starts the Music playlist on its Menu clip; setAndCheck then decides whether it is
			// muted.
			MasterAudio.StartPlaylist("Music");
			MasterAudio.TriggerPlaylistClip("Menu"); 

			// Mutes everything if the blackboard records a requested ad; otherwise applies the
			// saved sound and music settings.
			setAndCheck();

			CheckRestorePurchases();
			
			
			// Registered here and removed in OnDestroy; on back it opens the exit confirmation.
			backButtonManager.AddBackButtonHandler(HandlerMapBackButton);
			
			facebookPopup.CheckShow();

			CheckIfVideoIsAvailable();
	
			CheckExclamation_Me();
			CheckExclamation_Shop();

			// AdClosedOrFailed unsubscribes itself, so only the first interstitial result
			// reapplies the audio settings.
			interstitialDoneSignal.AddListener(AdClosedOrFailed);
			
			RefreshScoreDataOnSceneLoad();

			modelSyncCompletedSignal.AddListener(SyncComplete);

			// Hooked only when a shop instance exists. Closing the shop refreshes both badges and
			// the video button and turns the map camera back on; opening the shop turns the camera
			// off.
			if (TTShop.instance != null)
			{
				TTShop.instance.onShopClosedEvent += CheckExclamation_Shop;
				TTShop.instance.onShopClosedEvent += CheckExclamation_Me;
				TTShop.instance.onShopClosedEvent += CheckIfVideoIsAvailable;
				TTShop.instance.onShopClosedEvent += ReEnableCamera;
				TTShop.instance.onShopOpenEvent += DisableCameraForShop;
			}
			versionNumber.text = BuildVersion.displayVersion;
		}


		/// <summary>
		/// Removes every back-button handler this view may have registered, whether or not each is
		/// still registered, together with its signal listeners.
		/// </summary>
		protected override void OnDestroy() {
			base.OnDestroy();
			
			backButtonManager.RemoveBackButtonHandler(HandlerMapBackButton);
			
			backButtonManager.RemoveBackButtonHandler(HandlerExitGameBackButton);
			
			backButtonManager.RemoveBackButtonHandler(HandlerSettingsBackButton);
			
			backButtonManager.RemoveBackButtonHandler(HandlerDoNothing);
			
			backButtonManager.RemoveBackButtonHandler(HandlerGateLockedBackButton);
			
			backButtonManager.RemoveBackButtonHandler(HandlerNoInternetBackButton);
			
			backButtonManager.RemoveBackButtonHandler(HandlerEdgarRewardBackButton);

			backButtonManager.RemoveBackButtonHandler(HandlerFacebookLoginRewardBackButton);

			interstitialDoneSignal.RemoveListener(AdClosedOrFailed);
			
			rewardedAdResultSignal.RemoveListener(OnRewardVideoSignal);

			modelSyncCompletedSignal.RemoveListener(SyncComplete);
		}

		/// <summary>
		/// Runs after model sync: local map state is reset first, then buttons and gates are
		/// rebuilt from the synced models.
		/// </summary>
		public void SyncComplete()
		{
			manager.ResetLocalVariables();
			manager.setupButtonsAndGates();
		}
		/// <summary>
		/// Refreshes friends' scores for the highest level reached, with 1 as the floor: a max
		/// level of 0 sends "1".
		/// </summary>
		public void RefreshScoreDataOnSceneLoad()
		{
			int level = System.Math.Max(progressStateModel.GetMaxLevel(),1);
			socialSync.RefreshRelationsScores(level.ToString());
		}
		
		/// <summary>
		/// The button shows only when today's day of the year is not yet recorded as used and an ad
		/// is ready; every other case hides it.
		/// </summary>
		private void CheckIfVideoIsAvailable()
		{
			if(!playerState.isEdgarVideoUsedToday(serverTime.GetLocalTime().DayOfYear))
			{
				if(rewardedAds.IsAdReady())
				{
					ButtonFreeVideo.SetActive (true);
				}
				else
				{
					ButtonFreeVideo.SetActive (false);
				}
			}
			
			else
			{
				ButtonFreeVideo.SetActive(false);
			}
		}
		
		/// <summary>
		/// Rechecks the same two conditions on click. When both hold, audio is muted for the ad,
		/// the result listener is added and a reward of 1 is requested. The amount actually granted
		/// is the reward value passed to OnRewardVideoSignal.
		/// </summary>
		public void ButtonClickedWatchVideo()
		{
			if(!playerState.isEdgarVideoUsedToday(serverTime.GetLocalTime().DayOfYear))
			{
				if(rewardedAds.IsAdReady())
				{
					DisableSoundForVideoAd();
					
					rewardedAdResultSignal.AddListener(OnRewardVideoSignal);
					
					GameElementData data = new GameElementData(GameElementType.Currency, "reward", 1);
					requestRewardedAdsSignal.Dispatch(data);
				}
				else
				{
					ButtonFreeVideo.SetActive(false);
				}
			}
			
			else
			{
				ButtonFreeVideo.SetActive (false);
			}
		}

		/// <summary>
		/// Only a watched ad grants reward.value hard currency, records today's day of year, logs
		/// the event, shows the reward panel with its back handler and hides the button. In every
		/// case the listener removes itself and audio is restored from the settings, which undoes
		/// the mute set before the ad.
		/// </summary>
		public void OnRewardVideoSignal(bool watched, GameElementData reward)
		{
			
			if (watched)
			{
				currencyStateModel.IncreaseCurrency(Currency.Type.HARD, reward.value);
				Debug.Log("Rewarded  " + reward.value + " edgars");
				playerState.setDayEdgarVideoWatched(serverTime.GetLocalTime().DayOfYear);
				deltaDNAmanager.RVWatchedEvent("On map for 2 free edgars");
				EdgarRewardPanel.SetActive(true);
				backButtonManager.AddBackButtonHandler(HandlerEdgarRewardBackButton);
				
				ButtonFreeVideo.SetActive(false);	
			}
			
			rewardedAdResultSignal.RemoveListener(OnRewardVideoSignal);
			
			CheckMusic();
			CheckSound();
		}

		/// <summary>
		/// Pairs the panel with its back handler; the OK button removes that handler again.
		/// </summary>
		public void ShowFacebookLoginRewardPopup()
		{
			FacebookLoginRewardPanel.SetActive(true);
			backButtonManager.AddBackButtonHandler(HandlerFacebookLoginRewardBackButton);
		}

		/// <summary>
		/// Unlocks the gate at keyUnlocksGateIndex. It logs the unlock, records it in player state,
		/// triggers the gate's cut animation, marks the parent level script unlocked and spawns a
		/// copy of the particle effect with emission on. Unlocking gate index 1 also completes the
		/// path_to_fame achievement.
		/// </summary>
		private void unlockGateAndStartEffects()
		{
			deltaDNAmanager.GateUnlocekdEvent(keyUnlocksGateIndex);
			
			playerState.unlockGate(keyUnlocksGateIndex);
			
			manager.gateObjects[keyUnlocksGateIndex].GetComponent<Animator>().SetTrigger("GateMap_CutTrigger");
			
			manager.gateObjects[keyUnlocksGateIndex].GetComponentInParent<LevelNumberScipt>().isUnlocked = true;

			ParticleSystem effect = Instantiate(gateOpenTsunamiEffect.GetComponent<ParticleSystem>());
			
			effect.enableEmission = true;
			if(keyUnlocksGateIndex == 1)
			{
				achievementManager.Complete("path_to_fame");
			}
		}

		/// <summary>
		/// Shows the key panel with a do-nothing back handler, which AnimateKeyRoutine removes once
		/// the key is used.
		/// </summary>
		public void ActivateKeyPanel()
		{		

			KeyScreenPanel.SetActive(true);
			
			backButtonManager.AddBackButtonHandler(HandlerDoNothing);
		}
		
		public bool HandlerDoNothing()
		{
			return false;
		}
		
		public void Key_Clicked()
		{
			RoutineManager.Core.startRoutine(AnimateKeyRoutine());
		}
		
		/// <summary>
		/// Iterator run by RoutineManager. It triggers the key animation and yields 0.35f, and only
		/// then removes the do-nothing handler, hides the panel and unlocks the gate.
		/// </summary>
		IEnumerable AnimateKeyRoutine()
		{
			keyObject.GetComponent<Animator>().SetTrigger("GateKey_ClickedTrigger");
			
			yield return 0.35f;
			
			backButtonManager.RemoveBackButtonHandler(HandlerDoNothing);
			
			KeyScreenPanel.SetActive(false);
			
			unlockGateAndStartEffects();
		}
		
		/// <summary>
		/// Shows progress as collected/required; for example, 7 and 12 give "7/12".
		/// </summary>
		public void setKeyPanelStarNumbers(int collected, int required)
		{
			numberOfStarsKey.text = (collected + "/" + required);
		}
		
		/// <summary>
		/// Fills in the star count, then pushes the back handler before showing the panel.
		/// </summary>
		public void ClickedOnLockedGate(int collected, int required)
		{
			numberOfStarsGateLocked.text = (collected + "/" + required);
			
			backButtonManager.AddBackButtonHandler(HandlerGateLockedBackButton);
			
			UnlockGatePanel.SetActive(true);
		}
		
		/// <summary>
		/// Paid unlock for 20 hard currency. With enough funds it charges the player, closes the
		/// locked-gate panel and its handler, and records the gate as bought with currency. It then
		/// rebuilds the map buttons and gates and runs the usual unlock effects on
		/// keyUnlocksGateIndex.
		/// </summary>
		public void ClickedUnlockGateForEdgars()
		{
			if (currencyStateModel.SufficientCurrency(GameElementData.CreateCurrency(Currency.Type.HARD, 20)))
			{
				currencyStateModel.DecreaseCurrency( GameElementData.CreateCurrency(Currency.Type.HARD, 20) );
				
				backButtonManager.RemoveBackButtonHandler(HandlerGateLockedBackButton);
				
				UnlockGatePanel.SetActive(false);
				
				playerState.SetGateUnlockedWithEdgar(keyUnlocksGateIndex);
				
				manager.setupButtonsAndGates();
				
				unlockGateAndStartEffects();
			}
			
			else
			{
				// When there is not enough hard currency, the shop opens on the hard-currency
				// packs.
				TTShop.OpenShopStorePanel(Currency.Type.HARD);
			}
		}
		
		public void buttonCloseGateLockedClicked()
		{
			backButtonManager.RemoveBackButtonHandler(HandlerGateLockedBackButton);
			
			UnlockGatePanel.SetActive(false);
		}
		
		/// <summary>
		/// Toggles the panel's visibility on each click.
		/// </summary>
		public void gameCenterButtonClicked()
		{
			if (GameCenterPanel.activeInHierarchy == false)
			{
				GameCenterPanel.SetActive(true);
			}
			else
			{
				GameCenterPanel.SetActive(false);
			}
		}

		public void DisablePleaseLoginPanelOnMapMove()
		{
			if (PleaseLoginIosPanel.activeInHierarchy == true)
			{
				PleaseLoginIosPanel.SetActive(false);
			}
		}
		
		/// <summary>
		/// Toggles the cheat panel and stores debug_on as 1 when the panel is shown and 0 when it
		/// is hidden.
		/// </summary>
		public void cheatButtonClicked()
		{
			if (CheatPanel.activeInHierarchy == false)
			{
				CheatPanel.SetActive(true);
				
				PlayerPrefs.SetInt("debug_on", 1);
			}
			else
			{
				CheatPanel.SetActive(false);
				
				PlayerPrefs.SetInt("debug_on", 0);
			}
		}
		
		public void buttonFriendsClicked()
		{
			FriendsLeaderboardPanel.SetActive(true);
			
			topScoreLeaderboardView.ShowTopScoreLeaderboard();
		}
		
		public void buttonBackFriendsClicked()
		{
			FriendsLeaderboardPanel.SetActive(false);
		}
		
		/// <summary>
		/// The check mark is only ever switched on here, when the device is online and signed in;
		/// it is not cleared otherwise.
		/// </summary>
		public void buttonSettingsClicked()
		{
			backButtonManager.AddBackButtonHandler(HandlerSettingsBackButton);
			
			SettingsPanel.SetActive(true);

			if(networkCheck.HasInternetConnection() && socialService.IsAuthenticated)
				GooglePlayCheck.SetActive(true);
		}

		/// <summary>
		/// Offline, this shows the no-internet panel. Online and signed in, it just shows the
		/// check. Otherwise the completion handler is subscribed before Authenticate is called, so
		/// the result reaches OnSocialLoginCompleted.
		/// </summary>
		public void ButtonGooglePlayClicked()
		{
			if(networkCheck.HasInternetConnection())
			{
				if(socialService.IsAuthenticated)
				{
					GooglePlayCheck.SetActive(true);
				}
				else
				{
					socialService.onAuthenticateEvent+=OnSocialLoginCompleted;
					socialService.Authenticate();
				}
			}
			
			else
			{
				OpenNoInternetConnectionPanel();
			}
		}
		
		/// <summary>
		/// Success shows the check and tries the automatic restore; failure hides the check. Either
		/// way the handler unsubscribes itself, so each sign-in started from the button gets
		/// exactly one callback.
		/// </summary>
		public void OnSocialLoginCompleted(bool success)
		{
			if(success)
			{
				GooglePlayCheck.SetActive(true);
				AutoRestorePurchase();
			}
			else
			{
				GooglePlayCheck.SetActive(false);
			}
			
			socialService.onAuthenticateEvent -= OnSocialLoginCompleted;
		}
		
		/// <summary>
		/// When not signed in, this only starts authentication and registers no callback, so the
		/// player must tap again afterwards to see the leaderboard.
		/// </summary>
		public void ButtonLeaderboardsClicked()
		{
			if(networkCheck.HasInternetConnection())
			{
				if(socialService.IsAuthenticated)
				{
					
					showLeaderboardSignal.Dispatch();

					deltaDNAmanager.LeaderboardEvent("Leaderboards");
				}
				else
				{
					socialService.Authenticate();
				}
			}
			
			else
			{
				OpenNoInternetConnectionPanel();
			}
		}
		
		/// <summary>
		/// Same flow as the leaderboards button, but it dispatches the achievements signal and
		/// analytics event.
		/// </summary>
		public void ButtonAchievementsClicked()
		{
			if(networkCheck.HasInternetConnection())
			{
				if(socialService.IsAuthenticated)
				{
					
					showAchievementsSignal.Dispatch();
					
					deltaDNAmanager.AchievementEvent();
				}
				else
				{
					socialService.Authenticate();
				}
			}
			
			else
			{
				OpenNoInternetConnectionPanel();
			}
		}
		
		public void buttonCloseSettingsClicked()
		{
			backButtonManager.RemoveBackButtonHandler(HandlerSettingsBackButton);
			
			SettingsPanel.SetActive(false);
		}
		
		public void OpenNoInternetConnectionPanel()
		{
			NoInternetConnectionPanel.SetActive(true);
			
			backButtonManager.AddBackButtonHandler(HandlerNoInternetBackButton);
		}
		
		public void ButtonOkNoInternetClicked()
		{
			backButtonManager.RemoveBackButtonHandler(HandlerNoInternetBackButton);
			
			NoInternetConnectionPanel.SetActive(false);
		}
		
		/// <summary>
		/// Back-button path: hides the panel and returns true. The OK button instead removes this
		/// handler itself before hiding the panel; the same pairing holds for the handlers below.
		/// </summary>
		public bool HandlerNoInternetBackButton()
		{
			NoInternetConnectionPanel.SetActive(false);
			
			return true;
		}
		
		public void ButtonOkEdgarRewardClicked()
		{
			backButtonManager.RemoveBackButtonHandler(HandlerEdgarRewardBackButton);
			
			EdgarRewardPanel.SetActive(false);
		}
		
		public bool HandlerEdgarRewardBackButton()
		{
			EdgarRewardPanel.SetActive(false);
			
			return true;
		}

		public void ButtonOkFacebookLoginRewardClicked()
		{
			backButtonManager.RemoveBackButtonHandler(HandlerFacebookLoginRewardBackButton);
			
			FacebookLoginRewardPanel.SetActive(false);
		}
		
		public bool HandlerFacebookLoginRewardBackButton()
		{
			FacebookLoginRewardPanel.SetActive(false);
			
			return true;
		}

		public bool HandlerSettingsBackButton()
		{
			SettingsPanel.SetActive(false);
			
			return true;
		}
		
		public bool HandlerGateLockedBackButton()
		{
			UnlockGatePanel.SetActive(false);
			
			return true;
		}
		
		
		public void ButtonClickedAreYouSure_NO()
		{
			backButtonManager.RemoveBackButtonHandler(HandlerExitGameBackButton);
			
			ExitGamePanel.SetActive(false);
		}
		
		/// <summary>
		/// Quits the application without any further step.
		/// </summary>
		public void ButtonClickedAreYouSure_YES()
		{
			Application.Quit();
		}
		
		public bool HandlerExitGameBackButton()
		{
			ExitGamePanel.SetActive(false);
			
			return true;
		}
		
		/// <summary>
		/// Back on the bare map opens the exit confirmation and registers its handler. It returns
		/// false, whereas the panel handlers return true.
		/// </summary>
		public bool HandlerMapBackButton()
		{
			backButtonManager.AddBackButtonHandler(HandlerExitGameBackButton);
			
			ExitGamePanel.SetActive(true);
			
			return false;
		}

		/// <summary>
		/// Shows the red badge when some character is not owned yet and its first price is
		/// affordable.
		/// </summary>
		public void CheckExclamation_Me()
		{
			RedExclamation_Me.SetActive(CheckMeIfYouCanBuyCharacter());
		}

		public void CheckExclamation_Shop()
		{
			RedExclamation_Shop.SetActive(CheckShopIfYouCanBuyUpgrade());
		}

		/// <summary>
		/// Hooked to the shop's close and open events in Start.
		/// </summary>
		public void ReEnableCamera()
		{
			manager.camera.gameObject.SetActive(true);
		}

		public void DisableCameraForShop()
		{
			manager.camera.gameObject.SetActive(false);
		}

		/// <summary>
		/// Scans the char items from last to first and returns true at the first one that is not in
		/// the inventory and whose first cost is affordable. SOFT prices are checked against coins
		/// and HARD prices against hard currency; items with no costs, or priced in any other key,
		/// never count. Example: with 300 coins, an unowned character costing 250 SOFT returns
		/// true.
		/// </summary>
		private bool CheckMeIfYouCanBuyCharacter()
		{
			int availableCoins = currencyStateModel.GetCurrencyAmount(Currency.Type.SOFT);
			int availableEdgars = currencyStateModel.GetCurrencyAmount(Currency.Type.HARD);

			List<ItemConfigData> items = itemConfigModel.GetAllItems().Where(r => r.category == "char").ToList();

			for (int i = items.Count - 1; i >= 0; i--)
			{
				ItemData item = inventoryStateModel.GetItem(items[i].id);
				bool itemAffordable = false;
				int price = 0;
				GameElementData priceData = null;
				
				if(items[i].costs.Count > 0)
					priceData = items[i].costs[0];
				
				if (null != priceData)
				{
					price = priceData.value;
					
					if(priceData.key == "SOFT" && price <= availableCoins)
					{
						itemAffordable = true;
					}

					if (priceData.key == "HARD" && price <= availableEdgars)
					{
						itemAffordable = true;
					}
				}

				if(item == null && itemAffordable == true)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Checks each item group whose category is non-empty and not fame. Each group needs at
		/// least six items, because index 5 is read as the top level. Only groups whose first level
		/// is owned and whose level 5 is not are examined. For those, the search from the top finds
		/// the highest owned level, compares the first cost of the next level with the coins, and
		/// then stops with break.
		/// </summary>
		private bool CheckShopIfYouCanBuyUpgrade()
		{
			int availableCoins = currencyStateModel.GetCurrencyAmount(Currency.Type.SOFT);
			
			List<ItemGroupConfigData> items = itemGroupConfigModel.GetAllConfigs().ToList();
			
			for (int i = items.Count - 1; i >= 0; i--)
			{
				if(items[i].category == "fame")
				{
					// Removing items while walking from the end leaves the indices still to be
					// visited unchanged.
					items.RemoveAt(i);
				}

				else if(items[i].category != null && items[i].category.Length > 0)
				{
					int count = items[i].items.Count;
					
					ItemData firstItem = inventoryStateModel.GetItem(items[i].items[0]);
					ItemData lastItem = inventoryStateModel.GetItem(items[i].items[5]);

					if(firstItem != null && lastItem == null)
					{
						for (int index = count - 1; index >= 0; index--)
						{
							ItemData item = inventoryStateModel.GetItem(items[i].items[index]);
							// Clamp keeps index + 1 inside the group. Example: a six-item group
							// with levels 0 to 2 owned compares coins against level 3's first
							// cost.
							ItemConfigData nextItemData = itemConfigModel.GetConfig(items[i].items[Mathf.Clamp(index + 1, 0, count - 1)]);
												
							if(item != null)
							{	
								int cost = nextItemData.costs[0].value;
								if(cost <= availableCoins)
								{
									return true;
								}
								break;
							}
						}
					}
				}
			}

			return false;
		}

		public void setAndCheck()
		{
			// Mutes both buses while the blackboard records a requested ad; otherwise restores the
			// saved state.
			if (signalBlackboardHax.state == SignalBlackboardHax.State.REQUESTED_AD)
			{
				DisableSoundForVideoAd();
			}
			else
			{
				CheckSound();
				CheckMusic();
			}
		}

		public void soundToggleClicked () {
			// Flips the saved setting, then updates the icons and mute state to match.
			settingState.ToggleSound();
			CheckSound();
		}

		public void musicToggleClicked () {
			settingState.ToggleMusic();
			CheckMusic();
		}
		
		public void AdClosedOrFailed(LocationResult result)
		{
			CheckSound();
			CheckMusic();
			
			// on ad closed automatically remove the signal listener
			interstitialDoneSignal.RemoveListener(AdClosedOrFailed);
		}
		
		/// <summary>
		/// Mutes the sound bus and the playlist without touching the saved settings; CheckSound and
		/// CheckMusic undo this.
		/// </summary>
		private void DisableSoundForVideoAd()
		{
			MasterAudio.MuteBus("Sound");
			MasterAudio.MutePlaylist();
		}



		/// <summary>
		/// Shows the icon matching the saved sound setting and mutes or unmutes the Sound bus to
		/// agree with it.
		/// </summary>
		private void CheckSound()
		{
			if (settingState.SoundOn()) {
				UI_SoundOn.SetActive(true);
				UI_SoundOff.SetActive(false);
				MasterAudio.UnmuteBus("Sound");
			} else {
				UI_SoundOn.SetActive(false);
				UI_SoundOff.SetActive(true);
				MasterAudio.MuteBus("Sound");
			}
		}
		
		/// <summary>
		/// Same as CheckSound, for the music icons and the playlist.
		/// </summary>
		private void CheckMusic()
		{
			if (settingState.MusicOn()) {
				UI_MusicOn.SetActive(true);
				UI_MusicOff.SetActive(false);
				MasterAudio.UnmutePlaylist();
			} else {
				UI_MusicOn.SetActive(false);
				UI_MusicOff.SetActive(true);
				MasterAudio.MutePlaylist();
			}
		}

		/// <summary>
		/// Opens the privacy policy page in the system browser.
		/// </summary>
		public void onPolicyButtonClick()
		{
			Application.OpenURL("http://www.tabtale.com/privacy_policy.html");
		}
		
		public void onCreditsButtonClick()
		{
			CreditsPanelManager.OpenCreditsPanel();
			
			achievementManager.Complete("wait_for_the_bonus_scene");
		}
		
		/// <summary>
		/// Starts a restore only when online; otherwise the click does nothing. The panel stays up
		/// until RestorePurchaseComplete runs.
		/// </summary>
		public void OnButtonRestorePurchase()
		{
			if (networkCheck.HasInternetConnection())
			{
				contactingStorePanel.gameObject.SetActive(true);
				billingService.purchasesRestoredSignal.AddListener(RestorePurchaseComplete);
				billingService.RestorePurchases();
			}
		}
		
		public void AutoRestorePurchase()
		{
			if (networkCheck.HasInternetConnection() && PlayerPrefs.GetInt("PurchasesRestored", 0) == 0 && socialService.IsAuthenticated)
			{

			}
		}
		
		/// <summary>
		/// Marks the restore as done in PlayerPrefs whatever the done flag says, hides the panel
		/// and unsubscribes.
		/// </summary>
		public void RestorePurchaseComplete ( bool done )
		{
			PlayerPrefs.SetInt("PurchasesRestored", 1);
			contactingStorePanel.gameObject.SetActive(false);
			billingService.purchasesRestoredSignal.RemoveListener(RestorePurchaseComplete);
		}

		/// <summary>
		/// Logs the shop-entered event with the current scene name before loading the character
		/// selection scene.
		/// </summary>
		public void onButtonCharacterSelectionTap()
		{
			deltaDNAmanager.ShopEnteredEvent("0", "CharacterSelection", "Item", Application.loadedLevelName);
			LevelLoader.LoadCustomScene("CharacterSelection");
		}

	}
}
