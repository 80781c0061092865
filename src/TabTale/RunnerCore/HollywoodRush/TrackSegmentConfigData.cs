/*
 * Defines how a track segment is authored and stored. That covers its general parameters (zone,
 * length, difficulty range, type, wait cycle length and tags), its placed obstacles and pickups,
 * its spawners for powerups, hard currency and coin arcs, and the scenery sets it accepts, each
 * with a length. TrackSegmentConfigData deep-copies all of these in Clone and can check its
 * scenery sets by name or by length. TrackSegmentConfigModel holds the loaded configs and, through
 * Organize, builds lookup tables by id, by segment type, and by zone then type. These tables are
 * snapshots and do not follow later deletes or additions until Organize is forced.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class TrackSegmentDescription
	{
		/// <summary>
		/// Bit flags, so values combine: JUMPING | SIDE_STEP is 5, and a test such as (tags &amp;
		/// Tag.MOVING) != 0 checks one bit; NONE is 0 and passes no bit test.
		/// </summary>
		[Flags]
		public enum Tag
		{
			NONE = 0,
			JUMPING = 1,
			ROLLING = 2,
			SIDE_STEP = 4,
			MOVING = 8,
			PLATFORMS = 16,
			BOUNCY = 32,
			SPECIAL = 64
		}
				
		public TrackSegmentZone zone;
		
		public int length;
		
		public string name = string.Empty;
		public float minDifficulty = 1;
		public float maxDifficulty = 1;
		public TrackSegmentType segmentType;
		/// <summary>
		/// Copied into TrackSegmentState.waitCycle when a state is created and again each time the
		/// state is used.
		/// </summary>
		public int waitCycleLength = 2;
		public Tag tags;
		
		/// <summary>
		/// Copies all fields in place; TrackSegmentConfigData.Clone uses it to fill the clone's own
		/// generalParameters instance.
		/// </summary>
		public void CopyFom(TrackSegmentDescription other)
		{
			this.name = other.name;
			this.zone = other.zone;
			this.length = other.length;
			this.minDifficulty = other.minDifficulty;
			this.maxDifficulty = other.maxDifficulty;
			this.segmentType = other.segmentType;
			this.waitCycleLength = other.waitCycleLength;
			this.tags = other.tags;
		}
	}

	public class TrackObjectDescription
	{
		public string prefabName = string.Empty;
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		public int luid = -1;
		
		public TrackObjectDescription Clone()
		{
			return new TrackObjectDescription()
			{
				luid = luid,
				prefabName = prefabName,
				localPosition = localPosition,
				localScale = localScale,
				localRotation = localRotation
			};
		}		
	}

	public class SpawnerDescription
	{
		public AbsoluteMarker.SpawnItem item;
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public int luid = -1;

		public SpawnerDescription Clone()
		{
			return new SpawnerDescription()
			{
				luid = luid,
				localPosition = localPosition,
				localRotation = localRotation,
				item = item
			};
		}
	}

	public class TrackSegmentConfigData : IConfigData
	{
		//general parameters
		public string id;
		public TrackSegmentDescription generalParameters = new TrackSegmentDescription();
		public List<TrackObjectDescription> obstacleDescriptions = new List<TrackObjectDescription>();
	
		/// <summary>
		/// Each pair holds a scenery set name in First and a length in Second;
		/// AreScenerySetsOfCorrectLength expects Second to equal generalParameters.length.
		/// </summary>
		public List<Pair<string, int>> acceptableScenerySets = new List<Pair<string, int>>();

		public List<TrackObjectDescription> pickupDescriptions = new List<TrackObjectDescription>();
		public List<SpawnerDescription> powerupDescriptions = new List<SpawnerDescription>();
		public List<SpawnerDescription> hardCurrencyDescriptions = new List<SpawnerDescription>();
		public List<SpawnerDescription> coinArcDescriptions = new List<SpawnerDescription>();

		public int lastLuid = -1;

		public TrackSegmentConfigData()
		{
		}
		
		public string GetTableName()
		{
			return "track_segment_config";
		}
		
		public bool IsBlob()
		{
			return true;
		}

		public string GetId()
		{
			return id;
		}
		
		/// <summary>
		/// Every object list is rebuilt element by element through the element's own Clone, and
		/// generalParameters is filled through CopyFom, so the clone can be edited without changing
		/// this config.
		/// </summary>
		public IConfigData Clone()
		{
			var clone = new TrackSegmentConfigData();
			
			clone.id = id;
			clone.generalParameters.CopyFom(generalParameters);
			
			int count = obstacleDescriptions.Count;
			for (int i=0; i<count; ++i)
			{
				clone.obstacleDescriptions.Add(obstacleDescriptions[i].Clone());	
			}
		
			// The pairs are added as they are, not cloned; only the list itself is new.
			clone.acceptableScenerySets.AddRange(acceptableScenerySets);

			count = pickupDescriptions.Count;
			for (int i = 0; i < count; ++i)
			{
				clone.pickupDescriptions.Add(pickupDescriptions[i].Clone());
			}

			count = powerupDescriptions.Count;
			for (int i = 0; i < count; ++i)
			{
				clone.powerupDescriptions.Add(powerupDescriptions[i].Clone());
			}

			count = hardCurrencyDescriptions.Count;
			for (int i = 0; i < count; ++i)
			{
				clone.hardCurrencyDescriptions.Add(hardCurrencyDescriptions[i].Clone());
			}

			count = coinArcDescriptions.Count;
			for (int i = 0; i < count; ++i)
			{
				clone.coinArcDescriptions.Add(coinArcDescriptions[i].Clone());
			}

			clone.lastLuid = lastLuid;
			
			return clone;
		}
		
		public string ToLogString()
		{
			return "TrackSegmentConfigData: id:" + id;
		}		

		/// <summary>
		/// Linear search comparing First by ordinal string equality; returns false for an empty
		/// list.
		/// </summary>
		public bool HasScenerySet(string scenerySetName)
		{
			for (int i = 0, count = acceptableScenerySets.Count; i < count; ++i)
			{
				var scenerySet = acceptableScenerySets[i];
				if (scenerySet.First == scenerySetName)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true only when every pair's length equals the segment length, and also when the
		/// list is empty. For example, with length 3, the sets (a, 3) and (b, 2) return false at
		/// the second pair.
		/// </summary>
		public bool AreScenerySetsOfCorrectLength()
		{
			for (int i = 0, count = acceptableScenerySets.Count; i < count; ++i)
			{
				var scenerySet = acceptableScenerySets[i];
				if (scenerySet.Second != generalParameters.length)
				{
					return false;
				}
			}
			return true;
		}
	}	
	
	public class TrackSegmentConfigModel : ConfigModel<TrackSegmentConfigData>
	{
		protected bool organized = false;
		/// <summary>
		/// The initial capacities of 6 and 3 only pre-size the dictionaries; they do not limit how
		/// many types or zones can be stored.
		/// </summary>
		public Dictionary<TrackSegmentType, List<TrackSegmentConfigData>> trackTypeToConfigs = new Dictionary<TrackSegmentType, List<TrackSegmentConfigData>>(6);	
		
		//track segment configs organized by zone and type
		public Dictionary<TrackSegmentZone, Dictionary<TrackSegmentType, List<TrackSegmentConfigData>>> segmentsByZoneAndType = new Dictionary<TrackSegmentZone, Dictionary<TrackSegmentType, List<TrackSegmentConfigData>>>(3);
		public Dictionary<string, TrackSegmentConfigData> nameToTrackSegmentConfig = new Dictionary<string, TrackSegmentConfigData>();
		
		public TrackSegmentConfigModel()
		{			
		}

		public List<TrackSegmentConfigData> GetAllTrackSegmentConfigs()
		{
			return _configs as List<TrackSegmentConfigData>;
		}
		
		public TrackSegmentConfigData GetTrackSegmentConfigById(string id)
		{
			return _configs.FirstOrDefault(x => x.id == id);
		}	

		public void DeleteTrackSegmentConfigById(string id)
		{
			// When no config has this id, the lookup yields null and that null is passed to
			// Remove. The organized tables keep a deleted config until Organize(true) runs.
			var trackSegment = GetTrackSegmentConfigById(id);
			_configs.Remove(trackSegment);
		}
		
		public void Organize(bool forceOrganization = false)
		{
			// The guard checks only trackTypeToConfigs, so once any config has been organized,
			// later calls do nothing until forceOrganization is true. All three tables are cleared
			// together before rebuilding so they stay consistent with one another.
			if (trackTypeToConfigs.Count > 0 && !forceOrganization)
			{
				return;
			}
			
			nameToTrackSegmentConfig.Clear();
			trackTypeToConfigs.Clear();
		
			segmentsByZoneAndType.Clear();
		
			var configs = _configs as List<TrackSegmentConfigData>;
			for (int i = 0, conutCounfigs = configs.Count; i < conutCounfigs; ++i)
			{
				var config = configs[i];
		
				// With duplicate ids, the later config overwrites the earlier one in this table,
				// yet both still land in the type lists below.
				nameToTrackSegmentConfig[config.id] = config;

				//organize by type
				List<TrackSegmentConfigData> configsOfCurrentType = null;
				if (!trackTypeToConfigs.TryGetValue(config.generalParameters.segmentType, out configsOfCurrentType))
				{
					configsOfCurrentType = new List<TrackSegmentConfigData>();
					trackTypeToConfigs[config.generalParameters.segmentType] = configsOfCurrentType;
				}
				configsOfCurrentType.Add(config);

				//organize by zone and by type
				Dictionary<TrackSegmentType, List<TrackSegmentConfigData>> configsInCurrentZone = null;
				if (!segmentsByZoneAndType.TryGetValue(config.generalParameters.zone, out configsInCurrentZone))
				{
					configsInCurrentZone = new Dictionary<TrackSegmentType, List<TrackSegmentConfigData>>();
					segmentsByZoneAndType[config.generalParameters.zone] = configsInCurrentZone;	
				}
				
				// configsOfCurrentType is reused here: TryGetValue overwrites it, so the config
				// goes into the zone-and-type list, which is a different list from the one filled
				// above. Each config therefore appears once in trackTypeToConfigs and once under
				// its zone.
				if (!configsInCurrentZone.TryGetValue(config.generalParameters.segmentType, out configsOfCurrentType))
				{
					configsOfCurrentType = new List<TrackSegmentConfigData>(10);	
					configsInCurrentZone[config.generalParameters.segmentType] = configsOfCurrentType;
				}
				configsOfCurrentType.Add(config);
			}	
		}
	}	
}
