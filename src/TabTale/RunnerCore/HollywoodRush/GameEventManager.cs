/*
 * Declares the game-only callback signatures and a MonoBehaviour that holds one public delegate
 * field per game event. On Awake the first instance claims the static slot, and any later instance
 * destroys its own GameObject. The surviving instance then assigns every field an empty static
 * handler. Where a signature matches, it reuses CoreEventManager's idle handlers; otherwise it
 * uses the local Idle methods below. Because Awake assigns rather than adds, anything subscribed
 * before it runs is dropped, so listeners must subscribe with += after this component has woken.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public delegate void PlayerDelegate(PlayerController player);
    public delegate void DeathTypeDelegate(DeathType deathType);
    public delegate void RunEndStateDelegate(RunEndScreen.State state);
    public delegate void ObjectiveProgressDelegate(int nextStar, float fraction, string text);
    public delegate void StopTriggerDelegate(StopTrigger trigger);
    public delegate void BoxDelegate(Box box);
    public delegate void BuffDelegate(Buff buff);
    public delegate void StringDelegate(string text);
    public delegate void SegmentDelegate(TrackSegmentRuntimeData segment);

    /// <summary>
    /// The game's own scene-wide event hub beside CoreEventManager, reached through the static
    /// Events; every delegate starts as a no-op so callers invoke it without a null check.
    /// </summary>
    public class GameEventManager : MonoBehaviour
    {
        public static GameEventManager Events;

        public PlayerDelegate playerDeath;
        public PlayerDelegate playerRevive;
        public DeathTypeDelegate playerDiedHorribleDeath;

        public RunEndStateDelegate runEnd;
        public RunEndStateDelegate levelEnd;
        public VoidDelegate endIdle;

        public IntDelegate objectiveStarReached;
        public ObjectiveProgressDelegate objectiveProgressed;

        public VoidDelegate tutorialStart;
        public VoidDelegate tutorialEnd;
        public CommandDelegate tutorialCommandFilter;
        public StopTriggerDelegate tutorialStepEnter;
        public StopTriggerDelegate tutorialStepExit;

        public BoxDelegate boxCollected;
        public BuffDelegate buffCollected;

        public IntDelegate levelTipTriggered;
        public StringDelegate showTip;
        public StringDelegate requestTip;

        public SegmentDelegate segmentChanged;

        private void Awake()
        {
            // When the slot is filled here, the check below then finds Events equal to this and
            // falls through to the setup.
            if (Events == null)
            {
                Events = this;
            }
            // A duplicate destroys its whole GameObject, not just this component. It returns
            // before the handler reset, so the surviving instance keeps its current subscribers.
            if (Events != this)
            {
                GameObject.Destroy(this.gameObject);
                return;
            }

            // Plain assignment replaces any invocation list already on the field, which is why the
            // reset must run only once, on the surviving instance.
            playerDeath = IdlePlayer;
            playerRevive = IdlePlayer;
            playerDiedHorribleDeath = IdleDeathType;

            runEnd = IdleRunEndState;
            levelEnd = IdleRunEndState;
            endIdle = CoreEventManager.IdleVoid;

            objectiveStarReached = CoreEventManager.IdleInt;
            objectiveProgressed = IdleObjectiveProgress;

            tutorialStart = CoreEventManager.IdleVoid;
            tutorialEnd = CoreEventManager.IdleVoid;
            tutorialCommandFilter = CoreEventManager.IdleCommand;
            tutorialStepEnter = IdleStopTrigger;
            tutorialStepExit = IdleStopTrigger;

            boxCollected = IdleBox;
            buffCollected = IdleBuff;

            levelTipTriggered = CoreEventManager.IdleInt;
            showTip = CoreEventManager.IdleString;
            requestTip = CoreEventManager.IdleString;

            segmentChanged = IdleSegment;
        }

        /// <summary>
        /// Empty handlers for the signatures declared in this file. They are static, so the default
        /// delegates hold no reference to the instance.
        /// </summary>
        private static void IdlePlayer(PlayerController player) { }
        private static void IdleDeathType(DeathType deathType) { }
        private static void IdleRunEndState(RunEndScreen.State state) { }
        private static void IdleObjectiveProgress(int nextStar, float fraction, string text) { }
        private static void IdleStopTrigger(StopTrigger trigger) { }
        private static void IdleBox(Box box) { }
        private static void IdleBuff(Buff buff) { }
        private static void IdleSegment(TrackSegmentRuntimeData segment) { }
    }
}
