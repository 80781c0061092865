/*
 * Facebook connect button that is visible only while logged out. Both UpdateUI and
 * OnAlreadyConnected hide it once connected, and Start applies the current login state after the
 * base Start.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class FacebookLeaderboardButton : FacebookBaseButton
    {
        private void Start()
        {
            base.Start();
            UpdateUI(isLoggedInAndVerified);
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
