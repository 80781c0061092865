/*
 * Facebook button whose tick icon mirrors the login state: shown when connected, hidden otherwise.
 * A missing tickIcon is skipped. OnSyncCompleted only defers to the base, so a sync still grants
 * any pending reward and refreshes the UI.
 */
using UnityEngine;

using DarkTonic.MasterAudio;


namespace TabTale.RunnerCore.HollywoodRush
{
    public class FacebookTickButton : FacebookBaseButton
    {
        public GameObject tickIcon = null;

        private void Start()
        {
            base.Start();
            UpdateUI(isLoggedInAndVerified);
        }

        protected override void OnAlreadyConnected()
        {
            if (tickIcon != null) tickIcon.SetActive(true);
        }

        protected override void UpdateUI(bool isConnected)
        {
            if (tickIcon != null) tickIcon.SetActive(isConnected);
        }

        protected override void OnSyncCompleted()
        {
            base.OnSyncCompleted();
        }
    }
}
