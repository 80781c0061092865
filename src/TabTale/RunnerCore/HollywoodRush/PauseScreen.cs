/*
 * Maps the device back button to an action that depends on the level UI's current state.
 * OnBackButton performs the action and returns false in every case. fromTap decides whether back
 * on the pause screen resumes or goes to the menu, and it is cleared whenever the screen is
 * disabled.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class PauseScreen : GameView
    {
        [Inject]
        public BackButtonManager backButtonManager { get; set; }

        public bool fromTap;

        void OnDisable()
        {
            fromTap = false;
        }

        void OnDestroy()
        {
            backButtonManager.RemoveBackButtonHandler(OnBackButton);
        }

        public bool OnBackButton()
        {
            switch (LevelUI.instance.state)
            {
                case LevelUI.State.START:
                    // In the tutorial, back during the intro stops the intro routine and starts
                    // the run at once.
                    if (GameRuntime.Runtime.IsTutorial && AnimationEventTrigger.stopIntroNode != null)
                    {
                        RoutineManager.Core.destroyRoutine(AnimationEventTrigger.stopIntroNode);
                        CoreEventManager.Events.runStart();
                    }
                    break;
                case LevelUI.State.RUN:

                    if (!GameRuntime.Runtime.IsTutorial)
                    {
                        LevelUI.instance.SetState(LevelUI.State.PAUSE);
                    }
                    break;
                case LevelUI.State.PAUSE:
                    // Because OnDisable clears fromTap, it only holds for the pause it was set
                    // for.
                    if (fromTap)
                    {
                        LevelUI.instance.ButtonResume();
                    }
                    else
                    {
                        LevelUI.instance.ButtonBackToMenu();
                    }
                    break;
                case LevelUI.State.COUNT:
                    break;
                case LevelUI.State.REVIVE1:
                    LevelUI.instance.reviveScreen.SkipRevive();
                    break;
                case LevelUI.State.END_IDLE:
                    break;
                case LevelUI.State.RUN_OVER:
                    // Back first closes the perma-doubler offer if it is open; only a further
                    // press continues.
                    if (!LevelUI.instance.runEndScreen.buyPermaDoublerScreen.activeInHierarchy)
                    {
                        LevelUI.instance.ButtonContinue();
                    }
                    else
                    {
                        LevelUI.instance.runEndScreen.buyPermaDoublerScreen.SetActive(false);
                    }
                    break;
                case LevelUI.State.OBJECTIVE:
                    // Same as pressing Got It on the objective banner.
                    LevelUI.instance.objectiveProgressBar.OnButtonGotIt();
                    break;
            }
            return false;
        }
    }
}
