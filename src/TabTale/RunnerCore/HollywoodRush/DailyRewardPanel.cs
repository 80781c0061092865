/*
 * Decides on each start whether to offer the daily-reward popup, and when shown, loads and
 * instantiates the panel prefab. On first run a start day is stored in PlayerPrefs; once the
 * current day of the month differs from it, a persisted flag is set to true and stays true. The
 * popup is requested only when that flag is set and the reward service reports eligibility. The
 * static close method destroys the panel object and, if an instance opened it, unregisters that
 * instance's back handler and hides it in the popup manager.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush

{
    public class DailyRewardPanel : GameView , IPopupable
    {

        /// <summary>
        ///  pannel
        /// </summary>
        private GameObject prefabOfDR = null;
        private static GameObject DailyRewardScreenObj = null;
        //instance
        public static DailyRewardPanel instance = null;

        int startDay;
        bool oneDayPassFromStart;

        string dailyRewardConfigID = "dailyReward";


        [Inject]
        public PopUpManager popUpManager { get; set; }

        [Inject]
        public BackButtonManager backButtonManager { get; set; }

        [Inject]
        public RewardService rewardService { get; set; }



        protected override void Start()
        {
            base.Start();

            startDay = PlayerPrefs.GetInt("presentDay", 0);
            // Zero is the default for a missing key, so this branch runs on the first start; the
            // stored day of the month is 1 to 31, never 0.
            if (startDay == 0)
            {
                PlayerPrefs.SetInt("presentDay", DateTime.Now.Day);
                PlayerPrefs.SetString("oneDayPass", "false");
            }

            startDay = PlayerPrefs.GetInt("presentDay", 0);
            oneDayPassFromStart =  bool.Parse(PlayerPrefs.GetString("oneDayPass"));


            if (!oneDayPassFromStart) {
                // Only the day of the month is compared: a stored 5 and today's 6 set the flag,
                // while the 5th of a later month does not.
                if (DateTime.Now.Day != startDay)
                {
                    PlayerPrefs.SetString("oneDayPass", "true");
                }
            }
            
            oneDayPassFromStart = bool.Parse(PlayerPrefs.GetString("oneDayPass"));

            PlayerPrefs.Save();

            if (oneDayPassFromStart && rewardService.EligbleForReward(dailyRewardConfigID))
            {
                popUpManager.RequestToShow(this);
            }
        }

        void OpenDRPanel()
        {
            instance = this;

            prefabOfDR = Resources.Load("DailyReward/DailyRewardPanel") as GameObject;
            DailyRewardScreenObj = Instantiate(prefabOfDR);
            DailyRewardScreenObj.name = "DailyRewardPanel";

            backButtonManager.AddBackButtonHandler(HandleBackButton);
        }

        public static void CloseDailyRewardPanel()
        {
            Destroy( DailyRewardScreenObj, 0.2f);
            if(instance != null) {
                instance.backButtonManager.RemoveBackButtonHandler(instance.HandleBackButton);
                instance.popUpManager.Hide(instance);
            }
            instance = null;
        }

        protected void OnDestroy()
        {
            popUpManager.Remove(this);
            backButtonManager.RemoveBackButtonHandler(HandleBackButton);
        }
        /// <summary>
        /// Registered while the panel is open; it takes no action and returns false.
        /// </summary>
        public bool HandleBackButton()
        {
            return false;
        }

        /// <summary>
        /// Popup entry point; opening also records this component as the static instance that
        /// CloseDailyRewardPanel uses.
        /// </summary>
        public void Show()
        {
            OpenDRPanel();
        }
    }
}
