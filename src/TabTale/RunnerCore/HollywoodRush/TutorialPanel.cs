/*
 * Drives the in-run tutorial overlay. For each prompted player command it lights one direction
 * arrow, posts a formatted tip, shows the banner and slides a hand sprite toward the matching
 * target point. Per-frame work runs through the public updater delegate, which an owner must
 * invoke every frame. MoveHand, WaitForBanner and HoldBanner add and remove themselves on that
 * delegate. ShowTip and HideOnDone share the stored command, so a tip closes only when that same
 * command is issued, and one banner timer serves both the delayed-banner and hold-banner steps.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
    [System.Serializable]
    public class TutorialPanel : Panel
    {
        /// <summary>
        /// Methods here only add or remove handlers on this delegate, so the caller must give it a
        /// starting value before invoking it, since invoking a null delegate throws.
        /// </summary>
        public VoidDelegate updater;
        public Image left;
        public Image right;
        public Image up;
        public Image down;
        public Image hand;
        public RectTransform leftPos;
        public RectTransform rightPos;
        public RectTransform upPos;
        public RectTransform downPos;
        /// <summary>
        /// Point the hand moves toward in MoveHand; ShowTip sets it to the point opposite the
        /// hand's start.
        /// </summary>
        RectTransform _end;
        public string introText;
        public string leftText;
        public string rightText;
        public string jumpText;
        public string jumpAgainText;
        public string rollText;
        public string rollAgainText;
        public string fanText;
        /// <summary>
        /// Counts how often each tip has been shown since Initialize; each count picks between
        /// first-time and repeat wording.
        /// </summary>
        int rightCount;
        int jumpCount;
        int rollCount;
        public RectTransform banner;
        public Text message;
        /// <summary>
        /// Command of the tip currently shown, compared in HideOnDone.
        /// </summary>
        PlayerCommands _command;
        /// <summary>
        /// Seconds left in the current banner wait or hold, counted down in unscaled time.
        /// </summary>
        float _bannerTimer;
        public float bannerDuration = 3f;

        /// <summary>
        /// Resets the counters so the next tutorial run shows first-time wording again.
        /// </summary>
        public void Initialize()
        {
            rightCount = 0;
            jumpCount = 0;
            rollCount = 0;
        }

        public override void Show ()
        {
            base.Show ();
            // The panel opens with every arrow, the hand and the banner hidden; content appears
            // only through ShowTip or ShowBanner.
            HideAll();
        }

        public void ShowTip(PlayerCommands command)
        {
            // Clears the previous tip first, so only one arrow is lit at a time.
            HideAll();
            switch(command)
            {
                case PlayerCommands.TURN_RIGHT:
                    right.gameObject.SetActive(true);
                    // The first right turn uses rightText and every later one uses fanText, so a
                    // second right-turn prompt carries the fans message instead.
                    if (rightCount < 1)
                    {
                        GameEventManager.Events.showTip(string.Format(rightText, "<color=#ed008cff>RIGHT</color>"));
                    }
                    else
                    { 
                        GameEventManager.Events.showTip(string.Format(fanText, "<color=#ed008cff>FANS</color>"));
                    }
                    rightCount ++;
                    // The hand starts on the opposite side and travels to the target, for example
                    // from leftPos to rightPos for a right turn.
                    hand.transform.position = leftPos.position;
                    _end = rightPos;
                    // Removing before adding keeps MoveHand on the delegate once, even when a new
                    // tip arrives while the hand is still moving.
                    updater -= MoveHand;
                    updater += MoveHand;
                    _command = command;
                    banner.gameObject.SetActive(true);
                    hand.gameObject.SetActive(true);
                    break;
                case PlayerCommands.TURN_LEFT:
                    left.gameObject.SetActive(true);
                    GameEventManager.Events.showTip(string.Format(leftText, "<color=#ed008cff>LEFT</color>"));
                    hand.transform.position = rightPos.position;
                    _end = leftPos;
                    updater -= MoveHand;
                    updater += MoveHand;
                    _command = command;
                    banner.gameObject.SetActive(true);
                    hand.gameObject.SetActive(true);
                    break;
                case PlayerCommands.JUMP:
                    up.gameObject.SetActive(true);
                    if (jumpCount == 0)
                    {
                        GameEventManager.Events.showTip(string.Format(jumpText, "<color=#ed008cff>JUMP</color>"));
                    }
                    else
                    { 
                        GameEventManager.Events.showTip(string.Format(jumpAgainText, "<color=#ed008cff>JUMP</color>"));
                    }
                    jumpCount ++;
                    hand.transform.position = downPos.position;
                    _end = upPos;
                    updater -= MoveHand;
                    updater += MoveHand;
                    _command = command;
                    banner.gameObject.SetActive(true);
                    hand.gameObject.SetActive(true);
                    break;
                case PlayerCommands.ROLL:
                    down.gameObject.SetActive(true);
                    if (rollCount == 0)
                    {
                        GameEventManager.Events.showTip(string.Format(rollText, "<color=#ed008cff>ROLL</color>"));
                    }
                    else
                    { 
                        GameEventManager.Events.showTip(string.Format(rollAgainText, "<color=#ed008cff>ROLL</color>"));
                    }
                    rollCount ++;
                    hand.transform.position = upPos.position;
                    _end = downPos;
                    updater -= MoveHand;
                    updater += MoveHand;
                    _command = command;
                    banner.gameObject.SetActive(true);
                    hand.gameObject.SetActive(true);
                    break;
                // Other commands show nothing, but HideAll has already cleared the previous tip.
                default:
                    break;
            }
        }

        /// <summary>
        /// Hides the tip only when the issued command is the one the tip asked for; any other
        /// command leaves it on screen.
        /// </summary>
        public void HideOnDone(PlayerCommands command)
        {
            if (_command == command)
            {
                HideAll();
            }
        }

        void HideAll()
        {
            left.gameObject.SetActive(false);
            right.gameObject.SetActive(false);
            up.gameObject.SetActive(false);
            down.gameObject.SetActive(false);
            hand.gameObject.SetActive(false);
            banner.gameObject.SetActive(false);
        }

        /// <summary>
        /// Arms a delayed banner: WaitForBanner counts down bannerDuration and then shows introText
        /// through ShowBanner.
        /// </summary>
        public void StartWaitBanner(string msg)
        {
            _bannerTimer = bannerDuration;
            updater -= WaitForBanner;
            updater += WaitForBanner;
        }

        /// <summary>
        /// Shows a text-only banner with all arrows and the hand hidden, and keeps it up for
        /// bannerDuration seconds through HoldBanner.
        /// </summary>
        public void ShowBanner(string msg)
        {
            HideAll();
            GameEventManager.Events.showTip(msg);
            banner.gameObject.SetActive(true);
            _bannerTimer = bannerDuration;
            updater -= HoldBanner;
            updater += HoldBanner;
        }

        public void WaitForBanner()
        {
            // Unscaled time keeps the countdown running even when Time.timeScale is zero.
            _bannerTimer -= Time.unscaledDeltaTime;
            if (_bannerTimer <= 0)
            {
                updater -= WaitForBanner;
                // ShowBanner resets the same timer, so with the default 3 seconds the banner
                // appears after 3 seconds and closes 3 seconds later.
                ShowBanner(introText);
            }
        }

        public void HoldBanner()
        {
            _bannerTimer -= Time.unscaledDeltaTime;
            if (_bannerTimer <= 0)
            {
                HideAll();
                updater -= HoldBanner;
            }
        }

        public void MoveHand()
        {
            // Moves at 2 units per unscaled second and never overshoots the target. At 60 fps each
            // step is about 0.033 units, so a 1-unit gap takes about 30 frames.
            hand.transform.position = Vector3.MoveTowards(hand.transform.position, _end.transform.position, 2f * Time.unscaledDeltaTime);
            // MoveTowards lands exactly on the target in the last step, so this comparison ends
            // the motion and removes MoveHand, leaving the hand at the target.
            if (hand.transform.position == _end.transform.position)
            {
                updater -= MoveHand;
            }
        }
    }
}
