/*
 * Tracks one objective's progress toward three star thresholds taken from its description, and
 * reports each advance through game events. Assigning description resets the state and loads the
 * first threshold. SubscribeToEvents then registers the handler that matches the objective type,
 * plus a run-start handler. Each handler passes an amount to UpdateProgress, which awards stars
 * and raises the progress and star events. UpdateProgress returns true once the third star is
 * reached, so the handler can unsubscribe itself. The string helpers turn the remaining amount
 * into text.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class Objective
    {
        private ObjectiveDescription _description;

        public ObjectiveDescription description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                // Setting a description restarts the objective from zero stars, even when it is
                // the same description.
                lastStarReached = 0;
                progress = 0;
                starRequirement = -1;
                previousStarRequirement = -1;
                SetStarRequirement();
            }
        }

        /// <summary>
        /// Progress is cumulative across stars rather than reset per star; previousStarRequirement
        /// marks where the current segment begins.
        /// </summary>
        public float progress = 0;
        int lastStarReached = 0;
        int starRequirement = -1;
        int previousStarRequirement = -1;

        public int stars
        {
            get
            {
                return lastStarReached;
            }
        }

        string formattedProgress
        {
            get
            {
                // Progress is truncated, so 7.8 toward 10 reads "7 / 10".
                return ((int)progress).ToString() + " / " + starRequirement.ToString();
            }
        }

        void SetStarRequirement()
        {
            // Three or more stars match no branch, so the last thresholds stay in place.
            if (lastStarReached == 0)
            {
                starRequirement = _description.oneStarAmount;
                // Zero as the previous threshold makes the first segment start from nothing.
                previousStarRequirement = 0;
            }
            else if (lastStarReached == 1)
            {
                starRequirement = _description.twoStarAmount;
                previousStarRequirement = _description.oneStarAmount;
            }
            else if (lastStarReached == 2)
            {
                starRequirement = _description.threeStarAmount;
                previousStarRequirement = _description.twoStarAmount;
            }
        }

        public void SubscribeToEvents()
        {
            // Reads the description's type, so description must be assigned first.
            switch (_description.type)
            {
                case ObjectiveDescription.Type.COLLECT_COINS:
                    CoreEventManager.Events.softCurrencyCollected += OnCoinCollected;
                    break;
                case ObjectiveDescription.Type.RUN:
                    CoreEventManager.Events.distanceRan += OnDistanceRun;
                    break;
                case ObjectiveDescription.Type.JUMP_OVER_OBSTACLE:
                    CoreEventManager.Events.obstacleJumpAvoided += OnObstacleJumpAvoided;
                    break;
                case ObjectiveDescription.Type.SLIDE_UNDER_OBSTACLE:
                    CoreEventManager.Events.obstacleRollAvoided += OnObstacleRollAvoided;
                    break;
                case ObjectiveDescription.Type.COLLECT_COINS_USING_POWERUP:
                    // Coins are not counted yet; OnPowerupCollected hooks the coin handler only
                    // while the matching powerup is active.
                    CoreEventManager.Events.powerupCollected += OnPowerupCollected;
                    CoreEventManager.Events.powerupExpired += OnPowerupExpired;
                    break;
                case ObjectiveDescription.Type.GET_SCORE_MULTIPLIER:
                    CoreEventManager.Events.scoreMultiplierIncreased += OnScoreMultiplierIncreased;
                    break;
                case ObjectiveDescription.Type.USE_POWERUP:
                    CoreEventManager.Events.powerupCollected += OnPowerupCollected;
                    break;
                case ObjectiveDescription.Type.DURATION:
                    CoreEventManager.Events.runDuration += OnRunDuration;
                    break;
                case ObjectiveDescription.Type.CHASED:
                    CoreEventManager.Events.chaseStart += OnChaseTrigger;
                    break;
                case ObjectiveDescription.Type.COLLECT_BOX:
                    GameEventManager.Events.boxCollected += OnBoxCollected;
                    break;
                case ObjectiveDescription.Type.COLLECT_EDGAR:
                    CoreEventManager.Events.hardCurrencyCollected += OnHardCurrencyCollected;
                    break;
                case ObjectiveDescription.Type.USE_ANY_POWERUP:
                    CoreEventManager.Events.powerupCollected += OnPowerupCollected;
                    break;
                // Any other type gets only the run-start handler.
                default:
                    break;
            }
            CoreEventManager.Events.runStart += OnRunStart;

        }

        public void UnsubscribeFromEvents()
        {
            // Removes every handler whatever the type; removing a handler that was never added
            // leaves the event unchanged.
            CoreEventManager.Events.softCurrencyCollected -= OnCoinCollected;
            CoreEventManager.Events.distanceRan -= OnDistanceRun;
            CoreEventManager.Events.obstacleJumpAvoided -= OnObstacleJumpAvoided;
            CoreEventManager.Events.obstacleRollAvoided -= OnObstacleRollAvoided;
            CoreEventManager.Events.powerupCollected -= OnPowerupCollected;
            CoreEventManager.Events.powerupExpired -= OnPowerupExpired;
            CoreEventManager.Events.scoreMultiplierIncreased -= OnScoreMultiplierIncreased;
            CoreEventManager.Events.runStart -= OnRunStart;
            CoreEventManager.Events.runDuration -= OnRunDuration;
            CoreEventManager.Events.chaseStart -= OnChaseTrigger;
            GameEventManager.Events.boxCollected -= OnBoxCollected;
            CoreEventManager.Events.hardCurrencyCollected -= OnHardCurrencyCollected;
            CoreEventManager.Events.powerupCollected -= OnPowerupCollected;
        }

        public void OnHardCurrencyCollected(Currency currency, int value)
        {
            // UpdateProgress returns true on the third star, and the handler then stops listening;
            // the handlers below follow the same pattern.
            if (UpdateProgress(value))
            {
                CoreEventManager.Events.hardCurrencyCollected -= OnHardCurrencyCollected;
            }
        }

        public void OnBoxCollected(Box box)
        {
            if (UpdateProgress(1))
            {
                GameEventManager.Events.boxCollected -= OnBoxCollected;
            }
        }
        public void OnChaseTrigger()
        {
            if (UpdateProgress(1))
            {
                CoreEventManager.Events.chaseStart -= OnChaseTrigger;
            }
        }

        public void OnDistanceRun(float distance)
        {
            // The && stops a distance from counting at all unless the player is in the required
            // state.
            if (PlayerController.player.playerHasState(_description.requiredState) && UpdateProgress(distance))
            {
                CoreEventManager.Events.distanceRan -= OnDistanceRun;
            }
        }

        public void OnCoinCollected(Currency currency, int value)
        {
            if (PlayerController.player.playerHasState(_description.requiredState) && UpdateProgress(value))
            {
                CoreEventManager.Events.softCurrencyCollected -= OnCoinCollected;
            }
        }
        public void OnObstacleJumpAvoided(Collider obstacle)
        {
            if (UpdateProgress(1))
            {
                CoreEventManager.Events.obstacleJumpAvoided -= OnObstacleJumpAvoided;
            }
        }

        public void OnObstacleRollAvoided(Collider obstacle)
        {
            if (UpdateProgress(1))
            {
                CoreEventManager.Events.obstacleRollAvoided -= OnObstacleRollAvoided;
            }
        }

        public void OnPowerupCollected(int typeValue)
        {
            // The int from the event is cast to the powerup enum before comparing.
            Powerup.Type type = (Powerup.Type)typeValue;
            // USE_POWERUP counts only the described powerup type, while USE_ANY_POWERUP counts
            // every collection.
            if ((_description.type == ObjectiveDescription.Type.USE_POWERUP && _description.powerupType == type) || _description.type == ObjectiveDescription.Type.USE_ANY_POWERUP)
            {
                if (UpdateProgress(1))
                {
                    CoreEventManager.Events.powerupCollected -= OnPowerupCollected;
                }
            }
            else if (_description.type == ObjectiveDescription.Type.COLLECT_COINS_USING_POWERUP && type == _description.powerupType)
            {
                // Removing first keeps the coin handler registered once if the same powerup is
                // collected again before it expires.
                CoreEventManager.Events.softCurrencyCollected -= OnCoinCollected;
                CoreEventManager.Events.softCurrencyCollected += OnCoinCollected;
            }
        }

        public void OnPowerupExpired(int typeValue)
        {
            Powerup.Type type = (Powerup.Type)typeValue;
            if (_description.type == ObjectiveDescription.Type.COLLECT_COINS_USING_POWERUP && type == _description.powerupType)
            {
                // Coins collected after expiry no longer count toward this objective.
                CoreEventManager.Events.softCurrencyCollected -= OnCoinCollected;
            }
        }

        public void OnScoreMultiplierIncreased(float value)
        {
            // The multiplier value is ignored; each increase counts as one.
            if (UpdateProgress(1))
            {
                CoreEventManager.Events.scoreMultiplierIncreased -= OnScoreMultiplierIncreased;
            }
        }

        public void OnRunDuration(float deltaTime)
        {
            // The reported time is added only while the player is in the required state.
            if(PlayerController.player.playerHasState(_description.requiredState) && UpdateProgress(deltaTime))
            {
                CoreEventManager.Events.runDuration -= OnRunDuration;
            }
        }

        #region Game Logic

        private bool UpdateProgress(float amount)
        {
			// Once three stars are reached, further amounts are ignored and true is returned, so a
			// late event still unsubscribes its handler.
			if (lastStarReached >= 3)
				return true;

            progress += amount;

            // At most one star is awarded per call, even when the amount passes more than one
            // threshold.
            if (progress >= starRequirement)
            {
                lastStarReached++;

                if (lastStarReached == 3)
                {
                    // Clamping progress makes the final progress event report a full bar, with a
                    // text of the form "N / N".
                    progress = starRequirement;
                    GameEventManager.Events.objectiveProgressed.Invoke(lastStarReached, 1, formattedProgress);
                    GameEventManager.Events.objectiveStarReached.Invoke(lastStarReached);
                    return true;
                }
                else
                {
                    GameEventManager.Events.objectiveStarReached.Invoke(lastStarReached);
                    // The star event fires before the thresholds move on to the next segment.
                    SetStarRequirement();
                }
            }

            // Reports the star being worked on and the fraction of its segment. Example: with
            // thresholds 10, 25 and 50, progress 8 plus 4 gives 12, which earns star 1. The
            // segment becomes 10 to 25, and the call sends 2, (12-10)/(25-10) ≈ 0.133 and "12 /
            // 25".
            GameEventManager.Events.objectiveProgressed.Invoke(lastStarReached + 1, (progress - previousStarRequirement) / (starRequirement - previousStarRequirement), formattedProgress);
            return false;
        }

        #endregion

        #region String Processing Functions

        public string GetSegmentLeftMessage()
        {
            // Example: requirement 25 and progress 12.4 on a RUN objective give "12 meters".
            return string.Format("{0} {1}", ((int)(starRequirement - progress)), GetUnitsString());
        }

        public string GetUnitsString()
        {
            bool plural = false;
            string units =  string.Empty;
            // A remaining amount of 1 or less, including fractions and zero, uses the singular.
            plural = ((starRequirement - progress > 1) ? true : false);

            
            switch (_description.type)
            {
                case ObjectiveDescription.Type.RUN:
                    units = plural ? "meters" : "meter";
                    break;
                case ObjectiveDescription.Type.COLLECT_COINS:
                    units = plural ? "coins" : "coin";
                    break;
                case ObjectiveDescription.Type.USE_POWERUP:
                    units = plural ? "powerups" : "powerup";
                    break;
                case ObjectiveDescription.Type.JUMP_OVER_OBSTACLE:
                    units = plural ? "obstacles" : "obstacle";
                    break;
                case ObjectiveDescription.Type.SLIDE_UNDER_OBSTACLE:
                    units = plural ? "obstacles" : "obstacle";
                    break;
                case ObjectiveDescription.Type.COLLECT_COINS_USING_POWERUP:
                    units = plural ? "coins" : "coin";
                    break;
                case ObjectiveDescription.Type.GET_SCORE_MULTIPLIER:
                    units = plural ? "fan likes" : "fan like";
                    break;
                case ObjectiveDescription.Type.CHASED:
                    units = plural ? "chases" : "chase";
                    break;
                case ObjectiveDescription.Type.DURATION:
                    units = plural ? "seconds" : "second";
                    break;
                // Types without a case here, such as COLLECT_BOX, COLLECT_EDGAR and
                // USE_ANY_POWERUP, fall back to unit.
                default:
                    units = plural ? "units" : "unit";
                    break;
            }

            return units;
        }

        #endregion


        void OnRunStart()
        {
            // Always reports the first star with an empty bar, whatever stars are already
            // recorded.
            GameEventManager.Events.objectiveProgressed.Invoke(1, 0, formattedProgress);
        }

        public enum ProgressType
        {
            OBJECTIVE_PROGRESS,
            OBJECTIVE_STARS
        }

        /// <summary>
        /// Icon slots that differ from the objective type's own (type - 1): these two show the power-up's icon.
        /// </summary>
        public enum IconType
        {
            ET_POWERUP = 2,
            ET_COLLECT_COINS_WITH_POWERUP = 5
        }

        
    }
}
