/*
 * Reads map data for the level map: the star count of a level from level progress, and from map
 * config the gate spacing, the stars each gate needs, and the pairs of level index and name.
 */
namespace TabTale.RunnerCore.HollywoodRush
{
		using UnityEngine;
		using System.Collections.Generic;
	using TabTale;

	public class MapLevelsManager: GameView {
	
		[Inject]
		public LevelStateModel levelStateModel { get; set; }

		[Inject]
		public MapConfigModel mapConfigModel { get; set; }
		
		protected override void Start() {
			base.Start();
		}

		/// <summary>
		/// Returns -1 when the level has no stars progress entry, which keeps it distinct from 0
		/// stars.
		/// </summary>
		public int levelStars(string levelID)
		{
			GameElementData stars = levelStateModel.GetLevelProgress(levelID, Objective.ProgressType.OBJECTIVE_STARS);
			if (null == stars) 
			{
				return -1;
			}

			return stars.value;
		}
	
		public int gateAfterEveryXLevels()
		{
			return mapConfigModel.gateAfterEveryXLevels;
		}

		/// <summary>
		/// Returns -1 when no requirements are configured; gateIndex must lie inside the array.
		/// </summary>
		public int starsRequiredForGate(int gateIndex)
		{
			int[] starsRequiredForGates = mapConfigModel.starsRequiredToUnlockEachGate;
			if (null == starsRequiredForGates)
			{
				return -1;
			}

			return starsRequiredForGates[gateIndex];
		}

		/// <summary>
		/// Linear search over the pairs: a missing list gives an empty string, and no matching
		/// index gives null.
		/// </summary>
		public string levelName(int levelIndex)
		{
			List<Pair<int,string>> levelNames = mapConfigModel.levelStringNames;
			if (null == levelNames)
			{
				return string.Empty;
			}

			foreach (var levelNameData in levelNames)
			{
				if (levelNameData.First == levelIndex)
				{
					return levelNameData.Second;
				}
			}

			return null;
		}

		/// <summary>
		/// Reverse lookup by name; returns -1 both when the list is missing and when no pair has
		/// this name.
		/// </summary>
		public int levelIndex(string levelName)
		{
			List<Pair<int,string>> levelNames = mapConfigModel.levelStringNames;
			if (null == levelNames)
			{
				return -1;
			}

			foreach (var levelNameData in levelNames)
			{
				if (levelNameData.Second == levelName)
				{
					return levelNameData.First;
				}
			}

			return -1;
		}

	}
}
