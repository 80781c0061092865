/*
 * Defines the tunable runner parameters (physics, magnet, power-up modifiers, UI timings, chase
 * and revive settings) and a model that serves each one from the first loaded config. Every model
 * property repeats the same lookup: find the config whose id equals the first config's id and read
 * one field. The list must contain at least one config, because FirstOrDefault yields null on an
 * empty list and the field read then throws. Each read redoes the search, calling GetDefaultId
 * once per config compared.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale;

namespace TabTale.RunnerCore.HollywoodRush {
    public class GameConfigData: IConfigData {
        /// <summary>
        /// These four and the two shoes modifiers below carry initializer values, which stand
        /// whenever nothing assigns the field afterward; the remaining numeric fields default to 0.
        /// </summary>
        public float gravity = 0.25f;
        public float magnetRadius = 4f;
        public float magnetForce = 2f;
        public float bubbleCoinWaitTime = 0.1f;

        public float shoesJumpHeightModifier = 0.8f;
        public float shoesJumpDurationModifier = 0.4f;

        public float bubbleBounceHeight;
        public float bubbleBounceDuration;

        public float uiShineDuration;
        public float uiShineRotationSpeed;
        public float uiProgressSpeed;
        public float uiPowerupDuration;
        public float uiCountDownStartScale;
        public string id;
        public float chaseDuration;
        public int maxReviveCount;
        public int reviveCostMultiplier;
        public float reviveDuration;
        public int pointsPerUnit;

        #region IConfigData implementation

        public string GetTableName () {
            return "game_config";
        }

        public string GetId () {
            return id;
        }

        /// <summary>
        /// Lists only the id, the five UI fields and chaseDuration; physics, revive and scoring
        /// values do not appear in the log output.
        /// </summary>
        public override string ToString ()
        {
            return string.Format ("[GameConfigData: id={0}, uiShineDuration={1}, uiShineRotationSpeed={2}, uiProgressSpeed={3}, uiPowerupDuration={4}, uiCountDownStartScale={5},chaseDuration={6}]",
                id, uiShineDuration, uiShineRotationSpeed, uiProgressSpeed, uiPowerupDuration, uiCountDownStartScale,chaseDuration);
        }

        public string ToLogString() {
            return ToString();
        }



        /// <summary>
        /// Copies all 19 fields one by one; since each is a number or a string, the clone shares no
        /// mutable state with the source, and any field added to the class has to be added here
        /// too.
        /// </summary>
        public IConfigData Clone()
        {
            return new GameConfigData()
            {
                id = id, 

                uiShineDuration = uiShineDuration,
                uiShineRotationSpeed = uiShineRotationSpeed,
                uiProgressSpeed = uiProgressSpeed,
                uiPowerupDuration = uiPowerupDuration,
                uiCountDownStartScale = uiCountDownStartScale,

                chaseDuration = chaseDuration,
                maxReviveCount = maxReviveCount,
                reviveCostMultiplier = reviveCostMultiplier,
                pointsPerUnit = pointsPerUnit,
                reviveDuration = reviveDuration,

                gravity = gravity,
                magnetRadius = magnetRadius,
                magnetForce = magnetForce,
                bubbleBounceHeight = bubbleBounceHeight,
                bubbleBounceDuration = bubbleBounceDuration,
                bubbleCoinWaitTime = bubbleCoinWaitTime,
                shoesJumpHeightModifier = shoesJumpHeightModifier,
                shoesJumpDurationModifier = shoesJumpDurationModifier,
            };
        }

        /// <summary>
        /// Unlike the fan bonus and map configs, this table reports itself as not a blob.
        /// </summary>
        public bool IsBlob()
        {
            return false;
        }

        #endregion
    }

    public class GameConfigModel : ConfigModel<GameConfigData> {

        /// <summary>
        /// Returns the id of the first entry straight from inside the loop, or an empty string when
        /// the list is empty.
        /// </summary>
        private string GetDefaultId () {
            var configs = _configs as List<GameConfigData>;
            foreach (var config in configs) {
                // We should have just 1 config
                return config.GetId ();
            }
            return string.Empty;
        }

        public float uiShineDuration {
            get {
                return _configs.FirstOrDefault (i => i.GetId () == GetDefaultId ()).uiShineDuration;
            }
        }

        public float uiShineRotationSpeed {
            get {
                return _configs.FirstOrDefault (i => i.GetId () == GetDefaultId ()).uiShineRotationSpeed;
            }
        }

        public float uiProgressSpeed {
            get {
                return _configs.FirstOrDefault (i => i.GetId () == GetDefaultId ()).uiProgressSpeed;
            }
        }

        public float uiPowerupDuration {
            get {
                return _configs.FirstOrDefault (i => i.GetId () == GetDefaultId ()).uiPowerupDuration;
            }
        }

        public float uiCountDownStartScale {
            get {
                return _configs.FirstOrDefault (i => i.GetId () == GetDefaultId()).uiCountDownStartScale;
            }
        }

		/// <summary>
		/// Reads the stored gravity, which is 0.25 on a config whose field was never assigned.
		/// </summary>
		public float gravity {
			get
			{
				return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).gravity;
			}
		}

		public float chaseDuration {
			get {
				return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).chaseDuration;
			}
		}

		public int maxReviveCount {
			get {
				return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).maxReviveCount;
			}
		}

		public int reviveCostMultiplier { 
			get {
				return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).reviveCostMultiplier;
			}
		}

		public int pointsPerUnit
		{
			get
			{
				return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).pointsPerUnit;
			}
		}

		public float reviveDuration
		{
			get
			{
				return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).reviveDuration;
			}
		}

        /// <summary>
        /// Has no initializer, so a config that never assigns it reports 0.
        /// </summary>
        public float bubbleBounceHeight {
            get
            {
                return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).bubbleBounceHeight;
            }
        }

        public float bubbleBounceDuration {
            get
            {
                return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).bubbleBounceDuration;
            }
        }

        public float shoesJumpHeightModifier {
            get
            {
                return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).shoesJumpHeightModifier;
            }
        }

        public float shoesJumpDurationModifier {
            get
            {
                return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).shoesJumpDurationModifier;
            }
        }

        public float magnetRadius {
            get
            {
                return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).magnetRadius;
            }
        }

        public float bubbleCoinWaitTime {
            get
            {
                return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).bubbleCoinWaitTime;
            }
        }

        public float magnetForce {
            get
            {
                return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).magnetForce;
            }
        }
    }
}
