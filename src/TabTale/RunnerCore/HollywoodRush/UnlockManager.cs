/*
 * On start, brings the fame bar to the current level and sets it idle, then prepares pending
 * unlocked powerups before running the item unlock.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class UnlockManager : GameView
    {
        [Inject]
        public UnlockService unlockService { get; set; }

		public FameBar fameBar;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();

            fameBar.UpdateToCurrentLevel();
            fameBar.Idle();
            unlockService.InitPendingUnlockedPowerups();
            unlockService.UnlockItems();
        }
    }
}
