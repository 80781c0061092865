/*
 * Runs the revive countdown after the player dies. OnEnable resets the timer through Initialize,
 * fills in the prices and banner, offers the rewarded-video option when an ad is ready and no
 * revive has been used, lowers the music, and installs ReviveUpdate as the updater. ReviveUpdate
 * counts down, updates the counter and progress bar, and ends the run once the time is used up.
 * OnDisable swaps in the idle updater and restores the volume.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class ReviveScreen : MonoBehaviour
    {
        public Text revivePrice;
        public Text bannerMessage;
        public RectTransform shine;
        /// <summary>
        /// ReviveUpdate while the screen is enabled, and the idle delegate otherwise. This class
        /// never calls it.
        /// </summary>
        public VoidDelegate updater;
        public bool videoReady;
        public Text counter;

        public RectTransform bar;
        public Image progress;
        public RectTransform videoReward;
        public Button reviveButton;
        public AnimationCurve pulseCurve;

        public Text hardCurrencyCountText;

        private float _timer;

        void OnDisable()
        {
            updater = CoreEventManager.IdleVoid;

            DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume = 1f;
        }

        void OnEnable()
        {
            Initialize();

            hardCurrencyCountText.text = LevelUI.instance.currencyState.GetCurrencyAmount(Currency.Type.HARD).ToString();
            bannerMessage.text = string.Format("Only <color=#FFB400FF>{0}</color> left to get to next star", GameRuntime.Runtime.currentObjective.GetSegmentLeftMessage());
            videoReward.gameObject.SetActive(false);
            videoReady = false;
            // The revive button is centred by default. When the video option is offered, it moves
            // 186 units left to make room.
            reviveButton.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -286);
            
            if (LevelUI.instance.rewardedAds.IsAdReady() && GameRuntime.Runtime.reviveCount == 0)
            {
                videoReward.gameObject.SetActive(true);
                videoReady = true;
                reviveButton.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-186, -286);
            }

            updater = ReviveUpdate;

            DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume = 0.5f;
        }

        private void ReviveUpdate()
        {
            shine.Rotate(LevelUI.instance.uiShineRotationSpeed * Time.unscaledDeltaTime * Vector3.forward);
            // The countdown uses scaled time, while the shine above uses unscaled time.
            _timer -= Time.deltaTime;
            if (_timer <= 0f)
                _timer = 0f;

            // The "#" format rounds to a whole number and gives an empty string for zero. For
            // example, 2.6 shows as "3".
            counter.text = _timer.ToString("#");
            // For example, a duration of 5 with 2.5 seconds left fills the bar halfway.
            var timeLeftNormalized = _timer / LevelUI.instance.reviveDuration;
            progress.fillAmount = timeLeftNormalized;
            
            if(timeLeftNormalized == 0f)
            {
                GameRuntime.Runtime.ReviveReport(false);
                // Reports that the revive was declined, then ends the run as a win if at least one
                // star was earned and as a loss otherwise.
                if (GameRuntime.Runtime.currentObjective.stars > 0)
                    GameEventManager.Events.runEnd(RunEndScreen.State.WIN);
                else GameEventManager.Events.runEnd(RunEndScreen.State.LOSE);
                return;
            }
        }

        /// <summary>
        /// Sets the timer to zero, so the next update ends the run.
        /// </summary>
        public void SkipRevive()
        {
            _timer = 0;
        }

        public void SpeedupRevive()
        {
            // Takes one second off the timer. If it goes negative, the next update clamps it to
            // zero.
            _timer--;
        }

        public void Initialize()
        {
            // A duration of zero is raised to 1, so the division in ReviveUpdate never divides by
            // zero.
            if (LevelUI.instance.reviveDuration == 0)
                LevelUI.instance.reviveDuration = 1;
            
            revivePrice.text = GameRuntime.Runtime.reviveCost.ToString();
            _timer = LevelUI.instance.reviveDuration;
            videoReward.localScale = Vector3.one;
            updater = CoreEventManager.IdleVoid;
        }
    }
}
