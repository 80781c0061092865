/*
 * Shows a free-gift button driven by the reward timer in TickerService, the same way GiftButton
 * does but without the wobble animation. Start hides the object when there is no internet
 * connection; otherwise Init picks the locked or ready look from the timer state. It starts a new
 * timer when the timer is neither running nor expired. Update shows the countdown each frame, the
 * timer-loop signal for the reward timer unlocks the button, and GiveGift opens an unlock screen
 * that is handed DisableGiftButton.
 */
using UnityEngine;  
using UnityEngine.UI;
using DarkTonic.MasterAudio;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class GiftButtonView : GameView
	{
		#region STATE
		[Header("Gift Button")]
		public Button gift; 
		public Text freeText;
		public Image shine;
		public Text giftCounter;
		public Image iconActive;
		public Image iconInActive;

		public Text freeLabel;
		#endregion
		
		#region Inject
		[Inject]
		public CurrencyStateModel currencyStateModel {	get; set; }

		[Inject]
		public GiftService giftService { get; set; }

		[Inject]
		public RewardService rewardService { get; set; }

		[Inject]
		public NetworkCheck networkCheck { get; set; }

		[Inject]
		public TickerService tickerService { get; set; }
		
		[Inject]
		public TimerLoopCompleteSignal timerLoopCompleteSignal { get; set; }
	
		[Inject]
		public RewardConfigModel rewardConfigModel { get; set; }
		#endregion

		#region Unity methods
		// Use this for initialization
		void Start ()
		{
			base.Start ();
			if (!networkCheck.HasInternetConnection())
			{
				gameObject.SetActive(false);
			}
			else
			{
				Init ();
			}
		}
		
		void Init (){

			// A running timer only sets the locked look, so its countdown carries on untouched.
			if (tickerService.IsTimerRunning(tickerService.RewardTimerID))
			{
				DisableGiftButtonUI();
			}
			else if(tickerService.RewardTimerExpired())
			{
				EnableGiftButtonUI();
			}
			else
			{
				// Neither running nor expired: locking the button also starts a new reward timer.
				DisableGiftButton();
			}

		}

		protected override void AddListeners(){
			timerLoopCompleteSignal.AddListener(OnTimerLoopEnded);
		}
		
		protected override void RemoveListeners(){
			timerLoopCompleteSignal.RemoveListener(OnTimerLoopEnded);
		}
		
		private void OnTimerLoopEnded(string id) {
			// Ids of other timers are ignored.
			if(id == tickerService.RewardTimerID)
			{
				EnableGiftButton();
			}
		}

		void Update () {
			giftCounter.text = tickerService.TimerCounter(tickerService.RewardTimerID);
		}
		
		#endregion

		#region Public methods
		public void EnableGiftButton(){
			// A running reward timer is stopped before the button is made claimable.
			if (tickerService.IsTimerRunning(tickerService.RewardTimerID))
			{
				tickerService.StopTimer(tickerService.RewardTimerID);	
			}
			gift.interactable = true;
			iconActive.gameObject.SetActive(true);
			iconInActive.gameObject.SetActive(false);
			shine.gameObject.SetActive(true);
			freeText.enabled = false;
			freeLabel.enabled = true;
		}
		
		public void DisableGiftButton(){
			if (tickerService.IsTimerRunning(tickerService.RewardTimerID))
			{
				tickerService.StopTimer(tickerService.RewardTimerID);
			}
			gift.interactable = false;
			iconActive.gameObject.SetActive(false);
			iconInActive.gameObject.SetActive(true);
			shine.gameObject.SetActive(false);
			freeText.enabled = true;
			freeLabel.enabled = false;
			// Started after any running timer was stopped above, giving one fresh countdown per
			// lock.
			tickerService.StartRewardTimer();
		}

		/// <summary>
		/// Locked look only; the reward timer is not touched.
		/// </summary>
		public void DisableGiftButtonUI(){
			gift.interactable = false;
			iconActive.gameObject.SetActive(false);
			iconInActive.gameObject.SetActive(true);
			shine.gameObject.SetActive(false);
			freeText.enabled = true;
			freeLabel.enabled = false;
		}

		public void EnableGiftButtonUI(){
			gift.interactable = true;
			iconActive.gameObject.SetActive(true);
			iconInActive.gameObject.SetActive(false);
			shine.gameObject.SetActive(true);
			freeText.enabled = false;
			freeLabel.enabled = true;
		}
		
		public void GiveGift() {
			// Presses do nothing unless GiftService reports the gift available.
			if (giftService.GiftAvailable())
			{
                MasterAudio.PlaySound("menu_press");

                UnlockScreen.Create().UnlockGift(giftService.GetRandomGift, DisableGiftButton);
			}
		}

		#endregion

	}
}
