/*
 * Runs the runner's powerups by reshaping trigger colliders around the player and steering the
 * soft currency they catch. ActivatePowerup prepares a collider for the powerup type and then
 * hands over to the base manager. OnPowerupExpired undoes that change when the core event arrives.
 * CollisionEnter collects coins that enter the magnet field or the double-stars field into two
 * lists. Magnetize and Grow are added to the base updater in Start, and they pull or enlarge those
 * coins. Collect, free and run-end events take coins out of the lists, and the player death and
 * revive events pause and resume the powerups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class PowerupManager : CorePowerupManager<Powerup.Type>
    {
        public CollisionDetector magnetFieldDetector;
        public CollisionDetector doubleFieldDetector;
        /// <summary>
        /// Transforms of soft-currency coins inside the magnet field. They are added once on entry
        /// and removed when the coin is collected or freed, or when every powerup is deactivated.
        /// </summary>
        public List<Transform> magnetAffectedObjects;
        /// <summary>
        /// Transforms of soft-currency coins caught by the double-stars field. This list is also
        /// cleared when DOUBLE_STARS expires.
        /// </summary>
        public List<Transform> doubleAffectedObjects;

        private CapsuleCollider _capsuleCollider;

        /// <summary>
        /// Resting radius and height of the magnet capsule, read once in Start. Expiry restores
        /// these values after MAGNET or SHOES has changed the capsule.
        /// </summary>
        public float _cachedRadius = 0;
        public float _cachedHeight = 0;

        public override void CollisionStay(Collider detector, Collider other)
        {
        }

        public override void CollisionExit(Collider detector, Collider other)
        {
        }

        public override Rigidbody selfRigidBody { get { return null; } }

        protected override void Start()
        {
            base.Start();
            updater += Magnetize;
            updater += Grow;

            // The magnet detector's collider has to be a CapsuleCollider. Any other type makes the
            // cast return null, and the next line then throws.
            _capsuleCollider = magnetFieldDetector._selfCollider as CapsuleCollider;

            _cachedRadius = _capsuleCollider.radius;
            _cachedHeight = _capsuleCollider.height;
        }

        public override void CreateHandlers()
        {
            // Builds one handler for each enum value except MYSTERY_BOX, keyed by the type and
            // built from its integer value. OnPowerupExpired reads handlers[SHOES], so that entry
            // has to exist.
            Powerup.Type[] powerupTypes = Enum.GetValues(typeof(Powerup.Type)) as Powerup.Type[];
            foreach (var type in powerupTypes)
            {
                if (type == Powerup.Type.MYSTERY_BOX)
                    continue;

                handlers[type] = new PowerupHandler((int) type);
            }
        }

        public override void Subscribe()
        {
            base.Subscribe();

            CoreEventManager.Events.powerupExpired += OnPowerupExpired;
            CoreEventManager.Events.currencyFreed += OnSoftCurrencyFreed;
            CoreEventManager.Events.softCurrencyCollected += OnSoftCurrencyCollected;

            GameEventManager.Events.playerDeath += OnPlayerDeath;
            GameEventManager.Events.playerRevive += OnPlayerRevive;
            GameEventManager.Events.runEnd += OnRunEnd;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();

            CoreEventManager.Events.powerupExpired -= OnPowerupExpired;
            CoreEventManager.Events.currencyFreed -= OnSoftCurrencyFreed;
            CoreEventManager.Events.softCurrencyCollected -= OnSoftCurrencyCollected;
            
            GameEventManager.Events.playerDeath -= OnPlayerDeath;
            GameEventManager.Events.playerRevive -= OnPlayerRevive;
            GameEventManager.Events.runEnd -= OnRunEnd;
        }

        /// <summary>
        /// Adjusts the colliders before calling the base activation. Any type not listed,
        /// MYSTERY_BOX included, throws before the base call, so no handler is started for it.
        /// </summary>
        public override void ActivatePowerup(Powerup.Type type, float duration)
        {
            switch (type)
            {
                case Powerup.Type.BUBBLE:
                case Powerup.Type.FAME_BOOST:
                case Powerup.Type.SUPER_COSTUME:
                    break;

                case Powerup.Type.DOUBLE_STARS:
                    doubleFieldDetector.gameObject.SetActive(true);
                    break;
                
                case Powerup.Type.MAGNET:
                    _capsuleCollider.radius = GameRuntime.Runtime.magnetRadius;
                    break;

                case Powerup.Type.SHOES:
                    // SHOES only stretches the capsule when MAGNET has not widened its radius. If
                    // MAGNET is active, the stretch waits until MAGNET expires, and
                    // OnPowerupExpired applies it then if SHOES is still active.
                    if (_capsuleCollider.radius <= _cachedRadius)
                    {
                        SetShoesCollider();
                    }
    
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            base.ActivatePowerup(type, duration);
        }

        /// <summary>
        /// Moves each caught coin toward the centre of the player's interaction collider, shifted
        /// ahead by one frame of forward travel, so the coin meets the player rather than trailing
        /// behind.
        /// </summary>
        private void Magnetize()
        {
            Vector3 playerSpeedVector = PlayerController.player._selfTransform.forward * GameRuntime.Runtime.modifiedSpeed * Time.deltaTime;
            
            for (int i = magnetAffectedObjects.Count; i > 0; i--)
            {
                Transform coin = magnetAffectedObjects[i - 1];
                
                bool coinIsBehind = coin.position.z < PlayerController.player.interactableCollisionDetector._selfCollider.bounds.center.z;
            
                // Step size for this frame. For example, with magnetForce 10, modifiedSpeed 20 and
                // a 0.02 s frame, a coin moves 4 units, or 8 units when it is behind the player's
                // centre so it can catch up.
                float distance = GameRuntime.Runtime.magnetForce * Time.deltaTime * GameRuntime.Runtime.modifiedSpeed;
                if (coinIsBehind) 
                    distance *= 2;

                Vector3 target = (PlayerController.player.interactableCollisionDetector._selfCollider.bounds.center + playerSpeedVector);
                coin.position = Vector3.MoveTowards(coin.position, target, distance);
            }
        }

        /// <summary>
        /// Scales each caught coin toward a uniform 1.5, using the same per-frame step as
        /// Magnetize. Expiry only empties the list, so a coin keeps whatever scale it has reached.
        /// </summary>
        private void Grow()
        {
            for (int i = doubleAffectedObjects.Count; i > 0; i--)
            {
                Transform coin = doubleAffectedObjects[i - 1];
                
                coin.localScale = Vector3.MoveTowards(coin.localScale, Vector3.one * 1.5f, 
                    GameRuntime.Runtime.magnetForce * Time.deltaTime * GameRuntime.Runtime.modifiedSpeed);
                
            }
        }

        public void SetShoesCollider()
        {
            // Reuses the magnet radius value as the capsule height, which lengthens the field
            // along the player's up axis.
            _capsuleCollider.height = GameRuntime.Runtime.magnetRadius;
            // Puts the centre half the new height minus 0.6 below the resting zero centre, however
            // often it is called. For example, with a magnetRadius of 4 the centre sits 1.4 down
            // the player's up axis.
            _capsuleCollider.center = -_selfTransform.up * (GameRuntime.Runtime.magnetRadius * 0.5f - 0.6f);
        }

        /// <summary>
        /// A detector that is not the magnet collider is treated as the double-stars field. Only
        /// soft currency is tracked, and the Contains check means the interaction with a coin runs
        /// on its first entry only.
        /// </summary>
        public override void CollisionEnter (Collider detector, Collider other)
        {
            if (detector == magnetFieldDetector._selfCollider)
            {
                Currency currency = (other.GetComponent<Collider>().GetComponent<Currency>());
                if (currency != null)
                {
                    if (currency.type == Currency.Type.SOFT)
                    {
                        if (!magnetAffectedObjects.Contains(currency.transform))
                        {
                            magnetAffectedObjects.Add(currency.transform);
                            
                            // Both sides are told about the interaction only when a description
                            // exists for this currency. The coin is tracked by the list either
                            // way.
                            var desc = GetInteractionDescription(currency);

                            if (desc != null)
                            {
                                Interact(desc, currency);
                                currency.Interact(desc, this);
                            }
                        }
                    }
                }
            }
            else
            {
                Currency currency = (other.GetComponent<Collider>().GetComponent<Currency>());
                if (currency != null)
                {
                    if (currency.type == Currency.Type.SOFT)
                    {
                        if (!doubleAffectedObjects.Contains(currency.transform))
                        {
                            doubleAffectedObjects.Add(currency.transform);
                            
                            var desc = GetInteractionDescription(currency);

                            if (desc != null)
                            {
                                Interact(desc, currency);
                                currency.Interact(desc, this);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The identifier is the game object's name, so Interact stores this name as the listener.
        /// </summary>
        public override string id { get { return name; } }
        
        /// <summary>
        /// Ignores the description and writes the listener and other identifiers into the
        /// interaction manager's key.
        /// </summary>
        public override void Interact(InteractionDescription description, IInteractable other)
        {
            interactionManager.Key.listenerId = id;
            interactionManager.Key.otherId = other.id;
        }

        public Collider slefCollider
        {
            get
            {
                // The double-stars collider takes priority while its field is active.
                if (doubleFieldDetector.gameObject.activeSelf) return doubleFieldDetector._selfCollider;
                return magnetFieldDetector._selfCollider;
            }
        }

        /// <summary>
        /// Undoes the collider change for the expired type. Types not listed are ignored.
        /// </summary>
        private void OnPowerupExpired(int typeValue)
        {
            var type = (Powerup.Type) typeValue;
            switch (type)
            {
                case Powerup.Type.DOUBLE_STARS:
                    doubleAffectedObjects.Clear();
                    doubleFieldDetector.gameObject.SetActive(false);

                    break;
                case Powerup.Type.MAGNET:
                    // After the radius is restored, an active SHOES powerup gets its delayed
                    // stretch applied here.
                    _capsuleCollider.radius = _cachedRadius;

                    if (handlers[Powerup.Type.SHOES].state == PowerupHandler.State.Active)
                    {
                        SetShoesCollider();
                    }
                    break;
                case Powerup.Type.SHOES:
                    // Only the height and centre are reset. An enlarged MAGNET radius is left in
                    // place.
                    _capsuleCollider.height = _cachedHeight;
                    _capsuleCollider.center = Vector3.zero;
                    break;
            }
        }

        /// <summary>
        /// Always the magnet capsule, unlike slefCollider, which switches to the double-stars
        /// collider while that field is active.
        /// </summary>
        public override Collider selfCollider { get { return _capsuleCollider; } }
        
        /// <summary>
        /// Player death pauses every powerup timer, revive resumes them, and the end of a run
        /// deactivates them all.
        /// </summary>
        private void OnPlayerDeath(PlayerController player)
        {
            PauseAll();
        }

        private void OnPlayerRevive(PlayerController player)
        {
            ResumeAll();
        }

        private void OnRunEnd(RunEndScreen.State state)
        {
            DeactivateAll();
        }
        
        /// <summary>
        /// Remove does nothing for a coin that is not in a list, so one handler serves both fields.
        /// </summary>
        public void OnSoftCurrencyFreed(Pickup currency)
        {
            doubleAffectedObjects.Remove(currency.selfTransform);
            magnetAffectedObjects.Remove(currency.selfTransform);
        }

        public void OnSoftCurrencyCollected(Currency currency, int value)
        {
            doubleAffectedObjects.Remove(currency.selfTransform);
            magnetAffectedObjects.Remove(currency.selfTransform);
        }

        /// <summary>
        /// Hides every tracked coin before clearing the lists, so no pulled or enlarged coin stays
        /// visible after the run.
        /// </summary>
        public override void DeactivateAll()
        {
            base.DeactivateAll();
            
            int count = magnetAffectedObjects.Count;
            for (int i = 0; i < count; i++)
            {
                magnetAffectedObjects[i].gameObject.SetActive(false);
            }
            magnetAffectedObjects.Clear();
            
            count = doubleAffectedObjects.Count;
            for (int i = 0; i < count; i++)
            {
                doubleAffectedObjects[i].gameObject.SetActive(false);
            }
            doubleAffectedObjects.Clear();
        }
    }
}
