/*
 * Wraps the saved player state with queries and updates for unlocked items, gates, mystery boxes,
 * tutorial flags and fame progression. Mutating methods change _data and then call Save. Fame
 * progress is measured against the map config's fameLevels thresholds, indexed by the current fame
 * level. Each gate unlock or fame level-up raises the base multiplier by an increment read from
 * the general parameters. IntPair is a mutable pair of ints used for per-gate star counts.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class IntPair
{
	public int First;
	public int Second;
	
	public IntPair(int first, int second)
	{
		First = first;
		Second = second;
	}

	public IntPair() {

	}
}

namespace TabTale.RunnerCore.HollywoodRush {
	public class PlayerStateModel : StateModel<PlayerStateData> {


		[Inject] public LevelStateModel levelStateModel{get;set;}
		[Inject] public MapConfigModel mapConfigModel{get;set;}
		[Inject] public GameConfigModel gameConfig {get;set;}
		[Inject] public GeneralParameterConfigModel generalParams { get; set; }

		public PlayerStateModel() : base() {	
		}

		#region Item Unlocked List
		/// <summary>
		/// Gets the unlocked items list.
		/// </summary>
		/// <returns>The unlocked items list.</returns>
		public List<ItemData> GetUnlockedItemsList() {
			return _data.unlockedItemsList;
		}

		public ItemData GetUnlockedItemByConfigID(string itemConfigId) {
			return _data.unlockedItemsList.FirstOrDefault(x => x.itemConfigId == itemConfigId);
		}

		/// <summary>
		/// Reads the increment with 0.5 as fallback, so from 1.0 one call gives 1.5. It saves on
		/// its own, so callers that save afterward write twice.
		/// </summary>
		public float IncreaseBaseMultiplier() {
			float toAdd = generalParams.GetFloat("BaseMultiplierIncrement", 0.5f);
			_data.baseMultiplier += toAdd;
			Save ();

			return _data.baseMultiplier;
		}

		public float GetBaseMultiplier() {
			return _data.baseMultiplier;
		}

		/// <summary>
		/// Appends without checking for an existing entry, so unlocking the same id twice adds two
		/// records with quantity 1 each; GetUnlockedItemByConfigID then returns the first.
		/// </summary>
		public void AddItemToUnlockedList (string itemConfigId, string category = "") {
			ItemData itemData = new ItemData ();
			itemData.itemConfigId = itemConfigId;
			itemData.quantity = 1;
			itemData.category = category;
			_data.unlockedItemsList.Add (itemData);
			Save ();
		}
		#endregion

		#region Unlocking / Unlocked Gates

		public bool IsGateUnlockedWithEdgar(int index) {
			foreach (int gateIndex in _data.gatesUnlockedWithEdgar) {
				if (gateIndex == index)
					return true;
			}
			return false;
		}

		public void SetGateUnlockedWithEdgar(int index) {
			_data.gatesUnlockedWithEdgar.Add (index);
			Save ();
		}

		public bool IsGateReachedButLockedNoStars(int index) {
			foreach (int gateIndex in _data.gatesReachedButLockedNoStars) {
				if (gateIndex == index)
					return true;
			}
			return false;
		}

		public void SetGateReachedButLockedNoStars(int index) {
			_data.gatesReachedButLockedNoStars.Add (index);
			Save ();
		}

		#endregion

		#region Unlocking / Unlocked Mystery Boxes

		public bool IsMysteryBoxOpened(int index) {
			foreach (int boxIndex in _data.mysteryBoxesCollected) {
				if (boxIndex == index)
					return true;
			}
			return false;
		}

		public void SetMysteryBoxOpened(int index) {
			_data.mysteryBoxesCollected.Add (index);
			Save ();
		}

		#endregion

		#region Edgar Gate

		public void setDayEdgarVideoWatched(int dayOfYear) {
			_data.dayOfYearLastVideoEdgar = dayOfYear;
			Save ();
		}
		
		public bool isEdgarVideoUsedToday(int dayOfYear) {
			return _data.dayOfYearLastVideoEdgar == dayOfYear;
		}
		
		/// <summary>
		/// Gates count as unlocked as a prefix: any index up to lastUnlockedGateIndex passes, and
		/// since that field starts at 0, gate 0 passes from the start.
		/// </summary>
		public bool isGateAlreadyUnlocked(int index) {
			if (index <= _data.lastUnlockedGateIndex) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Only moves the index forward, so unlocking gate 5 then gate 3 leaves it at 5 and raises
		/// the multiplier once.
		/// </summary>
		public void unlockGate(int index) {
			if (index > _data.lastUnlockedGateIndex) {
				_data.lastUnlockedGateIndex = index;
				IncreaseBaseMultiplier ();
				Save();
			}
		}

		#endregion
		
		public void setLastStartedLevel(int index) {
			_data.lastStartedLevel = index;
			Save ();
		}
		
		/// <summary>
		/// Maps a stored value of 0 or less to -1.
		/// </summary>
		public int lastStartedLevel() {
			if(_data.lastStartedLevel > 0) {
				return _data.lastStartedLevel;
			}
			return -1;
		}
		
		/// <summary>
		/// Keeps the highest star count per gate. With (2,1) stored, gate 2 with 3 stars updates it
		/// to (2,3), while 0 stars leaves it; an unknown gate gets a new pair.
		/// </summary>
		public void setGateAnimationDone(int gateIndex, int stars) {
			if (null == _data.gateAnimationsDone) {
				_data.gateAnimationsDone = new List<IntPair>();
			}

			bool foundPair = false;
			foreach (IntPair someOtherPair in _data.gateAnimationsDone) {
				if (someOtherPair.First == gateIndex) {
					if (stars > someOtherPair.Second) {
						someOtherPair.Second = stars;
					}
					foundPair = true;
				}
			}

			if (!foundPair) {
				IntPair pair = new IntPair (gateIndex, stars);
				_data.gateAnimationsDone.Add (pair);
			}

			Save ();
		}
		
		public int starsForGateAnimation(int gateIndex) {
			if (null != _data.gateAnimationsDone) {
				foreach (IntPair pair in _data.gateAnimationsDone) {
					if (pair.First == gateIndex) {
						return pair.Second;
					}
				}
			}
			
			return -1;
		}
		
		public bool IsFacebookLoginRewardCollected() {
			return _data.isFacebookLoginRewardCollected;
		}
		
		public void SetFacebookLoginRewardCollected() {
			_data.isFacebookLoginRewardCollected = true;
			Save ();
		}
		
		public void SetReviewRewardCollected(bool isCollected) {
			_data.isReviewRewardCollected = isCollected;
			Save ();
		}
		
		public int GetLevelStars(string levelID) {
			GameElementData progress = levelStateModel.GetLevelProgress (levelID, Objective.ProgressType.OBJECTIVE_STARS);
			if(null == progress) {
				return -1;
			}
			
			return progress.value;
		}
		
		/// <summary>
		/// Counts levels 1 through 49 that have at least one star rather than finding an index: if
		/// only levels 1, 2 and 4 have stars, the result is 3.
		/// </summary>
		public int IndexOfLastLevelFinish() {
			int levelsCounter = 0;
			for (int currentLevelIndex = 1; currentLevelIndex < 50; ++currentLevelIndex) {
				if(GetLevelStars(mapConfigModel.GetLevelName(currentLevelIndex)) > 0) {
					levelsCounter++;
				}
			}
			return levelsCounter;
		}
		
		public bool finishedTutorialLevelOne {
			get{ return _data.tutorialLevel1; }
			set{ _data.tutorialLevel1 = value;
				Save();
			}
		}

		public bool finishedTutorialLevelTwo {
			get{ return _data.tutorialLevel2; }
			set{ _data.tutorialLevel2 = value;
				Save();
			}
		}

		public bool finishedTutorialLevelFour {
			get{ return _data.tutorialLevel4; }
			set{ _data.tutorialLevel4 = value;
				Save();
			}
		}

		#region Fame Level

		public int fameLevel {
			get { return _data.fameLevel; }
		}

		public int prevFameLevel {
			get { return _data.prevFameLevel; }
		}

		public int prevFamePoints {
			get { return _data.prevFamePoints; }
		}

		public int famePoints {
			get { return _data.famePoints; }
		}

		public int FameLevelUp () {
			_data.fameLevel++;
			_data.famePoints = 0;
			IncreaseBaseMultiplier ();
			Save ();
			return _data.fameLevel;
		}
		
		/// <summary>
		/// Remainder is points minus the threshold at fameLevels[fameLevel]; with thresholds
		/// [0,100,250] at level 1, 130 points give 30 and true, 80 give -20 and false.
		/// </summary>
		public bool CheckFamePoints (int currentFamePoints, out int remainder) {
			remainder = currentFamePoints - mapConfigModel.fameLevels[_data.fameLevel];
			if (remainder >= 0) {
				return true;
			}
			return false;
			
		}

		/// <summary>
		/// Determines if fameLevel up, returns remainder
		/// </summary>
		/// <returns>The remainder.</returns>
		/// <param name="collectedFamePoints">Currently collected fame points</param>
		public int IncreaseFamePoints (int collectedFamePoints) {
			// Adds points only while below the top level, then levels up repeatedly while the
			// total covers the next threshold. With thresholds [0,100,250], level 1 and 50 points,
			// collecting 80 gives 130, which levels up to 2 with 30 left. It then stops since 30
			// is short of 250, and returns -220. At the top level the points are not added and 0
			// is returned.
			_data.prevFamePoints = _data.famePoints;
			int remainder = 0;
			if(shouldLevelUp) {
				_data.famePoints += collectedFamePoints;
				while (remainder >= 0 && shouldLevelUp) {
					if (CheckFamePoints (_data.famePoints , out remainder )) {
						FameLevelUp ();
						_data.famePoints = remainder;
					} else {
						// A failed check leaves remainder negative, so the loop ends on its next
						// test.
						continue;
					}
				}
			}
			Save ();
			return remainder;
		}

		/// <summary>
		/// Checks if the player has leveled up since the last check
		/// </summary>
		/// <returns>The fame levels reached since the last check</returns>
		public int [] CheckIfLeveledUp () {
			// With prevFameLevel 2 and fameLevel 4 this returns [3,4] and moves prevFameLevel to
			// 4, so a second call returns an empty array.
			int levelsUp = _data.fameLevel - _data.prevFameLevel;
			int[] arrayToReturn;
			if (levelsUp > 0) {
				arrayToReturn = new int[levelsUp];
				for (int i = 0; i < levelsUp; ++i) {
					arrayToReturn[i] = (i + 1) + _data.prevFameLevel;
				}
				_data.prevFameLevel = _data.fameLevel;
				Save ();
			} else {
				arrayToReturn = new int [0];
			}
			return arrayToReturn;
		}
		
		public bool shouldLevelUp
		{
			// With three thresholds, levels 1 and 2 can still rise and level 3 is the last, so the
			// array holds one more entry than the highest level that can level up.
			get { return _data.fameLevel < mapConfigModel.fameLevels.Length; }
		}
		
		public float GetNormalizedPrevFamePoints () {
			// Clamps the index to 1..Length-1 so the top level reuses the last threshold; a zero
			// threshold returns 0 rather than dividing by it.
			int nextLevel = mapConfigModel.fameLevels[Mathf.Clamp(prevFameLevel, 1, mapConfigModel.fameLevels.Length-1)];
			if(nextLevel == 0)
				return 0;
			return (float)prevFamePoints/(float)nextLevel;
		}
		
		public float GetNormalizedFamePoints () {
			int nextLevel = mapConfigModel.fameLevels[Mathf.Clamp(fameLevel, 1, mapConfigModel.fameLevels.Length-1)];
			if(nextLevel == 0)
				return 0;
			return (float)famePoints/(float)nextLevel;
		}

		#endregion Player Level

		/// <summary>
		/// Returns the live list; changes callers make through it are not followed by a Save from
		/// this property.
		/// </summary>
		public List<string> displayedTips { get { return _data.displayedTips; } }

		/// <summary>
		/// The first call sets the flag, saves and returns false; every later call returns true.
		/// </summary>
		public bool BoughtFirstMysteryBox() {
			if (_data.boughtFirstMysteryBox) return true;

			_data.boughtFirstMysteryBox = true;
			Save ();
			return false;
		}
	}
}
