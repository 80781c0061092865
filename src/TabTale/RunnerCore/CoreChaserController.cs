/*
 * Base for a chaser that steps through IDLE, FOLLOW, CHASE and CATCH as the run unfolds;
 * subclasses react to run, stagger and turn events from CoreEventManager and supply one per-frame
 * method for each active state. Setting state swaps the updater delegate that Update calls each
 * frame, CloseIn advances one step and SpreadOut retreats one. Handlers are attached in Start, so
 * CoreEventManager.Events must exist by then.
 */
using UnityEngine;

namespace TabTale.RunnerCore
{
    public abstract class CoreChaserController : MonoBehaviour, IRunListener, ISubscribable
    {
        protected ChaserState _state = ChaserState.IDLE;
        /// <summary>
        /// Per-frame method for the current state, chosen by the Enter methods.
        /// </summary>
        protected VoidDelegate updater = null;

        protected bool _isSubscribed = false;

        public ChaserState state
        {
            get { return _state; }
            set
            {
                // The Enter method runs before _state is assigned, so an override still sees the
                // previous state in _state.
                switch (value)
                {
                    case ChaserState.IDLE:
                        updater = null;
                        // IDLE clears the updater and disables the component, which stops Unity
                        // calling Update and so invoking the null updater.
                        this.enabled = false;
                        break;
                    case ChaserState.FOLLOW:
                        EnterFollowState();
                        break;
                    case ChaserState.CHASE:
                        EnterChaseState();
                        break;
                    case ChaserState.CATCH:
                        EnterCatchState();
                        break;
                    default:
                        break;

                }
                _state = value;
            }
        }

        // MonoBehaviour
        protected virtual void Start()
        {
            Subscribe();
        }

        public virtual void Subscribe()
        {
            // Unsubscribing first keeps a repeated Subscribe from adding each handler twice;
            // removing a handler that is not attached does nothing.
            Unsubscribe();
            CoreEventManager.Events.runStart += OnRunStarted;
            CoreEventManager.Events.levelRestart += OnRunRestart;
            CoreEventManager.Events.playerStagger += OnPlayerStagger;
            CoreEventManager.Events.playerTurn += OnPlayerTurn;
            _isSubscribed = true;
        }

        public virtual void Unsubscribe()
        {
            CoreEventManager.Events.runStart -= OnRunStarted;
            CoreEventManager.Events.levelRestart -= OnRunRestart;
            CoreEventManager.Events.playerStagger -= OnPlayerStagger;
            CoreEventManager.Events.playerTurn -= OnPlayerTurn;
            _isSubscribed = false;
        }
        public bool isSubscribed
        {
            get { return _isSubscribed; }
        }

        protected virtual void Update()
        {
            updater();
        }

        // interface implementation
        public abstract void OnRunStarted();
        public abstract void OnRunRestart();
        public abstract void OnPlayerStagger(Obstacle obstacle);
        public abstract void OnPlayerTurn(float direction);


        // ChaserController
        protected abstract void FollowUpdate();
        protected abstract void ChaseUpdate();
        protected abstract void CatchUpdate();

        public virtual void EnterFollowState()
        {
            updater = FollowUpdate;
        }

        public virtual void EnterChaseState()
        {
            updater = ChaseUpdate;
        }

        public virtual void EnterCatchState(Obstacle obstacle = null)
        {
            updater = CatchUpdate;
        }


        // Advance State
        protected virtual void CloseIn(Obstacle obstacle = null)
        {
            // Example: from CHASE the setter enters CATCH through EnterCatchState() without an
            // obstacle, then the check below calls it again with the obstacle.
            switch (_state)
            {
                case ChaserState.IDLE:
                    state = ChaserState.FOLLOW;
                    break;
                case ChaserState.FOLLOW:
                    state = ChaserState.CHASE;
                    break;
                case ChaserState.CHASE:
                    state = ChaserState.CATCH;
                    break;
                case ChaserState.CATCH:
                default:
                    break;
            }
            // This also runs when already in CATCH, re-entering the catch state with the new
            // obstacle.
            if (state == ChaserState.CATCH)
            {
                EnterCatchState(obstacle);
            }
        }

        // Retreat State
        protected virtual void SpreadOut()
        {
            // IDLE is the floor: SpreadOut from IDLE leaves the state unchanged.
            switch (_state)
            {
                case ChaserState.FOLLOW:
                    state = ChaserState.IDLE;
                    break;
                case ChaserState.CHASE:
                    state = ChaserState.FOLLOW;
                    break;
                case ChaserState.CATCH:
                    state = ChaserState.CHASE;
                    break;
                default:
                    break;
            }
        }




        public virtual void OnRunWillStart() { }
        public virtual void OnRunPause() { }
        public virtual void OnRunResume() { }
        public virtual void OnRunRestartCompleted() { }


    }
}
