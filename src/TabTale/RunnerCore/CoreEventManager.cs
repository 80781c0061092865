/*
 * Central hub of game-wide events held as public delegate fields on a single instance reached
 * through the static Events. Publishers invoke a field directly and listeners add or remove
 * handlers with += and -=. Awake makes the first instance the shared one and gives every field an
 * empty static handler, so invoking an event with no listeners does not hit null.
 */
using UnityEngine;

namespace TabTale.RunnerCore
{
    public class CoreEventManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake; all other code reaches the events through it.
        /// </summary>
        public static CoreEventManager Events;

        public VoidDelegate gameInitialized;

        public VoidDelegate gameSpeedUp;

        public VoidDelegate trackZoneChange;
        public VoidDelegate trackSpawnSpikeSegment;
        public VoidDelegate spawnPowerup;
        public VoidDelegate spawnHardCurrency;

        public VoidDelegate runWillStart;
        public VoidDelegate runStart;
        public VoidDelegate runPause;
        public VoidDelegate runResume;
        public VoidDelegate levelRestart;
        public VoidDelegate levelRestartCompleted;

        public CurrencyDelegate softCurrencyCollected;
        public CurrencyDelegate hardCurrencyCollected;
        public FloatDelegate scoreIncreased;
        public FloatDelegate scoreMultiplierIncreased;
        public VoidDelegate highScoreReached;
        public FloatDelegate distanceRan;
        public FloatDelegate runDuration;

        public ColliderDelegate obstacleRollAvoided;
        public ColliderDelegate obstacleJumpAvoided;
        public ObstacleDelegate playerStagger;
        public FloatDelegate playerTurn;
        public PickupDelegate currencyFreed;
        public VoidDelegate chaseStart;
        public VoidDelegate chaseEnd;

        public VoidDelegate levelUnload;

        public InteractionEffectDelegate requestParticle;
        public IntDelegate powerupCollected;
        public IntDelegate powerupExpired;

        public CommandDelegate commandIssued;

        private void Awake()
        {
            if (Events == null)
            {
                Events = this;
            }
            // Any later instance destroys its GameObject; Unity defers destruction to the end of
            // the frame, so the rest of Awake still runs on that instance.
            if (Events != this)
            {
                GameObject.Destroy(this.gameObject);
            }

            // Assigning here replaces any handlers added earlier, so listeners must subscribe
            // after this Awake, for example in Start as CoreChaserController does.
            gameInitialized = IdleVoid;

            runWillStart = IdleVoid;
            runStart = IdleVoid;
            runPause = IdleVoid;
            runResume = IdleVoid;
            levelRestart = IdleVoid;
            levelRestartCompleted = IdleVoid;

            gameSpeedUp = IdleVoid;
            trackZoneChange = IdleVoid;
            trackSpawnSpikeSegment = IdleVoid;
            spawnPowerup = IdleVoid;
            spawnHardCurrency = IdleVoid;
            softCurrencyCollected = IdleCurrency;
            hardCurrencyCollected = IdleCurrency;
            scoreIncreased = IdleFloat;
            scoreMultiplierIncreased = IdleFloat;
            highScoreReached = IdleVoid;
            distanceRan = IdleFloat;
            runDuration = IdleFloat;

            chaseStart = IdleVoid;
            chaseEnd = IdleVoid;
            currencyFreed = IdlePickup;
            obstacleRollAvoided = IdleCollider;
            obstacleJumpAvoided = IdleCollider;
            playerStagger = IdleObstacle;
            playerTurn = IdleFloat;

            levelUnload = IdleVoid;

            requestParticle = IdleInteractionParticle;

            powerupCollected = IdleInt;
            powerupExpired = IdleInt;
            commandIssued = IdleCommand;

        }


        /// <summary>
        /// Static no-op handlers matching the delegate signatures; because a placeholder stays in
        /// each delegate, removing every listener with -= still leaves the field non-null.
        /// </summary>
        public static void IdleVoid() { }
        public static void IdleInt(int value) { }
        public static void IdleFloat(float value) { }
        public static void IdleLane(Lane lane) { }
        public static void IdleCollider(Collider obstacle) { }
        public static void IdleObstacle(Obstacle obstacle) { }
        public static void IdleGameObject(GameObject gameObject) { }
        public static void IdleString(string msg) { }
        public static void IdleInteractionParticle(InteractionDescription description, IInteractable first, IInteractable other) { }
        public static void IdlePowerup(int type, float duration) { }
        public static void IdleCommand(PlayerCommands command) { }

        public static void IdleCurrency(Currency currency, int value) { }

        public static void IdlePickup(Pickup pickup) { }

    }
}
