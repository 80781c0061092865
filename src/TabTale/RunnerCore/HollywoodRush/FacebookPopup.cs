/*
 * Popup offering Facebook login. On Awake it registers itself with mapGuiControl when that is set,
 * then hides. CheckShow opens it only when the last finished level index is exactly 3 and the
 * player is logged out, registering Close with the back-button manager. Close unregisters, hides
 * and plays a sound. Any connected state hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;


namespace TabTale.RunnerCore.HollywoodRush
{
    public class FacebookPopup : FacebookBaseButton
    {
        [Inject]
        public BackButtonManager backButtonManager { get; set; }
        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        protected override void Awake ()
        {
            base.Awake ();

            if (mapGuiControl != null) {
                mapGuiControl.facebookPopup = this;
            }
			
			// Starts hidden; only CheckShow makes it visible.
			gameObject.SetActive (false);
	    }

        public void ButtonClose()
        {
            Close();
        }

        /// <summary>
        /// Always returns true. The same method is the handler added to and removed from
        /// backButtonManager.
        /// </summary>
        public bool Close()
        {
			backButtonManager.RemoveBackButtonHandler (Close);
            gameObject.SetActive (false);
            MasterAudio.PlaySound("menu_back");
            return true;
        }

        public void CheckShow()
        {
            if ((playerStateModel.IndexOfLastLevelFinish() == 3) && (isLoggedInAndVerified == false))
            {
                gameObject.SetActive(true);
                backButtonManager.AddBackButtonHandler(Close);
            }

        }

        protected override void OnAlreadyConnected()
        {
            gameObject.SetActive(false);
        }
        
        protected override void UpdateUI(bool isConnected)
        {
        	gameObject.SetActive(!isConnected);
        }
    }
}
