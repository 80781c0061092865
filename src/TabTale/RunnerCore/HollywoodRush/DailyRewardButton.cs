/*
 * Backs the daily-reward panel's two buttons. One collects today's reward directly; the other
 * requests a rewarded ad and collects when the ad result arrives. Start picks today's reward from
 * the config list by the count of claimed days, then enables the double button only when an ad is
 * ready and the reward is virtual currency. Both clicks mark the grid ticket collected, play a
 * press sound and close the panel. The double path keeps a listener on the ad-result signal until
 * a result comes in.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using strange.extensions.command.impl;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush

{
    public class DailyRewardButton : GameView
    {

        /// <summary>
        /// Ticket grid that the clicks mark as collected.
        /// </summary>
        public DailyRewardUITicket gridReward;

        GameObject bigCoinsIcone;
        GameObject bigOskarIcone;
        GameObject bigCostimIcone;
        Text priceText;
        GameElementData presentReward;

        public Button dubleBtn;



        string dailyRewardConfigID = "dailyReward";

        private List < int > pastDays;
        /// <summary>
        /// Number of claimed days, which is also the index of today's ticket.
        /// </summary>
        int presentday;


        [Inject]
        public RewardService rewardService { get; set; }

        [Inject]
        public TabTale.Publishing.IRewardedAds rewardedAds { get; set; }

        [Inject]
        public DeltaDNAManagerEvents eventReward { get; set; }

        [Inject]
        public RequestRewardedAdsSignal requestRewardedAdsSignal { get; set; }

        [Inject]
        public RewardedAdResultSignal rewardedAdResultSignal { get; set; }

        [Inject]
        public CollectGameElementsSignal collectGameElementsSignal { get; set; }


        protected override void Start()
        {
            base.Start();
            SetBigButtonState();
            SetDoubleButtonState();
        }

        /// <summary>
        /// Relies on SetBigButtonState having set presentReward first, as Start orders the calls.
        /// </summary>
        private void SetDoubleButtonState()
        {
            if (rewardedAds.IsAdReady() && presentReward.type == GameElementType.Virtual){
                dubleBtn.interactable = true;
            }
            else{
                dubleBtn.interactable = false;
            }
        }

        private void SetBigButtonState()
        {
            pastDays = rewardService.rewardStateModel.GetRewardIndexHistory(dailyRewardConfigID);
            presentday = pastDays.Count;

            List<RewardItemConfigData> localConfigList = rewardService.RewardsList(dailyRewardConfigID);

                    // Claims beyond 9 reuse entry 9; for example, 4 claims picks entry 4 and 11
                    // claims picks entry 9.
                    if (presentday >= 9){
                      presentReward =  localConfigList[9].rewards[0];
                    }
                    else {
                        presentReward = localConfigList[presentday].rewards[0];
                    }

            // The branches by key and type are empty, so no big icon is switched here.
            if (presentReward.type == GameElementType.Virtual)
            {
                if (presentReward.key == "SOFT")
                {
                }

                if (presentReward.key == "HARD")
                {
                }
            }
            if (presentReward.type == GameElementType.Item)
            {
            }
        }

        void ShowCoinIcon()
        {
            bigCoinsIcone.SetActive(true);
            bigOskarIcone.SetActive(false);
            bigCostimIcone.SetActive(false);
        }
        void ShowOscarIcon()
        {
            bigCoinsIcone.SetActive(false);
            bigOskarIcone.SetActive(true);
            bigCostimIcone.SetActive(false);
        }

        void ShowCostimIcon()
        {
            bigCoinsIcone.SetActive(false);
            bigOskarIcone.SetActive(false);
            bigCostimIcone.SetActive(true);
        }

        public void OnGetButtonClick()
        {



            // A claim count of 9 marks ticket 9; with 10 or more claims no ticket is marked here.
            if (presentday <= 9)
            {
                gridReward.rewardGrid[presentday].TicketCollected();
            }

            // Analytics record using the reward's value as the amount; HARD rewards are reported
            // under one currency name and every other key under the other.
            VirtualCurrencyData currencyData = new VirtualCurrencyData(presentReward.value, presentReward.key == "HARD" ? "EDGAR" : "COIN", "GRIND");

            // The last flag is false here and true in the double path.
            eventReward.RewardCollectedEvent("Daily Reward", null, new VirtualCurrencyData[] { currencyData }, false);


            // The service records the claim for this config before the panel closes.
            rewardService.CollectReward(dailyRewardConfigID);
            MasterAudio.PlaySound("menu_press");
            DailyRewardPanel.CloseDailyRewardPanel();
        }



        public void OnDoubleButtonClick()
        {
            if (presentday <= 9)
            {
                gridReward.rewardGrid[presentday].TicketCollected();
            }
            // The listener is attached before the request is dispatched, so it is in place for
            // whatever result the request produces.
            rewardedAdResultSignal.AddListener(CollectDoubleReward);
            requestRewardedAdsSignal.Dispatch(presentReward);
            MasterAudio.PlaySound("menu_press");
            DailyRewardPanel.CloseDailyRewardPanel();
        }
        void CollectDoubleReward(bool watch, GameElementData reward)
        {
            if (watch)
            {
                // Only a fully watched ad grants the reward, twice: the day's collect and its double.
                // A skipped ad grants nothing.
                rewardService.CollectReward(dailyRewardConfigID);
                collectGameElementsSignal.Dispatch(new List<GameElementData> { presentReward });

                eventReward.RVWatchedEvent("Daily_Reward_Double_Reward");

                VirtualCurrencyData currencyData = new VirtualCurrencyData(presentReward.value, presentReward.key == "HARD" ? "EDGAR" : "COIN", "GRIND");

                eventReward.RewardCollectedEvent("Daily Reward", null, new VirtualCurrencyData[] { currencyData }, true);

            }
            // Runs for both outcomes, so the panel is closed and the listener removed whether or
            // not the ad was watched; removal means one request is handled once.
            DailyRewardPanel.CloseDailyRewardPanel();
            rewardedAdResultSignal.RemoveListener(CollectDoubleReward);
        }

    }
}
