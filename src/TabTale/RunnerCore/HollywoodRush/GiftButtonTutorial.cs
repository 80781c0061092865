/*
 * A tutorial gift button that starts in the ready state, with no timer or network check. Pressing
 * it plays the press sound and opens an unlock screen with GiftService.GetImmediateRandomGift,
 * handing it DisableGiftButton. Enabling and disabling only switch interactability, the two icons
 * and the shine.
 */
using UnityEngine;  
using UnityEngine.UI;
using DarkTonic.MasterAudio;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class GiftButtonTutorial : GameView
	{
		#region STATE
		[Header("Gift Button")]
		public Button gift; 
		public Text giftCounter;
		public Image iconActive;
		public Image iconInActive;
		public Image shine;
		#endregion
		
		#region Inject
		[Inject]
		public CurrencyStateModel currencyStateModel {	get; set; }

		[Inject]
		public GiftService giftService { get; set; }
		#endregion

		#region Unity methods
		// Use this for initialization
		void Start ()
		{
			base.Start ();
			EnableGiftButton();

		}
		#endregion

		#region Public methods
		public void DisableGiftButton(){
			gift.interactable = false;
			iconActive.gameObject.SetActive(false);
			iconInActive.gameObject.SetActive(true);
			shine.gameObject.SetActive(false);
		}
		
		public void GiveGift() {

            MasterAudio.PlaySound("menu_press");
                    
            // No GiftAvailable check is made, so each press opens the unlock screen.
            UnlockScreen.Create().UnlockGift(giftService.GetImmediateRandomGift, DisableGiftButton );
				
		}

		public void EnableGiftButton(){
		
			gift.interactable = true;
			iconActive.gameObject.SetActive(true);
			iconInActive.gameObject.SetActive(false);
			shine.gameObject.SetActive(true);
		}

		#endregion
	}
}
