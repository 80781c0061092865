/*
 * Shows a free-gift button whose state follows the reward timer kept by TickerService. Start hides
 * the object when there is no internet connection. Otherwise Init picks a look from the timer:
 * running gives the locked look, expired gives the ready look, and anything else locks the button
 * and starts a fresh reward timer. Update copies the timer's countdown text every frame, and the
 * timer-loop signal for the reward timer unlocks the button. A press opens an unlock screen with
 * GiftService.GetRandomGift and hands it DisableGiftButton, while the ready state runs a looping
 * wobble routine.
 */
using System.Collections;
using UnityEngine;  
using UnityEngine.UI;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
		

namespace TabTale.RunnerCore.HollywoodRush
{

	public class GiftButton : GameView
	{
		#region STATE
		[Header("Gift Button")]
		public Button gift; 
		public Text freeText;
		public Image shine;
		public Text giftCounter;
		public Image iconActive;
		public Image iconInActive;

		public Routine giftTickNode;	
		public Text freeLabel;

		/// <summary>
		/// Sampled at c / animDuration, which runs from 0 to 1; the sampled value times 15 gives
		/// the z angle in degrees.
		/// </summary>
		public AnimationCurve easeType;
		public float animDuration = 0.65f;
		/// <summary>
		/// Handle of the running wobble routine, or null when none runs; PlayGiftButtonAnimation
		/// sets it and StopGiftButtonAnimation clears it.
		/// </summary>
		public Routine animationNode;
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

			// A timer that is already running only gets the locked look, so it is neither stopped
			// nor restarted.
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
				// Neither running nor expired: DisableGiftButton also starts a new reward timer.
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
			// The signal is raised with a timer id, so only the reward timer's id unlocks the
			// button.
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
			// A still-running reward timer is stopped so it does not keep counting while the gift
			// is claimable.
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
			

			PlayGiftButtonAnimation();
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
			StopGiftButtonAnimation();
			freeText.enabled = true;
			freeLabel.enabled = false;
			// Started last, after any running timer was stopped above, so each lock begins one
			// fresh countdown.
			tickerService.StartRewardTimer();
		}

		/// <summary>
		/// Same locked look as DisableGiftButton, but the reward timer is left alone.
		/// </summary>
		public void DisableGiftButtonUI(){
			gift.interactable = false;
			iconActive.gameObject.SetActive(false);
			iconInActive.gameObject.SetActive(true);
			shine.gameObject.SetActive(false);
			StopGiftButtonAnimation();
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

			PlayGiftButtonAnimation();
		}
		
		public void GiveGift() {
			if (giftService.GiftAvailable())
			{
                MasterAudio.PlaySound("menu_press");

                // Nothing happens unless GiftService reports the gift available; GetRandomGift is
                // passed uncalled, and DisableGiftButton is the method that relocks the button and
                // restarts the timer.
                UnlockScreen.Create().UnlockGift(giftService.GetRandomGift, DisableGiftButton);
			}
		}

		#endregion

		#region Animation

		public void PlayGiftButtonAnimation() {
			if(animationNode != null) {
				// An earlier routine is destroyed first so that two routines never rotate the
				// button at once.
				RoutineManager.Core.destroyRoutine(animationNode);
			}
			animationNode = RoutineManager.Core.startRoutine(giftAnimationRoutine());
		}
		
		public void StopGiftButtonAnimation() {
			if(animationNode != null) {
				RoutineManager.Core.destroyRoutine(animationNode);
				animationNode = null;
			}
			// Resets the tilt, since the routine can be cut off mid-swing.
			gift.transform.localRotation = Quaternion.identity;
		}
		
		public IEnumerable giftAnimationRoutine() {
			
			var rot = gift.transform.localRotation.eulerAngles;
			float angleOfTween = 15;
			// Float yields are handed to RoutineManager; 0.5f comes before the first swing and 1f
			// comes between swings.
			yield return 0.5f;
			while (true){
				float c = 0;
				while( c <= animDuration){
					// Worked example: with animDuration 0.65 and c at 0.325, the curve is read at
					// 0.5, and a curve value of 1 there gives z = 15 degrees; x and y keep the
					// values read at the start.
					rot.z = angleOfTween * easeType.Evaluate(c / animDuration);
					gift.transform.localRotation = Quaternion.Euler(rot);
					yield return null;
					// c grows by the frame time after each yield, and the swing ends on the first
					// frame where c passes animDuration.
					c += Time.deltaTime;
				}
				yield return 1f;
			}
		}

		#endregion
	}

}
