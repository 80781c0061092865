/*
 * Runs the shop screen with three scrollable tabs: upgrades bought with in-game currency, store
 * items sold for real money, and free rewards. Start builds the rows from the item, group and IAP
 * config models and then keeps them in step with inventory and currency state. Drag events from
 * TTouchKit scroll whichever list currentView points at, while tab taps set currentView and slide
 * panelsHolder sideways. Purchases go through storeManager and resolve asynchronously into
 * handlers that refresh the currency labels and log analytics events. The static instance,
 * screenActive and shopNeedsUpdate let other code open, close or mark the shop stale, and a
 * tutorial mode locks scrolling while it walks the player through a magnet upgrade and the back
 * button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using TabTale;
using TabTale.Publishing;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class TTShop : GameView
	{
		private enum FreeListItemType
		{
			VIDEO,
			OTHER
		}

		public const string normalMysteryBoxId = "NormalMysteryBox";

		/// <summary>
		/// Inventory and config id of the one-time coin doubler; the perma-double methods below use
		/// this same id string.
		/// </summary>
		[Header("Perma Coin Doubler")]
		public const string PERMA_DOUBLE_ITEM_CONFIG_ID = "PermaDoubleCoin";

		/// <summary>
		/// Set by both open methods and cleared by CloseShop. Both drag handlers ignore input while
		/// it is false, so shared touch input does not scroll a hidden list.
		/// </summary>
		public static bool screenActive;

		/// <summary>
		/// When true, the next OpenShop or OpenShopStorePanel call refreshes all three lists and
		/// the perma-double row, then clears the flag.
		/// </summary>
		public static bool shopNeedsUpdate;

		/// <summary>
		/// Invoked by CloseShop after the canvas is hidden; when null, nothing is called.
		/// </summary>
		public VoidDelegate onShopClosedEvent;

		/// <summary>
		/// Invoked by both open methods before the labels and the tab are refreshed.
		/// </summary>
		public VoidDelegate onShopOpenEvent;

		/// <summary>
		/// Reparented under this object when the shop opens and back under holder when it closes,
		/// so hiding holder also hides the canvas.
		/// </summary>
		public GameObject shopCanvas;

		public Transform holder;

		[Header("List View")]
		public RectTransform panelsHolder;

		/// <summary>
		/// The list that drag gestures scroll. Each tab handler sets it; while it is null, drags do
		/// nothing.
		/// </summary>
		public ListView currentView;

		/// <summary>
		/// The last scroll-settle tween. It is destroyed before a replacement starts, so only one
		/// tween drives the panel at a time.
		/// </summary>
		public GoTween bounceTween;

		public GoTween slideTween;

		public Routine slideRoutine;

		/// <summary>
		/// True while panelsHolder slides between tabs; both drag handlers ignore input until
		/// SlidePanelRoutine clears it.
		/// </summary>
		public bool sliding;

		[Header("UI")]
		public Text oscarsAmount;

		public Text coinsAmount;

		public Button oscarsButton;

		public Button coinsButton;

		/// <summary>
		/// 0 is upgrades, 1 is store and 2 is free. OpenShop reopens on this tab and falls back to
		/// upgrades for any other value.
		/// </summary>
		private int whichTabIsActive;

		[Header("List Item Templates")]
		public ListItem upgradeListItemTemplate;

		public ListItem storeListItemTemplate;

		[Header("Panels")]
		public Transform ContactingStorePanel;

		public Button doubleCoinListButton;

		public Transform buttonBuy;

		public Text buttonBuyText;

		public Transform buttonActive;

		public Text permaDoubleDescription;

		public Text permaDoubleName;

		[Header("NoInternet")]
		public Transform noInternetPanel;

		/// <summary>
		/// Index of the panel slid to last. It starts at 0, so calling SlidePanelsTo(0) before any
		/// other slide does nothing.
		/// </summary>
		private int currentPanel;

		[Header("Tutorial")]
		public RectTransform magnetButton;

		public RectTransform backButton;

		public RectTransform tutorialMask;

		public RectTransform magnetTutorialDesc;

		public RectTransform backTutorialDesc;

		public RectTransform magnetArrow;

		public RectTransform backArrow;

		/// <summary>
		/// Holds at most one running arrow bounce; each new start destroys the previous routine
		/// first.
		/// </summary>
		private Routine arrowRoutineTween;

		/// <summary>
		/// Set by TutorialModeOn. It blocks scrolling, stops the jump to the store on insufficient
		/// currency, and makes CloseShop finish the tutorial.
		/// </summary>
		public bool tutorialMode;

		/// <summary>
		/// Remembered before the tutorial reparents the magnet row so that it can be put back
		/// afterwards.
		/// </summary>
		public Transform magnetPrevParent;

		/// <summary>
		/// Filled only when the tutorial reaches its back-button step.
		/// </summary>
		public Transform backBtnPrevParent;

		private Button btnMagnetUpgrade;

		private Routine tutorialDelay;

		/// <summary>
		/// Each ListView's items list is filled in Start and holds the rows that the Update methods
		/// later walk.
		/// </summary>
		public ListView upgradeListView = new ListView();

		public ListView storeListView = new ListView();

		public ListView freeListView = new ListView();

		/// <summary>
		/// Converts drag distance, as a fraction of screen height, into local units. At 15, a
		/// single drag step spanning the full screen height moves the list 15 units.
		/// </summary>
		public float slidePower = 15f;

		/// <summary>
		/// In each tab's pair, index 1 is shown while that tab is active and index 0 while it is
		/// not.
		/// </summary>
		public GameObject[] buttonUpgrades = new GameObject[2];

		public GameObject[] buttonStore = new GameObject[2];

		public GameObject[] buttonFree = new GameObject[2];

		/// <summary>
		/// Index 0 is the template for VIDEO free rows; index 1 is used for every other free row.
		/// </summary>
		public ListItem[] freeListItemTemplate = new ListItem[2];

		public static TTShop instance = null;

		[Inject]
		public UnlockScreenCompletedSignal unlockScreenCompletedSignal { get; set; }

		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }

		[Inject]
		public ItemGroupConfigModel itemGroupConfigModel { get; set; }

		[Inject]
		public ItemConfigModel itemConfigModel { get; set; }

		[Inject]
		public CurrencyStateModel currencyStateModel { get; set; }

		[Inject]
		public IBillingService billingService { get; set; }

		[Inject]
		public IAPConfigModel iapConfigModel { get; set; }

		[Inject]
		public RequestRewardedAdsSignal requestRewardedAdsSignal { get; set; }

		[Inject]
		public IRewardedAds rewardedAds { get; set; }

		[Inject]
		public RewardedAdResultSignal rewardedAdResultSignal { get; set; }

		[Inject]
		public BackButtonManager backButtonManager { get; set; }

		[Inject]
		public DeltaDNAManagerEvents deltaDNAManagerEvents { get; set; }

		[Inject]
		public SignalBlackboardHax signalBlackboardHax { get; set; }

		[Inject]
		public NetworkCheck networkCheck { get; set; }

		[Inject]
		public IStoreManager storeManager { get; set; }

		[Inject]
		public RewardService rewardService { get; set; }

		/// <summary>
		/// The first shop becomes instance, and any later copy destroys its own game object, so the
		/// static open and close methods act on the first one.
		/// </summary>
		private void Awake()
		{
			base.Awake();
			if (instance == null)
			{
				instance = this;
			}
			else
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}

		/// <summary>
		/// Rows are created before they are sorted, and sorted before UpdateListSizeY, because
		/// sizing needs their final positions. Missing hard and soft currency entries are created
		/// with 0 so that the label updates can read a value.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			TTouchKit.instance.DragGestureEvent += OnDragGesture;
			TTouchKit.instance.DragGestureEndEvent += OnDragEnd;
			InitUpgradeListView(upgradeListView.items);
			InitStoreListView(storeListView.items);
			InitFreeListView(freeListView.items);
			InitPermaDouble();
			// Upgrade rows start 350 units below the top; the store and free lists use no offset.
			SortListView(upgradeListView, 350f);
			SortListView(storeListView);
			SortListView(freeListView);
			upgradeListView.UpdateListSizeY();
			storeListView.UpdateListSizeY();
			freeListView.UpdateListSizeY();
			GameElementData currency = currencyStateModel.GetCurrency(Currency.Type.HARD);
			if (null == currency)
			{
				currencyStateModel.IncreaseCurrency(Currency.Type.HARD, 0);
			}
			currency = currencyStateModel.GetCurrency(Currency.Type.SOFT);
			if (null == currency)
			{
				currencyStateModel.IncreaseCurrency(Currency.Type.SOFT, 0);
			}
			UpdateOscarsPanel();
			UpdateGoldPanel();
			// Both listeners are removed again in OnDestroy.
			networkCheck.networkConnectionChangedSignal.AddListener(OnGotInternetConnection);
			unlockScreenCompletedSignal.AddListener(UpdateShopAfterUnlock);
		}

		/// <summary>
		/// Listener for unlockScreenCompletedSignal; refreshes the labels, all three lists and the
		/// perma-double row.
		/// </summary>
		private void UpdateShopAfterUnlock()
		{
			UpdateOscarsPanel();
			UpdateGoldPanel();
			UpdateUpgradeListView();
			UpdateStoreListView();
			UpdateFreeListView();
			UpdatePermaDouble();
		}

		public void UpdateOscarsPanel()
		{
			// Relies on Start having created the HARD entry; otherwise GetCurrency could have no
			// value to read.
			oscarsAmount.text = FormatUtility.GetCommaFormatedPrice(currencyStateModel.GetCurrency(Currency.Type.HARD).value);
		}

		public void UpdateGoldPanel()
		{
			coinsAmount.text = FormatUtility.GetCommaFormatedPrice(currencyStateModel.GetCurrency(Currency.Type.SOFT).value);
		}

		/// <summary>
		/// Moves the current list by the signed vertical drag step divided by screen height, times
		/// slidePower. Example: on a 1000 px screen, a 20 px step up gives 0.02 × 15 = 0.3 units
		/// up.
		/// </summary>
		public void OnDragGesture(Vector3 cur, Vector3 prev)
		{
			if (screenActive && !PrizeList.prizeListActive && !sliding && !tutorialMode)
			{
				// Direction times the absolute difference equals the signed difference cur.y −
				// prev.y.
				float direction = ((cur.y - prev.y < 0f) ? (-1) : 1);
				float delta = direction * Mathf.Abs(cur.y - prev.y) / Screen.height;
				if (currentView != null)
				{
					RectTransform rootPanel = currentView.rootPanel;
					rootPanel.localPosition = rootPanel.localPosition + Vector3.up * delta * slidePower;
				}
			}
		}

		/// <summary>
		/// After a gesture longer than 0.15 s, flings the list toward a target held inside its
		/// borders, or snaps it back to the nearest border in 0.2 s. Shorter gestures leave the
		/// panel where the drag put it.
		/// </summary>
		public void OnDragEnd(Vector3 cur, Vector3 prev, float dur)
		{
			if (!screenActive || PrizeList.prizeListActive || sliding || tutorialMode)
			{
				return;
			}
			if (bounceTween != null && TTouchKit.instance.gestureDuration > 0.15f)
			{
				bounceTween.destroy();
			}
			if (currentView == null)
			{
				return;
			}
			if (TTouchKit.instance.gestureDuration > 0.15f)
			{
				float averageY = TTouchKit.instance.GetAverageY();
				// Fling distance is the last step's vertical difference times GetAverageY,
				// doubled. Example: a step of 5 with an average of 20 gives 200.
				float distance = (cur.y - prev.y) * averageY * 2f;
				float targetY = Mathf.Clamp(currentView.rootPanel.localPosition.y + distance, currentView.topBorder, currentView.listSizeY - currentView.botBorder);
				if (!(targetY < currentView.topBorder) && !(targetY > currentView.listSizeY - currentView.botBorder))
				{
					// The duration is GetAverageY / 30 held to 0.2–1 s; an average of 15 gives 0.5
					// s.
					bounceTween = Go.to(currentView.rootPanel, Mathf.Clamp(averageY / 30f, 0.2f, 1f), new GoTweenConfig().localPosition(new Vector3(currentView.rootPanel.transform.localPosition.x, targetY, 0f)).setEaseType(GoEaseType.BackOut));
				}
				else if (currentView.rootPanel.localPosition.y < currentView.topBorder)
				{
					bounceTween = Go.to(currentView.rootPanel, 0.2f, new GoTweenConfig().localPosition(new Vector3(currentView.rootPanel.transform.localPosition.x, currentView.topBorder, 0f)).setEaseType(GoEaseType.BackOut));
				}
				else if (currentView.rootPanel.localPosition.y > currentView.listSizeY - currentView.botBorder)
				{
					bounceTween = Go.to(currentView.rootPanel, 0.2f, new GoTweenConfig().localPosition(new Vector3(currentView.rootPanel.transform.localPosition.x, currentView.listSizeY - currentView.botBorder, 0f)).setEaseType(GoEaseType.BackOut));
				}
			}
		}

		/// <summary>
		/// Each panel is 1500 units wide, so panel n sits at x = −1500n. The slide takes 0.17 s per
		/// panel crossed; from upgrades (0) to free (2), it moves to −3000 in 0.34 s. Tapping the
		/// current tab returns early and leaves sliding unchanged.
		/// </summary>
		public void SlidePanelsTo(int whichPanel)
		{
			if (whichPanel != currentPanel)
			{
				float x = whichPanel * -1500f;
				sliding = true;
				float duration = Mathf.Abs(currentPanel - whichPanel) * 0.17f;
				slideTween = Go.to(panelsHolder, duration, new GoTweenConfig().localPosition(new Vector3(x, 0f, 0f)).setEaseType(GoEaseType.SineOut));
				// Destroying an earlier timer keeps it from clearing sliding while this new slide
				// is still running.
				if (slideRoutine != null)
				{
					RoutineManager.Core.destroyRoutine(slideRoutine);
				}
				slideRoutine = RoutineManager.Core.startRoutine(SlidePanelRoutine(duration));
				currentPanel = whichPanel;
			}
		}

		/// <summary>
		/// Yields t to RoutineManager and then clears sliding, which re-enables drag scrolling.
		/// </summary>
		public IEnumerable SlidePanelRoutine(float t)
		{
			yield return t;
			sliding = false;
		}

		[Inject]
		public OpenMysteryBoxSignal openMysteryBoxSignal { get; set; }

		[Inject]
		public MysteryBoxOpenedSignal mysteryBoxOpenedSignal { get; set; }

		/// <summary>
		/// Only a success callback is passed to Done, so all result handling happens in
		/// OnResolvedMysteryBoxPurchase.
		/// </summary>
		public void OnMysteryBoxBuy()
		{
			storeManager.BuyItem("NormalMysteryBox").Done(delegate(BuyItemResult result)
			{
				OnResolvedMysteryBoxPurchase(result);
			});
		}

		[Inject]
		public PlayerStateModel playerStateModel { get; set; }

		/// <summary>
		/// On success, shows the unlock screen with CollectMysteryBoxStuff as its callback and logs
		/// the purchase using the first cost entry. Any other result code opens the store tab
		/// scrolled to the soft-currency section at 400.
		/// </summary>
		public void OnResolvedMysteryBoxPurchase(BuyItemResult res)
		{
			if (res.resultCode == BuyItemResultCode.Success)
			{
				UnlockScreen.Create().UnlockMysteryBox(CollectMysteryBoxStuff);
				ItemConfigData config = itemConfigModel.GetConfig("NormalMysteryBox");
				deltaDNAManagerEvents.TransactionEvent(config.id, config.quantity, config.name, "Item", config.costs[0].value, config.costs[0].key, "GRIND", "mysterybox", "PURCHASE");
			}
			else
			{
				OpenShopStorePanel(Currency.Type.SOFT);
			}
		}

		/// <summary>
		/// Registers a one-shot listener before dispatching the open signal so that the opened-box
		/// result is caught. When BoughtFirstMysteryBox returns true, the box's first reward is
		/// used; when it returns false, 5000 soft currency is granted and used instead. res is
		/// returned as it stands when Dispatch returns, so it carries the reward only if the
		/// listener ran inside that call.
		/// </summary>
		public GameElementData CollectMysteryBoxStuff()
		{
			GameElementData res = null;
			mysteryBoxOpenedSignal.AddOnce(delegate(MysteryBoxData mbData)
			{
				if (playerStateModel.BoughtFirstMysteryBox())
				{
					res = mbData.rewards[0];
				}
				else
				{
					currencyStateModel.IncreaseCurrency(Currency.Type.SOFT, 5000);
					res = new GameElementData(GameElementType.Currency, "SOFT", 5000);
				}
				UpdateOscarsPanel();
				UpdateGoldPanel();
			});
			openMysteryBoxSignal.Dispatch(itemConfigModel.GetConfig("NormalMysteryBox"));
			return res;
		}

		/// <summary>
		/// Each tab handler shows index 1 of its own button pair and index 0 of the others, records
		/// the tab, logs a shop-entered event, points currentView at its list and slides to the
		/// panel with the same index.
		/// </summary>
		public void OnBTNUpgradesTap()
		{
			buttonUpgrades[0].SetActive(false);
			buttonUpgrades[1].SetActive(true);
			buttonFree[0].SetActive(true);
			buttonFree[1].SetActive(false);
			buttonStore[0].SetActive(true);
			buttonStore[1].SetActive(false);
			oscarsButton.gameObject.SetActive(true);
			coinsButton.gameObject.SetActive(true);
			whichTabIsActive = 0;
			TTShop.instance.deltaDNAManagerEvents.ShopEnteredEvent("1", "TTShop-Upgrade", "Item", Application.loadedLevelName);
			currentView = upgradeListView;
			SlidePanelsTo(0);
		}

		public void OnBTNStoreTap()
		{
			buttonUpgrades[0].SetActive(true);
			buttonUpgrades[1].SetActive(false);
			buttonFree[0].SetActive(true);
			buttonFree[1].SetActive(false);
			buttonStore[0].SetActive(false);
			buttonStore[1].SetActive(true);
			whichTabIsActive = 1;
			// The currency shortcut buttons are hidden only on the store tab.
			oscarsButton.gameObject.SetActive(false);
			coinsButton.gameObject.SetActive(false);
			TTShop.instance.deltaDNAManagerEvents.ShopEnteredEvent("2", "TTShop-Store", "Real", Application.loadedLevelName);
			currentView = storeListView;
			SlidePanelsTo(1);
		}

		public void OnBTNFreeTap()
		{
			buttonUpgrades[0].SetActive(true);
			buttonUpgrades[1].SetActive(false);
			buttonFree[0].SetActive(false);
			buttonFree[1].SetActive(true);
			buttonStore[0].SetActive(true);
			buttonStore[1].SetActive(false);
			whichTabIsActive = 2;
			oscarsButton.gameObject.SetActive(true);
			coinsButton.gameObject.SetActive(true);
			TTShop.instance.deltaDNAManagerEvents.ShopEnteredEvent("3", "TTShop-Free", "Virtual", Application.loadedLevelName);
			currentView = freeListView;
			SlidePanelsTo(2);
		}

		/// <summary>
		/// If no ad is ready, refreshing the free list disables the video row. Otherwise the result
		/// listener is added before the request is dispatched. The 500 carried in the reward is
		/// what OnRewardVideoSignal adds as soft currency once the ad is watched.
		/// </summary>
		public void OnBTNVideoRewardTap()
		{
			if (!rewardedAds.IsAdReady())
			{
				UpdateFreeListView();
				return;
			}
			rewardedAdResultSignal.AddListener(OnRewardVideoSignal);
			GameElementData reward = new GameElementData(GameElementType.Currency, "reward", 500);
			requestRewardedAdsSignal.Dispatch(reward);
		}

		/// <summary>
		/// Credits reward.value only when watched, but it removes itself, logs the watch and hides
		/// the contacting panel in either case, so each request is handled once.
		/// </summary>
		public void OnRewardVideoSignal(bool watched, GameElementData reward)
		{
			if (watched)
			{
				currencyStateModel.IncreaseCurrency(Currency.Type.SOFT, reward.value);
				UpdateGoldPanel();
			}
			rewardedAdResultSignal.RemoveListener(OnRewardVideoSignal);
			deltaDNAManagerEvents.RVWatchedEvent("TTShop-FreeVideo");
			ContactingStorePanel.gameObject.SetActive(false);
		}

		/// <summary>
		/// Builds one row per item group, skipping the fame category and groups without a category.
		/// A group's items are its levels in order, and level is the index of the in-use inventory
		/// item of that category, or 0 if there is none. An owned row shows max or upgrade; an
		/// unowned row shows locked with its requirement text when the group has one, and buy
		/// otherwise.
		/// </summary>
		public void InitUpgradeListView(List<ListItem> upgradeItemList)
		{
			List<ItemGroupConfigData> list = itemGroupConfigModel.GetAllConfigs();
			// Iterates backwards so that RemoveAt does not shift entries still to be checked.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (list[i].category == "fame")
				{
					list.RemoveAt(i);
				}
			}
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].category == null || list[i].category.Length <= 0)
				{
					continue;
				}
				GameObject rowObject = UnityEngine.Object.Instantiate(upgradeListItemTemplate.gameObject);
				rowObject.transform.SetParent(upgradeListView.rootPanel);
				rowObject.transform.localPosition = Vector3.zero;
				rowObject.transform.localScale = Vector3.one;
				UpgradeListItem listItem = rowObject.GetComponent<UpgradeListItem>();
				listItem.itemGroupConfigData = list[i];
				int level = 0;
				// Enum.Parse throws when the text is not an UpgradeItemCategories name, so every
				// non-fame, non-empty category must match one.
				UpgradeItemCategories whichCat = (UpgradeItemCategories)Enum.Parse(typeof(UpgradeItemCategories), list[i].category);
				ItemData itemData = System.Linq.Enumerable.FirstOrDefault(inventoryStateModel.GetItemsByCategory(whichCat), (ItemData r) => r.inUse);
				if (itemData != null)
				{
					int count = listItem.itemGroupConfigData.items.Count;
					// If an id appears more than once, the last matching index wins; if the in-use
					// id is not in the group, level stays 0.
					for (int j = 0; j < count; j++)
					{
						if (listItem.itemGroupConfigData.items[j] == itemData.itemConfigId)
						{
							level = j;
						}
					}
				}
				listItem.level = level;
				// The clamp keeps the index inside the group. With 4 items, level 1 gives next
				// index 2, while level 3 stays at 3, so at max level nextUpgrade is the current
				// item.
				listItem.nextUpgrade = itemConfigModel.GetItem(listItem.itemGroupConfigData.items[Mathf.Clamp(level + 1, 0, listItem.itemGroupConfigData.items.Count - 1)]);
				listItem.maxLevel = listItem.itemGroupConfigData.items.Count - 1;
				listItem.itemConfigData = itemConfigModel.GetItem(list[i].items[level]);
				listItem.Populate();
				upgradeItemList.Add(listItem);
				if (whichCat == UpgradeItemCategories.MAGNET)
				{
					// The last MAGNET row built becomes the tutorial's target.
					magnetButton = listItem.gameObject.GetComponent<RectTransform>();
				}
				if (itemData != null)
				{
					if (listItem.level >= listItem.maxLevel)
					{
						listItem.buttonLocked.gameObject.SetActive(false);
						listItem.buttonMax.gameObject.SetActive(true);
						listItem.buttonUnlock.gameObject.SetActive(false);
					}
					else
					{
						listItem.buttonLocked.gameObject.SetActive(false);
						listItem.buttonMax.gameObject.SetActive(false);
						listItem.buttonUnlock.gameObject.SetActive(true);
						Button upgradeButton = listItem.buttonUnlock.GetComponent<Button>();
						if (upgradeButton != null)
						{
							// Clearing listeners before adding one leaves only this row's tap
							// handler on the button.
							upgradeButton.onClick.RemoveAllListeners();
							upgradeButton.onClick.AddListener(delegate
							{
								// listItem is declared inside the loop, so each closure captures
								// its own row.
								OnUpgradePowerupTap(listItem);
							});
						}
					}
					continue;
				}
				// A group with no owned item but a requirement property is shown as locked, with
				// that property's value as the text.
				GenericPropertyData genericPropertyData = System.Linq.Enumerable.FirstOrDefault(list[i].properties, (GenericPropertyData x) => x.id == "requirement");
				if (genericPropertyData != null)
				{
					listItem.itemConfigData = itemConfigModel.GetItem(listItem.itemGroupConfigData.items[level]);
					listItem.lockedDescription.text = genericPropertyData.value;
					listItem.buttonLocked.gameObject.SetActive(true);
					listItem.buttonMax.gameObject.SetActive(false);
					listItem.buttonUnlock.gameObject.SetActive(false);
					continue;
				}
				listItem.buttonLocked.gameObject.SetActive(false);
				listItem.buttonMax.gameObject.SetActive(false);
				listItem.buttonUnlock.gameObject.SetActive(true);
				Button buyButton = listItem.buttonUnlock.GetComponent<Button>();
				if (buyButton != null)
				{
					buyButton.onClick.RemoveAllListeners();
					buyButton.onClick.AddListener(delegate
					{
						OnUpgradePowerupTap(listItem);
					});
				}
			}
			// Starts the list scrolled to its top border.
			upgradeListView.rootPanel.localPosition = new Vector3(upgradeListView.rootPanel.localPosition.x, upgradeListView.topBorder, 0f);
		}

		/// <summary>
		/// Returns −1 when no item of the group's category is in use, the 1-based position when the
		/// in-use item is in the group, and 0 when it is in use but not listed. Example: items [A,
		/// B, C] with B in use gives 2.
		/// </summary>
		public int GetUpgradeLevel(ItemGroupConfigData itemGroup)
		{
			UpgradeItemCategories whichCat = (UpgradeItemCategories)Enum.Parse(typeof(UpgradeItemCategories), itemGroup.category);
			ItemData itemData = System.Linq.Enumerable.FirstOrDefault(inventoryStateModel.GetItemsByCategory(whichCat), (ItemData r) => r.inUse);
			if (itemData == null)
			{
				return -1;
			}
			int count = itemGroup.items.Count;
			for (int i = 0; i < count; i++)
			{
				if (itemGroup.items[i] == itemData.itemConfigId)
				{
					return i + 1;
				}
			}
			return 0;
		}

		/// <summary>
		/// Builds a row for each STORE config. A PackCost row also collects its group's non-pack
		/// items for display, and its button buys the whole group; every other row buys its single
		/// item.
		/// </summary>
		public void InitStoreListView(List<ListItem> storeItemList)
		{
			List<ItemConfigData> list = itemConfigModel.GetAllConfigs();
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (list[i].category != ItemCategories.STORE.ToString())
				{
					list.Remove(list[i]);
				}
			}
			for (int i = 0; i < list.Count; i++)
			{
				GameObject rowObject = UnityEngine.Object.Instantiate(storeListItemTemplate.gameObject);
				rowObject.transform.SetParent(storeListView.rootPanel);
				rowObject.transform.localPosition = Vector3.zero;
				rowObject.transform.localScale = Vector3.one;
				StoreListItem storeListItem = rowObject.GetComponent<StoreListItem>();
				storeListItem.itemConfigData = list[i];
				if (list[i].itemType == ItemType.PackCost)
				{
					storeListItem.itemGroupConfigData = itemGroupConfigModel.GetConfig(list[i].itemTypeKey);
					int count = storeListItem.itemGroupConfigData.items.Count;
					for (int j = 0; j < count; j++)
					{
						ItemConfigData item = itemConfigModel.GetItem(storeListItem.itemGroupConfigData.items[j]);
						if (item.itemType != ItemType.PackCost)
						{
							storeListItem.groupItems.Add(item);
						}
					}
				}
				// GetLocalizedPrice returns "--" when the billing call throws, so rows still
				// populate without store prices.
				storeListItem.localizedPrice = GetLocalizedPrice(storeListItem.itemConfigData.id);
				storeListItem.Populate();
				rowObject.name = "StoreListItem (" + list[i].name + ")";
				storeItemList.Add(storeListItem);
				Button buyButton = storeListItem.buttonUnlock.GetComponent<Button>();
				// Rows whose unlock object has no Button are listed but get no purchase handler.
				if (!(buyButton != null))
				{
					continue;
				}
				if (list[i].itemType != ItemType.PackCost)
				{
					buyButton.onClick.AddListener(delegate
					{
						BuyItem(storeListItem.itemConfigData);
					});
				}
				else
				{
					buyButton.onClick.AddListener(delegate
					{
						BuyGroupItem(storeListItem.itemGroupConfigData);
					});
				}
			}
			storeListView.rootPanel.localPosition = new Vector3(storeListView.rootPanel.localPosition.x, storeListView.topBorder, 0f);
		}

		/// <summary>
		/// Builds a row per FREE config. VIDEO rows use template 0 and start the rewarded video;
		/// OTHER rows use template 1 and open their link property; rows without a type property
		/// also use template 1 but get no button handler. A row's enabled state comes from whether
		/// the inventory already holds its id.
		/// </summary>
		public void InitFreeListView(List<ListItem> freeItemList)
		{
			List<ItemConfigData> list = itemConfigModel.GetAllConfigs();
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (list[i].category != ItemCategories.FREE.ToString())
				{
					list.Remove(list[i]);
				}
			}
			for (int i = 0; i < list.Count; i++)
			{
				GameObject rowObject;
				GenericPropertyData genericPropertyData = System.Linq.Enumerable.FirstOrDefault(list[i].properties, (GenericPropertyData r) => r.id == "type");
				if (genericPropertyData != null)
				{
					if (genericPropertyData.value == "VIDEO")
					{
						rowObject = UnityEngine.Object.Instantiate(freeListItemTemplate[0].gameObject);
						// The inventory check below runs for every row, so on a VIDEO row its
						// result replaces this ad-ready state until UpdateFreeListView runs.
						if (rewardedAds.IsAdReady())
						{
							rowObject.GetComponent<FreeListItem>().Enable();
						}
						else
						{
							rowObject.GetComponent<FreeListItem>().Disable();
						}
					}
					else
					{
						rowObject = UnityEngine.Object.Instantiate(freeListItemTemplate[1].gameObject);
					}
				}
				else
				{
					rowObject = UnityEngine.Object.Instantiate(freeListItemTemplate[1].gameObject);
				}
				rowObject.transform.SetParent(freeListView.rootPanel);
				rowObject.transform.localPosition = Vector3.zero;
				rowObject.transform.localScale = Vector3.one;
				FreeListItem freeListItem = rowObject.GetComponent<FreeListItem>();
				freeListItem.itemConfigData = list[i];
				freeListItem.Populate();
				rowObject.name = "StoreListItem (" + list[i].name + ")";
				freeItemList.Add(freeListItem);
				ItemData item = inventoryStateModel.GetItem(freeListItem.itemConfigData.id);
				// No inventory entry means unclaimed, so the row is enabled; once claimed, it is
				// disabled.
				if (item == null)
				{
					freeListItem.Enable();
				}
				else
				{
					freeListItem.Disable();
				}
				Button enabledButton = freeListItem.buttonEnabled;
				if (!(enabledButton != null) || genericPropertyData == null)
				{
					continue;
				}
				if (genericPropertyData.value == "VIDEO")
				{
					enabledButton.onClick.AddListener(delegate
					{
						OnBTNVideoRewardTap();
					});
				}
				// The enabled button claims the reward and opens the link; the disabled button,
				// shown after claiming, only reopens the link.
				if (genericPropertyData.value == "OTHER")
				{
					genericPropertyData = System.Linq.Enumerable.FirstOrDefault(list[i].properties, (GenericPropertyData r) => r.id == "link");
					if (genericPropertyData != null)
					{
						freeListItem.link = genericPropertyData.value;
					}
					enabledButton.onClick.AddListener(delegate
					{
						OnBTNLinkRewardTap(freeListItem);
					});
					Button disabledButton = freeListItem.buttonDisabled.gameObject.GetComponent<Button>();
					if (disabledButton != null)
					{
						disabledButton.onClick.AddListener(delegate
						{
							OnBTNLinkClaimedTap(freeListItem);
						});
					}
				}
			}
			freeListView.rootPanel.localPosition = new Vector3(freeListView.rootPanel.localPosition.x, freeListView.topBorder, 0f);
		}

		/// <summary>
		/// Sorts rows by order and stacks them downward from 0, placing row i at −(i × spacing + i
		/// × its own height). Example: spacing 10 and height 100 put row 2 at −220. Gap-free
		/// stacking assumes all rows share one height.
		/// </summary>
		public void SortListView(List<ListItem> whichList, float itemSpacing = 10f)
		{
			whichList.Sort((ListItem p, ListItem q) => p.order.CompareTo(q.order));
			int count = whichList.Count;
			for (int i = 0; i < count; i++)
			{
				RectTransform rt = (RectTransform)whichList[i].transform;
				rt.localPosition = Vector3.zero - (i * itemSpacing + i * rt.GetHeight()) * Vector3.up;
			}
		}

		/// <summary>
		/// Start calls this overload. It subtracts offset first and takes the spacing from the
		/// ListView; with offset 350, spacing 10 and height 100, row 1 lands at −460.
		/// </summary>
		public void SortListView(ListView listView, float offset = 0f)
		{
			listView.items.Sort((ListItem p, ListItem q) => p.order.CompareTo(q.order));
			int count = listView.items.Count;
			for (int i = 0; i < count; i++)
			{
				RectTransform rt = (RectTransform)listView.items[i].transform;
				rt.localPosition = Vector3.zero - Vector3.up * offset - (i * listView.itemSpacing + i * rt.GetHeight()) * Vector3.up;
			}
		}

		/// <summary>
		/// Logs the tap, then either shows the no-internet panel or shows the contacting panel and
		/// buys through storeManager. The second Done callback also hides that panel, for the case
		/// where the success callback is not reached.
		/// </summary>
		public void BuyItem(ItemConfigData icd)
		{
			deltaDNAManagerEvents.UIInteractionEvent(icd.name, "TTShop-Store");
			if (!networkCheck.HasInternetConnection())
			{
				noInternetPanel.gameObject.SetActive(true);
				return;
			}
			ContactingStorePanel.gameObject.SetActive(true);
			storeManager.BuyItem(icd.id).Done(delegate(BuyItemResult result)
			{
				OnIAPStoreItemResolved(result, icd);
			}, delegate
			{
				ContactingStorePanel.gameObject.SetActive(false);
			});
		}

		/// <summary>
		/// Hides the panel and refreshes the labels for any result, but logs only a successful IAP.
		/// Prices are sent in hundredths, so a local price of 1.99 becomes 199.
		/// </summary>
		private void OnIAPStoreItemResolved(BuyItemResult res, ItemConfigData icd)
		{
			ContactingStorePanel.gameObject.SetActive(false);
			UpdateGoldPanel();
			UpdateOscarsPanel();
			if (res.purchaseIAPResult == null || res.purchaseIAPResult.result != GameServiceResult.Success)
			{
				return;
			}
			if (icd.itemType == ItemType.PackCost)
			{
				IAPConfigData iAP = iapConfigModel.GetIAP(icd.iapConfigId);
				int value = (int)(billingService.GetPriceInLocalCurrency(iAP.id) * 100m);
				string iSOCurrencySymbol = billingService.GetISOCurrencySymbol(iAP.id);
				ItemGroupConfigData group = itemGroupConfigModel.GetGroup(icd.itemTypeKey);
				ItemConfigData itemConfigData = null;
				ItemConfigData itemConfigData2 = null;
				// A pack group must hold one SOFT currency item and one other currency item,
				// because the event below reads both. If a kind appears more than once, the last
				// one wins.
				int count = group.items.Count;
				for (int i = 0; i < count; i++)
				{
					ItemConfigData config = itemConfigModel.GetConfig(group.items[i]);
					if (config.itemType == ItemType.Currency)
					{
						if (config.itemTypeKey == Currency.Type.SOFT.ToString())
						{
							itemConfigData = config;
						}
						else
						{
							itemConfigData2 = config;
						}
					}
				}
				deltaDNAManagerEvents.RealMoneyCurrencyPackTransactionEvent(icd.id, itemConfigData.quantity, itemConfigData.itemTypeKey, "GRIND", itemConfigData2.quantity, itemConfigData2.itemTypeKey, "GRIND", value, iSOCurrencySymbol, icd.name, "PURCHASE");
			}
			else
			{
				IAPConfigData iAP2 = iapConfigModel.GetIAP(icd.iapConfigId);
				int value2 = (int)(billingService.GetPriceInLocalCurrency(iAP2.id) * 100m);
				string iSOCurrencySymbol2 = billingService.GetISOCurrencySymbol(iAP2.id);
				// Soft currency is reported as COIN, and any other item type key as EDGAR.
				deltaDNAManagerEvents.RealMoneyTransactionEvent(icd.id, icd.quantity, (icd.itemTypeKey != Currency.Type.SOFT.ToString()) ? "EDGAR" : "COIN", "GRIND", value2, iSOCurrencySymbol2, icd.name, "PURCHASE", res.purchaseIAPResult.purchasedItem.receipt, res.purchaseIAPResult.purchasedItem.transactionId);
			}
		}

		/// <summary>
		/// Same flow as BuyItem, but buys the whole item group.
		/// </summary>
		public void BuyGroupItem(ItemGroupConfigData igcd)
		{
			deltaDNAManagerEvents.UIInteractionEvent(igcd.name, "TTShop-Store");
			if (!networkCheck.HasInternetConnection())
			{
				noInternetPanel.gameObject.SetActive(true);
				return;
			}
			ContactingStorePanel.gameObject.SetActive(true);
			storeManager.BuyItemGroup(igcd.id).Done(delegate(BuyItemResult result)
			{
				OnIAPStoreItemResolved(result, igcd);
			}, delegate
			{
				ContactingStorePanel.gameObject.SetActive(false);
			});
		}

		/// <summary>
		/// Group purchases only hide the panel and refresh the labels; no purchase event is logged
		/// here.
		/// </summary>
		private void OnIAPStoreItemResolved(BuyItemResult res, ItemGroupConfigData igcd)
		{
			ContactingStorePanel.gameObject.SetActive(false);
			UpdateGoldPanel();
			UpdateOscarsPanel();
		}

		/// <summary>
		/// Ignores taps at max level. Otherwise it buys the group, and on success
		/// OnBuyUpgradeResolved advances the row by one level.
		/// </summary>
		public void OnUpgradePowerupTap(UpgradeListItem upgradeListItem)
		{
			if (upgradeListItem.level >= upgradeListItem.maxLevel)
			{
				return;
			}
			deltaDNAManagerEvents.UIInteractionEvent(upgradeListItem.itemConfigData.name, "TTShop-Upgrade");
			storeManager.BuyItemGroup(upgradeListItem.itemGroupConfigData.id).Done(delegate(BuyItemResult result)
			{
				OnBuyUpgradeResolved(result, upgradeListItem);
			});
		}

		/// <summary>
		/// Advances the row one level, capped at 5, then reloads its current and next items from
		/// the group. Example: a 6-item group at level 2 becomes level 3, shows item 3, and
		/// nextUpgrade becomes item 4. Insufficient currency outside the tutorial switches to the
		/// store tab instead.
		/// </summary>
		public void OnBuyUpgradeResolved(BuyItemResult result, UpgradeListItem upgradeListItem)
		{
			if (result.resultCode == BuyItemResultCode.Success)
			{
				upgradeListItem.level = Mathf.Clamp(upgradeListItem.level + 1, 0, 5);
				string type = upgradeListItem.itemGroupConfigData.items[upgradeListItem.level];
				// The event reports the item just bought and its cost, which nextUpgrade still holds
				// here.
				deltaDNAManagerEvents.TransactionEvent(upgradeListItem.nextUpgrade.id, 1, upgradeListItem.nextUpgrade.name, "powerup", upgradeListItem.nextUpgrade.costs[0].value, upgradeListItem.nextUpgrade.costs[0].key, "GRIND", "powerup", "PURCHASE");
				upgradeListItem.itemConfigData = itemConfigModel.GetItem(type);
				upgradeListItem.nextUpgrade = itemConfigModel.GetItem(upgradeListItem.itemGroupConfigData.items[Mathf.Clamp(upgradeListItem.level + 1, 0, upgradeListItem.itemGroupConfigData.items.Count - 1)]);
				upgradeListItem.Populate();
				upgradeListItem.UpdateMaxLevel();
				upgradeListItem.UpgradeAnimation();
				// At max level, the four listed group ids each complete their own achievement, and
				// every group adds one to the shared progress achievement.
				if (upgradeListItem.level >= upgradeListItem.maxLevel)
				{
					switch (upgradeListItem.itemGroupConfigData.id)
					{
					case "DoubleCoinsUpgrade":
						achievementManager.Complete("double_the_fun");
						break;
					case "Magnet":
						achievementManager.Complete("fiscal_attraction");
						break;
					case "Supergirl":
						achievementManager.Complete("its_a_bird_its_a_plane");
						break;
					case "BouncyShoes":
						achievementManager.Complete("shoes_not_made_for_walking");
						break;
					}
					achievementManager.IncreaseProgress("a_list_celebrity", 1);
				}
				// Reports the previous and new level, for example 2 and 3.
				deltaDNAManagerEvents.SkillUpgradedEvent(upgradeListItem.level - 1, upgradeListItem.level, upgradeListItem.itemGroupConfigData.id, upgradeListItem.itemGroupConfigData.name);
				UpdateOscarsPanel();
				UpdateGoldPanel();
			}
			else if (result.resultCode == BuyItemResultCode.InsufficientCurrency && !tutorialMode)
			{
				OnBTNStoreTap();
			}
		}

		[Inject]
		public AchievementManager achievementManager { get; set; }

		/// <summary>
		/// Requires a connection. It adds one of the item to the inventory, so later refreshes show
		/// the row as claimed, then pays out its amount property. TYPE_INT pays soft coins,
		/// TYPE_FLOAT pays hard currency read with int.TryParse, and TYPE_RANGE_INT reads
		/// "coins,edgars". Example: "100,5" pays 100 soft and 5 hard. Parts that fail to parse stay
		/// 0 and pay nothing.
		/// </summary>
		public void OnBTNLinkRewardTap(FreeListItem item)
		{
			if (!networkCheck.HasInternetConnection())
			{
				noInternetPanel.gameObject.SetActive(true);
				return;
			}
			inventoryStateModel.IncreaseQuantity(item.itemConfigData.id, 1);
			GenericPropertyData genericPropertyData = System.Linq.Enumerable.FirstOrDefault(item.itemConfigData.properties, (GenericPropertyData x) => x.id == "amount");
			if (genericPropertyData != null)
			{
				int coins = 0;
				int edgars = 0;
				switch (genericPropertyData.type)
				{
				case GenericPropertyData.Type.TYPE_INT:
					int.TryParse(genericPropertyData.value, out coins);
					break;
				case GenericPropertyData.Type.TYPE_FLOAT:
					int.TryParse(genericPropertyData.value, out edgars);
					break;
				case GenericPropertyData.Type.TYPE_RANGE_INT:
				{
					// The range form must contain a comma, because the second part is read by
					// index.
					string[] amounts = genericPropertyData.value.Split(',');
					int.TryParse(amounts[0], out coins);
					int.TryParse(amounts[1], out edgars);
					break;
				}
				}
				if (coins > 0)
				{
					deltaDNAManagerEvents.RewardCollectedEvent("Link Reward", null, new VirtualCurrencyData[] { new VirtualCurrencyData(coins, "COIN", "GRIND") }, false);
					currencyStateModel.IncreaseCurrency(Currency.Type.SOFT, coins);
				}
				if (edgars > 0)
				{
					deltaDNAManagerEvents.RewardCollectedEvent("Link Reward", null, new VirtualCurrencyData[] { new VirtualCurrencyData(edgars, "EDGAR", "GRIND") }, false);
					currencyStateModel.IncreaseCurrency(Currency.Type.HARD, edgars);
				}
				UpdateGoldPanel();
				UpdateOscarsPanel();
			}
			// The link opens even when the item has no amount property.
			Application.OpenURL(item.link);
			item.Claim();
		}

		public void OnBTNLinkClaimedTap(FreeListItem item)
		{
			Application.OpenURL(item.link);
		}

		/// <summary>
		/// Unlike the device back path, this tap also unregisters the back-button handler.
		/// </summary>
		public void OnButtonBackTap()
		{
			CloseShop();
			backButtonManager.RemoveBackButtonHandler(OnButtonBackTapAndroid);
		}

		/// <summary>
		/// VIDEO rows follow ad readiness only. All other rows are repopulated, then enabled until
		/// their item appears in the inventory.
		/// </summary>
		public void UpdateFreeListView()
		{
			int count = freeListView.items.Count;
			for (int i = 0; i < count; i++)
			{
				FreeListItem freeListItem = (FreeListItem)freeListView.items[i];
				GenericPropertyData genericPropertyData = System.Linq.Enumerable.FirstOrDefault(freeListItem.itemConfigData.properties, (GenericPropertyData x) => x.id == "type");
				if (genericPropertyData != null && genericPropertyData.value == "VIDEO")
				{
					if (rewardedAds.IsAdReady())
					{
						freeListItem.Enable();
					}
					else
					{
						freeListItem.Disable();
					}
					continue;
				}
				ItemData item = inventoryStateModel.GetItem(freeListItem.itemConfigData.id);
				freeListItem.Populate();
				if (item == null)
				{
					freeListItem.Enable();
				}
				else
				{
					freeListItem.Disable();
				}
			}
		}

		/// <summary>
		/// Re-reads prices, which can change from "--" once the billing service can answer.
		/// </summary>
		public void UpdateStoreListView()
		{
			int count = storeListView.items.Count;
			for (int i = 0; i < count; i++)
			{
				StoreListItem storeListItem = (StoreListItem)storeListView.items[i];
				storeListItem.localizedPrice = GetLocalizedPrice(storeListItem.itemConfigData.id);
				storeListItem.Populate();
			}
		}

		/// <summary>
		/// Applies the same level and state logic as InitUpgradeListView to existing rows. Here the
		/// category comes from the row's current item config rather than from its group, and
		/// clearing listeners keeps repeated refreshes from stacking handlers.
		/// </summary>
		public void UpdateUpgradeListView()
		{
			for (int i = 0; i < upgradeListView.items.Count; i++)
			{
				int level = 0;
				UpgradeItemCategories whichCat = (UpgradeItemCategories)Enum.Parse(typeof(UpgradeItemCategories), upgradeListView.items[i].itemConfigData.category);
				ItemData itemData = System.Linq.Enumerable.FirstOrDefault(inventoryStateModel.GetItemsByCategory(whichCat), (ItemData r) => r.inUse);
				UpgradeListItem listItem = (UpgradeListItem)upgradeListView.items[i];
				if (itemData != null)
				{
					int count = listItem.itemGroupConfigData.items.Count;
					for (int j = 0; j < count; j++)
					{
						if (listItem.itemGroupConfigData.items[j] == itemData.itemConfigId)
						{
							level = j;
						}
					}
				}
				listItem.level = level;
				listItem.maxLevel = listItem.itemGroupConfigData.items.Count - 1;
				listItem.itemConfigData = itemConfigModel.GetItem(listItem.itemGroupConfigData.items[level]);
				listItem.Populate();
				if (itemData != null)
				{
					if (listItem.level >= listItem.maxLevel)
					{
						listItem.buttonLocked.gameObject.SetActive(false);
						listItem.buttonMax.gameObject.SetActive(true);
						listItem.buttonUnlock.gameObject.SetActive(false);
					}
					else
					{
						listItem.buttonLocked.gameObject.SetActive(false);
						listItem.buttonMax.gameObject.SetActive(false);
						listItem.buttonUnlock.gameObject.SetActive(true);
						Button upgradeButton = listItem.buttonUnlock.GetComponent<Button>();
						if (upgradeButton != null)
						{
							upgradeButton.onClick.RemoveAllListeners();
							upgradeButton.onClick.AddListener(delegate
							{
								OnUpgradePowerupTap(listItem);
							});
						}
					}
					continue;
				}
				GenericPropertyData genericPropertyData = System.Linq.Enumerable.FirstOrDefault(listItem.itemGroupConfigData.properties, (GenericPropertyData x) => x.id == "requirement");
				if (genericPropertyData != null)
				{
					listItem.itemConfigData = itemConfigModel.GetItem(listItem.itemGroupConfigData.items[level]);
					listItem.lockedDescription.text = genericPropertyData.value;
					listItem.buttonLocked.gameObject.SetActive(true);
					listItem.buttonMax.gameObject.SetActive(false);
					listItem.buttonUnlock.gameObject.SetActive(false);
					continue;
				}
				listItem.buttonLocked.gameObject.SetActive(false);
				listItem.buttonMax.gameObject.SetActive(false);
				listItem.buttonUnlock.gameObject.SetActive(true);
				Button buyButton = listItem.buttonUnlock.GetComponent<Button>();
				if (buyButton != null)
				{
					buyButton.onClick.RemoveAllListeners();
					buyButton.onClick.AddListener(delegate
					{
						OnUpgradePowerupTap(listItem);
					});
				}
			}
		}

		/// <summary>
		/// Does nothing when there is no instance. Otherwise it shows the canvas, marks the screen
		/// active, fires onShopOpenEvent, refreshes the labels and reopens the last tab, which also
		/// sets currentView and slides the panels.
		/// </summary>
		public static void OpenShop()
		{
			if (instance != null)
			{
				instance.holder.gameObject.SetActive(true);
				screenActive = true;
				instance.shopCanvas.transform.SetParent(instance.gameObject.transform);
				if (instance.onShopOpenEvent != null)
				{
					instance.onShopOpenEvent();
				}
				instance.UpdateGoldPanel();
				instance.UpdateOscarsPanel();
				switch (instance.whichTabIsActive)
				{
				case 1:
					instance.OnBTNStoreTap();
					break;
				case 2:
					instance.OnBTNFreeTap();
					break;
				default:
					instance.OnBTNUpgradesTap();
					break;
				}
				// The back handler is added on every open.
				instance.backButtonManager.AddBackButtonHandler(instance.OnButtonBackTapAndroid);
				if (shopNeedsUpdate)
				{
					shopNeedsUpdate = false;
					instance.UpdateUpgradeListView();
					instance.UpdateStoreListView();
					instance.UpdateFreeListView();
					instance.UpdatePermaDouble();
				}
				// Runs after the tab is selected, so the tutorial starts on the upgrades list when
				// the last tab was upgrades.
				instance.CheckForTutorial();
			}
		}

		/// <summary>
		/// Always opens the store tab and scrolls to 400 for SOFT or to 2550 for any other currency
		/// type. Unlike OpenShop, it does not check for the tutorial.
		/// </summary>
		public static void OpenShopStorePanel(Currency.Type whichType = Currency.Type.SOFT)
		{
			if (instance != null)
			{
				instance.holder.gameObject.SetActive(true);
				screenActive = true;
				instance.shopCanvas.transform.SetParent(instance.gameObject.transform);
				if (instance.onShopOpenEvent != null)
				{
					instance.onShopOpenEvent();
				}
				instance.UpdateGoldPanel();
				instance.UpdateOscarsPanel();
				instance.OnBTNStoreTap();
				instance.backButtonManager.AddBackButtonHandler(instance.OnButtonBackTapAndroid);
				if (whichType == Currency.Type.SOFT)
				{
					// currentView is the store list here, because OnBTNStoreTap has just set it.
					instance.currentView.ScrollTo(400f);
				}
				else
				{
					instance.currentView.ScrollTo(2550f);
				}
				if (shopNeedsUpdate)
				{
					shopNeedsUpdate = false;
					instance.UpdateUpgradeListView();
					instance.UpdateStoreListView();
					instance.UpdateFreeListView();
					instance.UpdatePermaDouble();
				}
			}
		}

		/// <summary>
		/// Hides the canvas under holder and clears screenActive so drags stop. It removes the
		/// rewarded-ad listener, plays the back sound and fires onShopClosedEvent. In tutorial mode
		/// it also finishes the tutorial.
		/// </summary>
		public static void CloseShop()
		{
			if (instance != null)
			{
				instance.shopCanvas.transform.SetParent(instance.holder);
				instance.holder.gameObject.SetActive(false);
				screenActive = false;
				// Removing the listener means an ad result that arrives after closing is not
				// credited by this shop.
				instance.rewardedAdResultSignal.RemoveListener(instance.OnRewardVideoSignal);
				MasterAudio.PlaySound("menu_back");
				if (instance.onShopClosedEvent != null)
				{
					instance.onShopClosedEvent();
				}
				if (instance.tutorialMode)
				{
					instance.CompleteTutorial();
					instance.deltaDNAManagerEvents.TutorialStepCompleteEvent("ExitShop");
				}
			}
		}

		/// <summary>
		/// Any connection change refreshes everything, whatever the value of connected, so prices
		/// and link items reflect the new state.
		/// </summary>
		public void OnGotInternetConnection(bool connected)
		{
			instance.UpdateUpgradeListView();
			instance.UpdateFreeListView();
			instance.UpdateStoreListView();
			instance.UpdatePermaDouble();
		}

		/// <summary>
		/// Undoes every subscription made in Start, OnBTNVideoRewardTap and the open methods.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			rewardedAdResultSignal.RemoveListener(OnRewardVideoSignal);
			networkCheck.networkConnectionChangedSignal.RemoveListener(OnGotInternetConnection);
			backButtonManager.RemoveBackButtonHandler(OnButtonBackTapAndroid);
			unlockScreenCompletedSignal.RemoveListener(UpdateShopAfterUnlock);
			TTouchKit.instance.DragGestureEvent -= OnDragGesture;
			TTouchKit.instance.DragGestureEndEvent -= OnDragEnd;
		}

		/// <summary>
		/// Only the owned case changes the buttons: it shows the active state and disables the list
		/// button, while an unowned item leaves them as they are. The name, description and
		/// localized price are refreshed every time.
		/// </summary>
		public void InitPermaDouble()
		{
			string price = string.Empty;
			ItemData item = inventoryStateModel.GetItem("PermaDoubleCoin");
			if (item != null)
			{
				buttonActive.gameObject.SetActive(true);
				buttonBuy.gameObject.SetActive(false);
				doubleCoinListButton.interactable = false;
				doubleCoinListButton.enabled = false;
			}
			ItemConfigData config = itemConfigModel.GetItem("PermaDoubleCoin");
			GenericPropertyData genericPropertyData = System.Linq.Enumerable.FirstOrDefault(config.properties, (GenericPropertyData x) => x.id == "description");
			if (genericPropertyData != null)
			{
				permaDoubleDescription.text = genericPropertyData.value;
			}
			permaDoubleName.text = config.name;
			price = GetLocalizedPrice(config.id);
			buttonBuyText.text = price;
			Debug.Log("updated price");
		}

		/// <summary>
		/// Both initialisation and later refreshes run the same code.
		/// </summary>
		public void UpdatePermaDouble()
		{
			InitPermaDouble();
		}

		/// <summary>
		/// Same connection check and contacting-panel handling as BuyItem, using the perma-double
		/// id.
		/// </summary>
		public void OnButtonBuyPermaDoubleTap()
		{
			deltaDNAManagerEvents.UIInteractionEvent(itemConfigModel.GetItem("PermaDoubleCoin").name, "TTShop-Store");
			if (!networkCheck.HasInternetConnection())
			{
				noInternetPanel.gameObject.SetActive(true);
			}
			else
			{
				ContactingStorePanel.gameObject.SetActive(true);
				storeManager.BuyItem("PermaDoubleCoin").Done(delegate(BuyItemResult result)
				{
					OnResolvedPermaDoubleUpgrade(result);
				}, delegate
				{
					ContactingStorePanel.gameObject.SetActive(false);
					Debug.LogWarning("DEBUG>>>> FailedResolve perma double");
				});
			}
		}

		/// <summary>
		/// On a successful IAP result, switches the row to its owned state and logs the price in
		/// hundredths together with the receipt and transaction id.
		/// </summary>
		public void OnResolvedPermaDoubleUpgrade(BuyItemResult result)
		{
			ContactingStorePanel.gameObject.SetActive(false);
			if (result.purchaseIAPResult != null && result.purchaseIAPResult.result == GameServiceResult.Success)
			{
				buttonActive.gameObject.SetActive(true);
				buttonBuy.gameObject.SetActive(false);
				doubleCoinListButton.interactable = false;
				doubleCoinListButton.enabled = false;
				ItemConfigData config = itemConfigModel.GetConfig("PermaDoubleCoin");
				IAPConfigData iAP = iapConfigModel.GetIAP(config.iapConfigId);
				int value = (int)(billingService.GetPriceInLocalCurrency(iAP.id) * 100m);
				string iSOCurrencySymbol = billingService.GetISOCurrencySymbol(iAP.id);
				deltaDNAManagerEvents.RealMoneyItemTransactionEvenet(config.id, config.quantity, config.name, "ITEM", value, iSOCurrencySymbol, config.name, "PURCHASE", result.purchaseIAPResult.purchasedItem.receipt, result.purchaseIAPResult.purchasedItem.transactionId);
			}
		}

		/// <summary>
		/// Maps the item id to its IAP config and then to the billing id, and asks billingService
		/// for the display string. Only the billing call is guarded, and it falls back to "--".
		/// </summary>
		public string GetLocalizedPrice(string itemConfigId)
		{
			string iAPId = iapConfigModel.GetIAPId(itemConfigModel.GetItem(itemConfigId).iapConfigId);
			string result = "--";
			try
			{
				result = billingService.GetLocalizedPriceString(iAPId);
			}
			catch (Exception ex)
			{
				Debug.LogWarning("There was an exception while getting localized price: " + ex);
			}
			return result;
		}

		/// <summary>
		/// Closes the shop and returns true to the back-button manager.
		/// </summary>
		public bool OnButtonBackTapAndroid()
		{
			CloseShop();
			return true;
		}

		/// <summary>
		/// 400 is the same soft-currency offset that OpenShopStorePanel scrolls to.
		/// </summary>
		public void SlideToCoinsStorePanel()
		{
			if (bounceTween != null)
			{
				bounceTween.destroy();
			}
			bounceTween = Go.to(storeListView.rootPanel, 0.5f, new GoTweenConfig().localPosition(new Vector3(storeListView.rootPanel.transform.localPosition.x, 400f, 0f)).setEaseType(GoEaseType.BackOut));
		}

		/// <summary>
		/// 2550 is the same offset that OpenShopStorePanel uses for non-SOFT currency.
		/// </summary>
		public void SlideToEdgarsStorePanel()
		{
			if (bounceTween != null)
			{
				bounceTween.destroy();
			}
			bounceTween = Go.to(storeListView.rootPanel, 0.5f, new GoTweenConfig().localPosition(new Vector3(storeListView.rootPanel.transform.localPosition.x, 2550f, 0f)).setEaseType(GoEaseType.BackOut));
		}

		public void OnButtonNoInternetTap()
		{
			noInternetPanel.gameObject.SetActive(false);
		}

		public void ShowPrizes()
		{
			CreatePrizeList("NormalMysteryBox");
		}

		/// <summary>
		/// Loads the prize-list prefab from Resources, sets its box id and activates it. While
		/// PrizeList.prizeListActive is true, both drag handlers ignore input.
		/// </summary>
		public static void CreatePrizeList(string mysteryBoxId)
		{
			GameObject prefab = Resources.Load("PrizeList/ViewPrizes") as GameObject;
			GameObject prizeListObject = UnityEngine.Object.Instantiate(prefab);
			prizeListObject.gameObject.GetComponent<PrizeList>().mysteryBoxId = mysteryBoxId;
			prizeListObject.gameObject.SetActive(true);
		}

		public void InitTutorial()
		{
			tutorialMask.gameObject.SetActive(false);
			magnetTutorialDesc.gameObject.SetActive(false);
			backTutorialDesc.gameObject.SetActive(false);
		}

		public void TutorialModeOn()
		{
			tutorialMode = true;
		}

		/// <summary>
		/// Overlays are reset on every open; the tutorial routine starts only while tutorialMode is
		/// set.
		/// </summary>
		public void CheckForTutorial()
		{
			InitTutorial();
			if (tutorialMode)
			{
				RoutineManager.Core.startRoutine(StartShopTutorial());
			}
		}

		/// <summary>
		/// Shows the mask, waits 0.1, then lifts the magnet row onto the mask and starts the arrow.
		/// The extra listener on its buy button runs alongside the row's own purchase handler.
		/// </summary>
		public IEnumerable StartShopTutorial()
		{
			tutorialMask.gameObject.SetActive(true);
			yield return 0.1f;
			magnetPrevParent = magnetButton.parent;
			magnetButton.SetParent(tutorialMask);
			magnetTutorialDesc.gameObject.SetActive(true);
			UpgradeListItem upgradeItem = magnetButton.gameObject.GetComponent<UpgradeListItem>();
			btnMagnetUpgrade = upgradeItem.buttonUnlock.GetComponent<Button>();
			if (btnMagnetUpgrade != null)
			{
				btnMagnetUpgrade.onClick.AddListener(UpgradedMagnetTutorial);
				deltaDNAManagerEvents.TutorialStepStartEvent("BuyUpgrade");
			}
			if (arrowRoutineTween != null)
			{
				RoutineManager.Core.destroyRoutine(arrowRoutineTween);
			}
			arrowRoutineTween = RoutineManager.Core.startRoutine(ArrowTween(magnetArrow));
		}

		/// <summary>
		/// Removes itself so the step completes once, then waits before the back-button step.
		/// </summary>
		public void UpgradedMagnetTutorial()
		{
			deltaDNAManagerEvents.TutorialStepCompleteEvent("BuyUpgrade");
			btnMagnetUpgrade.onClick.RemoveListener(UpgradedMagnetTutorial);
			tutorialDelay = RoutineManager.Core.startRoutine(UpgradedMagnetTutorialDelay());
		}

		/// <summary>
		/// Returns the magnet row to its parent and lifts the back button onto the mask, with its
		/// own arrow.
		/// </summary>
		private IEnumerable UpgradedMagnetTutorialDelay()
		{
			yield return 1.2f;
			deltaDNAManagerEvents.TutorialStepStartEvent("ExitShop");
			magnetButton.SetParent(magnetPrevParent);
			magnetTutorialDesc.gameObject.SetActive(false);
			backBtnPrevParent = backButton.parent;
			backButton.SetParent(tutorialMask);
			backTutorialDesc.gameObject.SetActive(true);
			if (arrowRoutineTween != null)
			{
				RoutineManager.Core.destroyRoutine(arrowRoutineTween);
			}
			arrowRoutineTween = RoutineManager.Core.startRoutine(ArrowTween(backArrow));
		}

		/// <summary>
		/// Clears the flag, hides the mask, restores both reparented buttons, and stops the arrow
		/// and delay routines so neither acts after the tutorial ends.
		/// </summary>
		public void CompleteTutorial()
		{
			tutorialMode = false;
			tutorialMask.gameObject.SetActive(false);
			magnetButton.SetParent(magnetPrevParent);
			backButton.SetParent(backBtnPrevParent);
			if (arrowRoutineTween != null)
			{
				RoutineManager.Core.destroyRoutine(arrowRoutineTween);
			}
			arrowRoutineTween = null;
			if (tutorialDelay != null)
			{
				RoutineManager.Core.destroyRoutine(tutorialDelay);
			}
			tutorialDelay = null;
		}

		/// <summary>
		/// Moves the arrow 40 units along its right axis and back, 1 s each way, until the routine
		/// is destroyed; the sign only picks the direction. Example: 0.25 s into the outward leg it
		/// is 10 units out, and 0.25 s into the return leg it is 30 units out.
		/// </summary>
		private IEnumerable ArrowTween(RectTransform whichArrow)
		{
			Vector3 startPos = whichArrow.localPosition;
			Vector3 deltaPos = whichArrow.right * 40f;
			float counter = 0f;
			float sign = 0.5f;
			float duration = 1f;
			while (true)
			{
				if (sign > 0f)
				{
					whichArrow.localPosition = startPos + counter / duration * deltaPos;
				}
				else
				{
					whichArrow.localPosition = startPos + (1f - counter / duration) * deltaPos;
				}
				counter += Time.deltaTime;
				if (counter > duration)
				{
					counter = 0f;
					sign *= -1f;
				}
				yield return null;
			}
		}
	}
}
