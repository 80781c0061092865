/*
 * Reads the reward config named "gifts" through RewardService. It answers whether the gift can be
 * claimed, collects a random gift, and computes the time until the next one. Each method reloads
 * the config into a shared field before use. The two collect methods differ only in which
 * RewardService collect call they make; both report the first reward to DeltaDNAManagerEvents as a
 * "Free Gift" and return it.
 */
using UnityEngine;  
using System.Collections.Generic;
using System;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class GiftService
	{
		/// <summary>
		/// Overwritten by every public method, so it holds the config from the latest call.
		/// </summary>
		private RewardConfigData rewardConfigData;

		#region Inject
		[Inject]
		public RewardConfigModel rewardConfigModel { get; set; }
	
		[Inject]
		public ServerTime serverTime { get; set; }

        [Inject]
        public DeltaDNAManagerEvents deltaDNAManagerEvents { get; set; }

        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

		[Inject]
		public RewardService rewardService { get; set; }
        #endregion

        #region PubLic methods
        public bool GiftAvailable() {

			rewardConfigData = rewardService.rewardConfigModel.GetConfig("gifts");

			return rewardService.EligbleForReward(rewardConfigData.id);
		}

		public GameElementData GetRandomGift() {

			rewardConfigData = rewardService.rewardConfigModel.GetConfig("gifts");

			List<GameElementData> gameElementDataList = rewardService.CollectRandomReward(rewardConfigData.id);

			// The first reward's key must name a Currency.Type member, or Enum.Parse throws; an
			// empty list throws at index 0.
			Currency.Type gameElementCurrency = (Currency.Type)Enum.Parse(typeof(Currency.Type), gameElementDataList[0].key);

			// Only the first reward is reported: SOFT is sent as "COIN" and any other currency as
			// "EDGAR".
			deltaDNAManagerEvents.RewardCollectedEvent("Free Gift", null, new VirtualCurrencyData[] { new VirtualCurrencyData(gameElementDataList[0].value, (gameElementCurrency == Currency.Type.SOFT) ? "COIN" : "EDGAR", "GRIND")}, false);

			return gameElementDataList[0];
		}

        public GameElementData GetImmediateRandomGift()
        {

            rewardConfigData = rewardService.rewardConfigModel.GetConfig("gifts");

            // The only difference from GetRandomGift is this call, CollectImmediateRandomReward.
            List<GameElementData> gameElementDataList = rewardService.CollectImmediateRandomReward(rewardConfigData.id);

            Currency.Type gameElementCurrency = (Currency.Type)Enum.Parse(typeof(Currency.Type), gameElementDataList[0].key);

            deltaDNAManagerEvents.RewardCollectedEvent("Free Gift", null, new VirtualCurrencyData[] { new VirtualCurrencyData(gameElementDataList[0].value, (gameElementCurrency == Currency.Type.SOFT) ? "COIN" : "EDGAR", "GRIND") }, false);

            return gameElementDataList[0];
        }


		/// <summary>
		/// Both times are converted to local time before subtracting. Worked example: a last gift
		/// at 10:00 with DelayType.Hours and delays[0] = 4 gives 14:00; at 12:30 the result is
		/// 1:30:00, and it turns negative once 14:00 passes. With no delays, or a delay type not
		/// listed, the last gift time itself is used.
		/// </summary>
		public TimeSpan GetSecondsToNextGift() {
			rewardConfigData = rewardService.rewardConfigModel.GetConfig("gifts");
			DateTime now = serverTime.GetLocalTime();
			DateTime lastDailyGiftDate = serverTime.ToLocal(rewardService.rewardStateModel.GetLastRewardedDate(rewardConfigData.id));
			DateTime nextGiftDate = lastDailyGiftDate;
			if (rewardConfigData.delays.Count > 0)
			{
				switch (rewardConfigData.delayType)
				{
				case DelayType.Days:{
						nextGiftDate = nextGiftDate.AddDays(rewardConfigData.delays[0]);
					}
					break;
				case DelayType.Hours:{
						nextGiftDate = nextGiftDate.AddHours(rewardConfigData.delays[0]);
					}
					break;
				case DelayType.Minutes:{
						nextGiftDate = nextGiftDate.AddMinutes(rewardConfigData.delays[0]);	
					}
					break;
				}
			}
			
			return nextGiftDate - now;
		}
		#endregion
	}

}
