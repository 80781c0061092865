using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.impl;
using TabTale.Publishing;

namespace TabTale.RunnerCore.HollywoodRush
{
	/// <summary>
	/// Queues upgrades and characters earned by a run and shows them one at a time, then any owned
	/// mystery box.
	/// </summary>
	public class UnlockService
	{
		[Inject]
		public OpenMysteryBoxSignal openMysteryBoxSignal{get;set;}
		[Inject]
		public MysteryBoxOpenedSignal mysteryBoxOpenedSignal{get;set;}
		[Inject]
		public InventoryStateModel inventoryStateModel{ get; set;}
		[Inject]
		public PlayerStateModel playerStateModel{ get; set;}
		[Inject]
		public ItemConfigModel itemConfigModel{ get; set;}
		[Inject]
		public ItemGroupConfigModel itemGroupConfigModel{ get; set;}
		[Inject]
		public SignalBlackboardHax signalBlackboardHax{ get; set;}
		[Inject]
		public InterstitialDoneSignal interstitialDoneSignal{get;set;}
		[Inject]
		public MapConfigModel mapConfigModel{get;set;}
		[Inject]
		public LevelStateModel levelStateModel{ get; set; }
		[Inject]
		public GiftService giftService{ get; set; }
		[Inject]
		public CurrencyStateModel currencyStateModel{ get; set; }
		[Inject]
		public ProgressStateModel progressStateModel{ get; set; }
		[Inject]
		public RestrictionVerifier restrictionVerifier{ get; set; }
		[Inject]
		public NoUnlocksOrFinishedAllUnlocks noUnlocksOrFinishedAllUnlocks{get;set;}

		public List<ItemGroupConfigData> unlockedPowerups = new List<ItemGroupConfigData>();
		public List<ItemConfigData> unlockedItems = new List<ItemConfigData>();
		public List<GameElementData> unlockedGifts = new List<GameElementData>();


		/// <summary>
		/// Box type that CollectMysteryBoxStuff opens; it is set just before each box screen is
		/// shown.
		/// </summary>
		string mysteryBoxId = "NormalMysteryBox";

		/// <summary>
		/// PostConstruct runs after injection, so the models are set before the pending lists are
		/// rebuilt.
		/// </summary>
		[PostConstruct]
		public void Init()
		{
			InitPendingUnlockedPowerups ();
		}

		/// <summary>
		/// While an ad is showing, the next unlock waits for InterstitialDoneSignal; otherwise it
		/// is shown at once.
		/// </summary>
		public void UnlockItems()
		{
			//if button press caused an ad to be shown 
			if (signalBlackboardHax.IsAdShowing())
			{
				//remove first so the listener is never added twice
				interstitialDoneSignal.RemoveListener(AdClosedOrFailed);
				interstitialDoneSignal.AddListener(AdClosedOrFailed);
			}
			else
			{
				UnlockNextItem();
			}
		}

		private void AdClosedOrFailed(LocationResult result)
		{
			// Removing the listener here keeps one ad close from starting more than one unlock.
			interstitialDoneSignal.RemoveListener(AdClosedOrFailed);
			UnlockNextItem();
		}



		/// <summary>
		/// Shows at most one unlock per call, in this order: newest pending upgrade, then a
		/// character whose restrictions pass, then a normal box, then a premium box. With none left
		/// it dispatches NoUnlocksOrFinishedAllUnlocks.
		/// </summary>
		private void UnlockNextItem()
		{
			if (unlockedPowerups.Count > 0)
			{
				// Takes from the end of the list, so with [A, B] pending, B is shown first.
				UnlockUpgrade(unlockedPowerups[unlockedPowerups.Count-1]);
				unlockedPowerups.Remove (unlockedPowerups[unlockedPowerups.Count-1]);
				return;
			}
			if (unlockedItems.Count > 0)
			{
				//iterate backwards over the unlocked items
				for(int i = unlockedItems.Count-1; i >= 0; i--)
				{
					//check character restrictions
					if (restrictionVerifier.VerifyRestrictions(unlockedItems[i].restrictions))
					{
						//unlock the next character
						inventoryStateModel.IncreaseQuantity(unlockedItems[i].id, 1);
						UnlockScreen.Create().UnlockCharacter(unlockedItems[i].id);
						//remove the unlocked item
						unlockedItems.Remove(unlockedItems[i]);
						return;
					}
				}
			}

			ItemData itemData = inventoryStateModel.GetItem("NormalMysteryBox");
			if (itemData != null && itemData.quantity > 0)
			{
				mysteryBoxId = "NormalMysteryBox";
				UnlockScreen.Create().UnlockMysteryBox(CollectMysteryBoxStuff);
			}
			else
			{
				itemData = inventoryStateModel.GetItem("PremiumMysteryBox");
				if (itemData != null && itemData.quantity > 0)
				{
					mysteryBoxId = "PremiumMysteryBox";
					UnlockScreen.Create().UnlockRareMysteryBox(CollectMysteryBoxStuff);
				}
				else
				{
					noUnlocksOrFinishedAllUnlocks.Dispatch();
				}
			}

		}

		/// <summary>
		/// res is only filled if MysteryBoxOpenedSignal fires during the Dispatch call; otherwise
		/// null is returned. Only the first reward is handed back.
		/// </summary>
		public GameElementData CollectMysteryBoxStuff()
		{
			GameElementData res = null;
			mysteryBoxOpenedSignal.AddOnce ((mbData) => { res = mbData.rewards[0]; });
			openMysteryBoxSignal.Dispatch(itemConfigModel.GetConfig(mysteryBoxId));
			return res;
		}


		/// <summary>
		/// Saves the upgrade under "UPGRADE", the category InitPendingUnlockedPowerups reads back,
		/// and queues it for the unlock screen.
		/// </summary>
		public void AddUpgrade(ItemGroupConfigData itemGroupConfigData)
		{
			playerStateModel.AddItemToUnlockedList ( itemGroupConfigData.id, "UPGRADE");
			unlockedPowerups.Add (itemGroupConfigData);
		}

		/// <summary>
		/// Saves the item under "ITEM" and queues it for the unlock screen.
		/// </summary>
		public void AddItem(ItemConfigData itemConfigData)
		{
			playerStateModel.AddItemToUnlockedList ( itemConfigData.id, "ITEM");
			unlockedItems.Add (itemConfigData);
		}

		/// <summary>
		/// The gift is picked by GetRandomGift when the screen calls it, not here.
		/// </summary>
		public void UnlockGift()
		{
			//show the unlock screen
			UnlockScreen.Create().UnlockGift(giftService.GetRandomGift);
		}




		/// <summary>
		/// Rebuilds both pending lists from saved state, clearing each one first so repeated calls
		/// add no duplicates. The saved upgrade list is walked backwards: [X, Y, Z] becomes [Z, Y,
		/// X], so UnlockNextItem shows X first.
		/// </summary>
		public void InitPendingUnlockedPowerups()
		{
			unlockedPowerups.Clear ();

			//get unlocked powerups
			List<ItemData> unlockedPowerupsList = playerStateModel.GetUnlockedItemsList ();
			//iterate over the unlocked powerups
			for (int i = unlockedPowerupsList.Count - 1; i >= 0; i--)
			{
				//get the itemGroupData from the powerup
				ItemGroupConfigData itemGroupConfigData = itemGroupConfigModel.GetConfig (unlockedPowerupsList [i].itemConfigId);
				//check if upgrade and not in inventory
				if (unlockedPowerupsList[i].category == "UPGRADE" && !checkIfPowerupInInventory (itemGroupConfigData))
				{
					//add it to the pendingUnlock list
					unlockedPowerups.Add (itemGroupConfigData);
				}
			}

			//go over all upgrade groups
			List<ItemGroupConfigData> upgradeConfigs = itemGroupConfigModel.GetAllGroups ();
			int upgradeCount = upgradeConfigs.Count;
			for (int i = 0; i < upgradeCount; i++)
			{
				ItemGroupConfigData upgradeConfig = upgradeConfigs [i];
				//skip upgrades that are already pending and fame groups
				if (unlockedPowerups.FirstOrDefault (x => x.id == upgradeConfig.id) != null || upgradeConfig.category == "fame")
				{
					continue;
				}

				GenericPropertyData requirement = upgradeConfig.properties.FirstOrDefault (x => x.id == "requirement");
				bool hasRequirement = requirement != null;
				bool requirementMet = false;
				if (hasRequirement)
				{
					requirementMet = CheckLevelRequirement (requirement);
				}
				bool inInventory = checkIfPowerupInInventory (upgradeConfig);

				// Upgrades with no requirement are granted and equipped without an unlock screen.
				if (!hasRequirement && !inInventory)
				{
					//upgrades without a requirement are given right away
					inventoryStateModel.IncreaseQuantity (upgradeConfig.items [0], 1);
					inventoryStateModel.SetItemInUse (upgradeConfig.items [0]);
				}
				else if (requirementMet && !inInventory)
				{
					// A met requirement queues the upgrade for the screen. An unmet one is left
					// for a later call.
					AddUpgrade (upgradeConfig);
				}
			}

			//reset unlocked itemData
			unlockedItems.Clear ();

			//collect restricted characters that are not in the inventory yet
			List<ItemConfigData> allItems = itemConfigModel.GetAllItems ();
			int itemCount = allItems.Count;
			for (int i = 0; i < itemCount; i++)
			{
				// Only restricted characters that were never added to the inventory are queued.
				// Their restrictions are checked later, at unlock time.
				if (allItems [i].category == "char" && allItems [i].restrictions.Count > 0)
				{
					ItemData itemData = inventoryStateModel.GetItem (allItems [i].id);
					if (itemData == null)
					{
						unlockedItems.Add (allItems [i]);
					}
				}
			}
		}



		/// <summary>
		/// Shows the screen, then grants and equips the group's first item.
		/// </summary>
		public void UnlockUpgrade(ItemGroupConfigData itemGroupConfigData)
		{
			//unlocks the first powerup by default
			UnlockScreen.Create ().UnlockPowerup(itemGroupConfigData.id);
			//give powerup to the player
			inventoryStateModel.IncreaseQuantity(itemGroupConfigData.items[0], 1);
			//set it to be used
			inventoryStateModel.SetItemInUse (itemGroupConfigData.items[0]);
		}

		/// <summary>
		/// Only the group's first item is checked. A group with no items counts as not owned.
		/// </summary>
		private bool checkIfPowerupInInventory(ItemGroupConfigData itemGroupConfigData)
		{
			//if the powerup has no items it is not in the inventory
			if (itemGroupConfigData.items == null || itemGroupConfigData.items.Count == 0)
			{
				return false;
			}
			//get the item that is mapped to the current powerup
			ItemData itemData = inventoryStateModel.GetItem (itemGroupConfigData.items [0]);
			//if itemData is found the powerup is in the inventory
			if (itemData != null)
			{
				return true;
			}
			//the item is valid but not in the inventory
			return false;
		}

		/// <summary>
		/// Checks the itemGroup level requirement.
		/// </summary>
		/// <returns><c>true</c>, if level requirement has passed, <c>false</c> if they haven't.</returns>
		/// <param name="requirementProperty">Requirement property.</param>
		public bool CheckLevelRequirement(GenericPropertyData requirementProperty)
		{
			// The value is a level number: "3" is looked up through GetLevelName(3). A non-numeric
			// value, a level with no state, or zero stars all fail.
			int requierment = -1;
			if (!int.TryParse (requirementProperty.value, out requierment)) {
				return false;
			}
			LevelStateData level = levelStateModel.GetLevel (mapConfigModel.GetLevelName(requierment));
			if (level == null) {
				return false;
			}

			int stars = levelStateModel.GetLevelProgress (level.id, Objective.ProgressType.OBJECTIVE_STARS).value;

			// One star is enough to meet the requirement.
			if (stars > 0) {
				return true;
			}
			return false;
		}
	}
}
