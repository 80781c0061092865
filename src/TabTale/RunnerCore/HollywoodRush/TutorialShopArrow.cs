/*
 * Shows a one-time shop tutorial hint, made of a mask, an arrow and a description. It appears when
 * the player has just reached the configured level and the chosen step is not yet recorded as
 * done. Start decides visibility, can start an arrow bob on the private updater delegate, reports
 * the step start to analytics, and switches the shop into tutorial mode when a shop instance
 * exists. OnDestroy writes completion back to the player state only if the hint was shown. The
 * back button can close the hint by deactivating the object, which also removes the handler in
 * OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class TutorialShopArrow : GameView, IBackButtonListener
    {
        public enum TutorialStep
        {
            None, Step1, Step2, Step3, Step4
        }

        [Inject]
        public LevelStateModel       levelStateModel        { get; set; }
        [Inject]
        public PlayerStateModel      playerState            { get; set; }
        [Inject]
        public BackButtonManager     backButtonManager      { get; set; }
        [Inject]
        public DeltaDNAManagerEvents deltaDNAManagerEvents  { get; set; }
        [Inject]
        public DeltaDNAManagerEvents dnaEvents                { get; set; }

        /// <summary>
        /// Level number passed to LevelReachedCheck; values under 2 are treated as 2.
        /// </summary>
        public int                  activateOnLevelReached  = 2;
        /// <summary>
        /// Sets both the bob height and its speed: the arrow rises length units above its resting
        /// height and back.
        /// </summary>
        public float                length                  = 0.5f;
        public Image                mask;
        public Image                arrow;
        public Text                 description;
        private VoidDelegate        updater;
        public bool                 animate                 = false;
        private float               _cachedY;
        public TutorialStep         tutorialStep            = TutorialStep.None;
        public bool                 shouldSubscribeToBackButton;
        /// <summary>
        /// Set only when the hint is shown, so OnDestroy records completion only for a hint the
        /// player saw.
        /// </summary>
        private bool                _shouldWriteToState;

        protected override void Start()
        {
            base.Start();
            // IdleVoid gives Update something to call, because invoking a null delegate throws.
            updater = CoreEventManager.IdleVoid;
            if (mask  != null) mask.enabled = false;
            if (arrow != null)
            {
                arrow.enabled = false;
                // Resting height of the arrow, used as the base of the Pulse offset.
                _cachedY    = arrow.transform.localPosition[1];
            }
            if (description != null) description.enabled = false;
            // Everything starts hidden and is turned on only when both conditions hold.
            if(LevelReachedCheck(activateOnLevelReached) && !IsTutorialStepTaken(tutorialStep))
            {
                if (mask  != null) mask.enabled = true;
                if (arrow != null) arrow.enabled = true;
                if (description != null) description.enabled = true;
                if(animate)
                {
                    updater -= Pulse;
                    updater += Pulse;
                }
                _shouldWriteToState = true;
                if (shouldSubscribeToBackButton)
                    SubscribeToBackButtonEvent();

                dnaEvents.TutorialStepStartEvent("ArrowLevel" + activateOnLevelReached);
                if (TTShop.instance != null)
                {
                    TTShop.instance.TutorialModeOn();
                    deltaDNAManagerEvents.TutorialStepStartEvent("EnterShop");
                }

            }
        }

        private void Pulse() 
        {
            var pos = arrow.transform.localPosition;
            // PingPong of time*length over length swings between 0 and length. With length 0.5 the
            // arrow rises 0.5 over one second and falls back over the next.
            pos[1]  = Mathf.PingPong(Time.unscaledTime * length, length) + _cachedY;
            arrow.transform.localPosition = pos;
        }
        
        private void LerpColor()
        {

        }

        private void Update()
        {
            updater();
        }

        /// <summary>
        /// Returns true only when the level before the given one has stars and the given level has
        /// no progress yet. For level 2 it reads the stars of "1" and the progress of "2".
        /// </summary>
        public bool LevelReachedCheck(int level = 2)
        {
            if (level < 2)
            {
                level = 2;
            }
            var levelMinOneCompleted = levelStateModel.GetLevelProgress((level - 1).ToString(), Objective.ProgressType.OBJECTIVE_STARS).value > 0;
            var currentLevel = levelStateModel.GetLevel(level.ToString());
            if(levelMinOneCompleted && currentLevel.progress.Count == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only Step4 writes state and reports completion; the other steps do nothing here.
        /// </summary>
        private void OnDestroy()
        {
            if (_shouldWriteToState)
            {
                switch (tutorialStep)
                {
                    case TutorialStep.None:
                        break;
                    case TutorialStep.Step1:
                        break;
                    case TutorialStep.Step2:
                        break;
                    case TutorialStep.Step3:
                        break;
                    case TutorialStep.Step4:
                        playerState.finishedTutorialLevelFour = true;
                        dnaEvents.TutorialStepCompleteEvent("ArrowLevel" + activateOnLevelReached);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Only Step2 and Step4 read stored flags. Every other step reports false, so those hints
        /// show whenever the level check passes.
        /// </summary>
        public bool IsTutorialStepTaken(TutorialStep step)
        {
            var taken = false;
            switch (step)
            {
                case TutorialStep.None:
                    break;
                case TutorialStep.Step1:

                    break;
                case TutorialStep.Step2:
                    taken = playerState.finishedTutorialLevelTwo;
                    break;
                case TutorialStep.Step3:

                    break;
                case TutorialStep.Step4:
                    taken = playerState.finishedTutorialLevelFour;
                    break;
                default:
                    break;
            }
            return taken;
        }

        public void SubscribeToBackButtonEvent()
        {
            backButtonManager.AddBackButtonHandler(HandleBackButtonPress);
        }

        public void UnSubscribeFromBackButtonEvent()
        {
            backButtonManager.RemoveBackButtonHandler(HandleBackButtonPress);
        }

        /// <summary>
        /// Deactivating the object fires OnDisable, which removes this handler again.
        /// </summary>
        public bool HandleBackButtonPress()
        {
            gameObject.SetActive(false);
            return true;
        }

        /// <summary>
        /// Removes the back-button handler whenever the object is disabled, whether it was closed
        /// by the back button or in some other way.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            UnSubscribeFromBackButtonEvent();
        }
    }
}
