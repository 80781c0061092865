/*
 * Describes scenery sets. Each ScenerySetConfigData names a zone and lists the track tiles and
 * props that belong to it, each given by prefab name plus local position, rotation and scale.
 * Clone deep-copies both lists element by element through each description's own Clone.
 * ScenerySetConfigModel serves lookups from the loaded configs and can build a dictionary of them
 * through Organize.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class PropDescription
	{
		public string prefabName = string.Empty;
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		
		public PropDescription Clone()
		{
			return new PropDescription()
			{
				prefabName = prefabName,
				localPosition = localPosition,
				localRotation = localRotation,
				localScale = localScale
			};
		}		
	}

	public class TrackTileDescription
	{
		public string prefabName = string.Empty;
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localRotation = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		
		public TrackTileDescription Clone()
		{
			return new TrackTileDescription()
			{
				prefabName = prefabName,
				localPosition = localPosition,
				localRotation = localRotation,
				localScale = localScale
			};
		}
	}
	
	public class ScenerySetConfigData : IConfigData
	{
		//general parameters
		public string id;
		public string name = string.Empty;
		public TrackSegmentZone zone;
		
		public List<TrackTileDescription> trackTileDescriptions = new List<TrackTileDescription>();
		public List<PropDescription> propDescriptions = new List<PropDescription>();
		
		public string GetTableName()
		{
			return "scenery_set_config";
		}
		
		public string GetId()
		{
			return id;
		}
		
		public bool IsBlob()
		{
			return true;
		}

		public IConfigData Clone()
		{
			var clone = new ScenerySetConfigData();
			
			clone.id = id;
			clone.name = name;
			clone.zone = zone;
			
			int count = trackTileDescriptions.Count;
			for (int i = 0; i < count; ++i)
			{
				clone.trackTileDescriptions.Add(trackTileDescriptions[i].Clone());	
			}
		
			count = propDescriptions.Count;
			for (int i = 0; i < count; ++i)
			{
				clone.propDescriptions.Add(propDescriptions[i].Clone());	
			}
			
			return clone;
		}
		
		public string ToLogString()
		{
			return "ScenerySetConfigData: id:" + id;
		}	
	}
	
	public class ScenerySetConfigModel : ConfigModel<ScenerySetConfigData>
	{	
		/// <summary>
		/// Filled only by Organize, and keyed by each config's id rather than its name field.
		/// </summary>
		public Dictionary<string, ScenerySetConfigData> nameToSceneryConfig = new Dictionary<string, ScenerySetConfigData>();	
	
		public ScenerySetConfigModel()
		{
		}

		public List<ScenerySetConfigData> GetAllTrackSegmentConfigs()
		{
			return _configs as List<ScenerySetConfigData>;
		}
		
		public ScenerySetConfigData GetTrackSegmentConfigById(string id)
		{
			return _configs.FirstOrDefault(x => x.id == id);
		}	
		
		public void Organize(bool forceOrganization = false)
		{
			// Returns early once the dictionary holds anything, so configs added or changed later
			// are not picked up unless forceOrganization is true. With no configs the dictionary
			// stays empty, and every later call rebuilds it again.
			if (nameToSceneryConfig.Count > 0 && !forceOrganization)
			{
				return;
			}
		
			nameToSceneryConfig.Clear();
		
			var configs = _configs as List<ScenerySetConfigData>;
			for (int i = 0; i < configs.Count; ++i)
			{
				var config = configs[i];
				// Uses indexer assignment rather than Add, so a duplicate id overwrites the
				// earlier entry instead of throwing.
				nameToSceneryConfig[config.id] = config;
			}	
		}
	}
}
