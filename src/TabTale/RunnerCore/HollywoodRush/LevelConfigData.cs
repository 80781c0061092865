/*
 * Holds the per-level tuning data that is loaded as a config table. It covers speed and speed-up
 * settings, zones, spawn cooldowns for spikes, powerups, hard currency and tourists, the level
 * objective, and segment groups and tips. LevelConfigData implements IConfigData, so it names its
 * table, reports its id and deep-copies itself through Clone. Clone relies on
 * ObjectiveDescription.CopyFromOther, SegmentGroup.Clone and WeightedItem.Clone for the nested
 * parts. LevelConfigModel looks levels up in the loaded collection by id or by display name.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class ObjectiveDescription
	{
		public enum Type
		{
			NONE,
			RUN,
			COLLECT_COINS,
			USE_POWERUP,
			JUMP_OVER_OBSTACLE,
			SLIDE_UNDER_OBSTACLE,
			COLLECT_COINS_USING_POWERUP,
			GET_SCORE_MULTIPLIER,
			DURATION,
			CHASED,
			COLLECT_BOX,
			COLLECT_EDGAR,
			USE_ANY_POWERUP
		}
		
		public Type type;
		public Powerup.Type powerupType;
		public PlayerState requiredState;
		public int oneStarAmount;
		public int twoStarAmount;
		public int threeStarAmount;
		public string displayName = string.Empty;
		public string description = string.Empty;
		
		/// <summary>
		/// Copies every field of other into this instance in place, so a holder that already owns
		/// an instance gets the values without swapping its reference; LevelConfigData.Clone uses
		/// it this way for its objective. A null other throws NullReferenceException.
		/// </summary>
		public void CopyFromOther(ObjectiveDescription other)
		{
			this.type = other.type;
			this.powerupType = other.powerupType;
			this.requiredState = other.requiredState;
			this.oneStarAmount = other.oneStarAmount;
			this.twoStarAmount = other.twoStarAmount;
			this.threeStarAmount = other.threeStarAmount;
			this.displayName = other.displayName;
			this.description = other.description;
		}
	}
	
	public class SegmentGroup
	{
		public enum SegmentGroupUsageType
		{
			ADD_TO_OTHER_SEGMENTS,
			ONLY_SEGMENTS_IN_THIS_GROUP
		}
		
		public enum SegmentOrderingType
		{
			RANDOM_FROM_GROUP,
			EXACT_ORDER_FROM_GROUP
		}
		
		public SegmentOrderingType segmentOrderingType;
		public SegmentGroupUsageType segmentGroupUsageType = SegmentGroupUsageType.ONLY_SEGMENTS_IN_THIS_GROUP;
		public Range timeUntilGroupIsValid = new Range(0.0f, 0.0f);
		public List<string> segmentNames = new List<string>();
		
		/// <summary>
		/// segmentNames goes into a new list, so adding or removing names on the clone leaves the
		/// source group's list untouched; the strings themselves are immutable, so sharing them
		/// cannot leak edits.
		/// </summary>
		public SegmentGroup Clone()
		{
			return new SegmentGroup()
			{
				segmentOrderingType = segmentOrderingType,
				segmentGroupUsageType = segmentGroupUsageType,
				timeUntilGroupIsValid = timeUntilGroupIsValid,
				segmentNames = new List<string>(segmentNames)
			};
		}
	}
	
	public class LevelConfigData : IConfigData
	{
		//general parameters
			public string id;
			public string displayName;
			public bool speedUp;
			public Range speedRange;
			public float speedUpStep;
			public float acceleration;
			public float speedUpCooldown;
			public float cooldownAddition = 5.0f;
			public TrackSegmentZone startingZone;
			public List<TrackSegmentZone> availableZones = new List<TrackSegmentZone>();
			public Range zoneChangeRange;
			
	 		//creatures
			public Range initialSpikeCooldownRange;
			public Range spikeCooldownRange;
		
			//powerup
			public float initialPowerupCooldown;
			public Range powerupCooldownRange;
			public List<WeightedItem> powerupChances = new List<WeightedItem>();
		
			//hard currency generation
			public float initialHardCurrencyCooldown;
			public Range hardCurrencyCooldownRange;
			public float hardCurrencySpawnChance = 0;
		
			public ObjectiveDescription objective = new ObjectiveDescription();
		
			public float initialTouristCooldown;
			public Range touristCooldownRange = Range.clamp01;
			public float touristSpawnChance = 1f;
	
			//track segment disribution
			public TrackSegmentDescription.Tag trackSegmentTags;	
		
			public List<SegmentGroup> segmentGroups = new List<SegmentGroup>();
			public List<string> tips = new List<string>();
		
		public string GetTableName()
		{
			return "level_config";
		}
	
		public string GetId()
		{
            return id;
		}
	
		public bool IsBlob()
		{
			return true;
		}	

		/// <summary>
		/// Builds a fresh LevelConfigData and copies every field: plain and Range values are
		/// assigned, while each list gets a new list instance. Powerup chances and segment groups
		/// are copied element by element through their own Clone, and the objective is filled
		/// through CopyFromOther, so editing the clone's lists or objective does not touch this
		/// instance. A field added to the class must be copied here too, or clones keep its default
		/// value.
		/// </summary>
		public IConfigData Clone()
		{
			LevelConfigData clone = new LevelConfigData();
		
			clone.id = id;
			clone.displayName = displayName;
			clone.trackSegmentTags = trackSegmentTags;

			
			clone.speedUp = speedUp;
			clone.speedRange = speedRange;
			clone.speedUpStep = speedUpStep;
			clone.acceleration = acceleration;
			clone.speedUpCooldown = speedUpCooldown;
		
			clone.startingZone = startingZone;
			// AddRange fills the clone's own list instead of assigning the reference, so changing
			// the clone's zones leaves this list unchanged.
			clone.availableZones.AddRange(availableZones);
			clone.zoneChangeRange = zoneChangeRange;
		
			clone.initialSpikeCooldownRange = initialSpikeCooldownRange;
			clone.spikeCooldownRange = spikeCooldownRange;
		
			clone.initialPowerupCooldown = initialPowerupCooldown;
			clone.powerupCooldownRange = powerupCooldownRange;
			
			for (int i = 0, count = powerupChances.Count; i < count; ++i)
			{
				clone.powerupChances.Add(powerupChances[i].Clone());
			}
		
			clone.initialHardCurrencyCooldown = initialHardCurrencyCooldown;
			clone.hardCurrencyCooldownRange = hardCurrencyCooldownRange;
	
			clone.hardCurrencySpawnChance = hardCurrencySpawnChance;
			
			//objectives
			clone.objective.CopyFromOther(objective);
			
			clone.initialTouristCooldown = initialTouristCooldown;
			clone.touristCooldownRange = touristCooldownRange;
			clone.touristSpawnChance = touristSpawnChance;

			clone.cooldownAddition = cooldownAddition;
		
			//track segment disribution
			for (int i = 0, count = segmentGroups.Count; i < count; ++i)
			{
				clone.segmentGroups.Add(segmentGroups[i].Clone());
			}
		
			clone.tips = new List<string>(tips);

			return clone;
		}
	
		public string ToLogString()
		{
			return "LevelConfigData: id:" + id;
		}	
	}

	public class LevelConfigModel : ConfigModel<LevelConfigData>
	{	
		public LevelConfigModel()
		{
		}

		public List<LevelConfigData> GetAllTrackLevelConfigs()
		{
			// The as cast returns the model's own list, not a copy, or null when the stored
			// collection is not a List<LevelConfigData>.
			return _configs as List<LevelConfigData>;
		}

		public LevelConfigData GetLevelConfigById(string id)
		{
			// Returns the first config whose id matches by ordinal string equality, or null when
			// none matches; with duplicate ids, only the first one can be found.
			return _configs.FirstOrDefault(x => x.id == id);
		}
	
		public int GetNumberOfLevels()
		{
			return _configs.Count();
		}

		public LevelConfigData GetLevelConfigByDisplayName(string displayName)
		{
			// Same first-match rule as the id lookup: null when no display name matches, and only
			// the first of several equal names is found.
			return _configs.FirstOrDefault(x => x.displayName == displayName);
		}	
	}	
}
