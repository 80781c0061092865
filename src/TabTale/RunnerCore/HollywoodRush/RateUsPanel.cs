/*
 * Handles the buttons of the rate-us dialog. Each of the three buttons logs an analytics event,
 * reports the result and the never-show toggle to the rate-us service, persists the toggle through
 * LevelLoader as 1 or 0, and plays a sound. The Android back button closes the dialog through
 * RateUsClose. It logs a cancel event but does not report a result.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class RateUsPanel : GameView
    {

        [Inject]
        public IRateUsService rateUsService { get; set; }
        [Inject]
        public RateUsStateModel rateUsModel { get; set; }
        [Inject]
        public BackButtonManager backClick { get; set; }

        [Inject]
        public DeltaDNAManagerEvents eventLog { get; set; }

        public Toggle NeverShowToggle;

        protected override void Start()
        {
             
            base.Start();
            backClick.AddBackButtonHandler(HideAndRemoveRateUs);
            // Stores the local time at which the dialog appeared in the rate-us model.
            rateUsModel.LastDisplayed = DateTime.Now;
        }

        public void OnClose()
        {
            // Logs CANCEL, or CANCELDONTASK when the toggle is on.
            eventLog.RateGameEvent("CANCEL" + (NeverShowToggle.isOn ? "DONTASK" : string.Empty));
            rateUsService.DialogResultEvent(Services.RateUs.RateUsDialogResult.Close, NeverShowToggle.isOn);
            // The stored value is 1 when the player asked never to be shown the dialog again and 0
            // otherwise. OnLaterClicked and OnRateUsClicked store it the same way.
            if (NeverShowToggle.isOn)
            {
                LevelLoader.Loader.SetRateUsInt(1);
            }
            else
            {
                LevelLoader.Loader.SetRateUsInt(0);
            }
            MasterAudio.PlaySound("menu_back");
        }

        /// <summary>
        /// Same as OnClose, except that it reports the Later result.
        /// </summary>
        public void OnLaterClicked()
        {
            eventLog.RateGameEvent("CANCEL" + (NeverShowToggle.isOn ? "DONTASK" : string.Empty));
            rateUsService.DialogResultEvent(Services.RateUs.RateUsDialogResult.Later, NeverShowToggle.isOn);
            if (NeverShowToggle.isOn)
            {
                LevelLoader.Loader.SetRateUsInt(1);
            }
            else
            {
                LevelLoader.Loader.SetRateUsInt(0);
            }
            MasterAudio.PlaySound("menu_back");
        }

        /// <summary>
        /// Logs RATE whatever the toggle state, and plays the press sound instead of the back
        /// sound.
        /// </summary>
        public void OnRateUsClicked()
        {
            eventLog.RateGameEvent("RATE");
            rateUsService.DialogResultEvent(Services.RateUs.RateUsDialogResult.Rate, NeverShowToggle.isOn);
            if (NeverShowToggle.isOn)
            {
                LevelLoader.Loader.SetRateUsInt(1);
            }
            else
            {
                LevelLoader.Loader.SetRateUsInt(0);
            }
            MasterAudio.PlaySound("menu_press");
        }

        protected override void OnDestroy()
        {
             
            base.OnDestroy();
            backClick.RemoveBackButtonHandler(HideAndRemoveRateUs);
        }

        /// <summary>
        /// Needs a RateUsClose component on the same object, which removes the dialog 0.3 seconds
        /// later. The toggle is logged here but not saved.
        /// </summary>
        public bool HideAndRemoveRateUs()
        {
            base.GetComponent<RateUsClose>().Kill();
            eventLog.RateGameEvent("CANCEL" + (NeverShowToggle.isOn ? "DONTASK" : string.Empty));
            MasterAudio.PlaySound("menu_back");
            return true;
        }
    }
}
