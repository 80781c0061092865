/*
 * Holds the serializable per-player progress: unlocked items, gate and mystery-box records,
 * tutorial flags, fame counters and the score multiplier. Clone builds a copy whose lists are new
 * containers, so adding to or removing from the copy's lists leaves the source untouched.
 */
using System.Collections.Generic;
using System;

namespace TabTale {
	[Serializable]
	public class PlayerStateData : IStateData
	{
		public List<ItemData> unlockedItemsList = new List<ItemData>();
		public List<int> gatesUnlockedWithEdgar = new List<int> ();
		public List<int> gatesReachedButLockedNoStars = new List<int> ();
		/// <summary>
		/// Each pair maps a gate index to a star count; the model raises Second on a stored pair in
		/// place when a higher count arrives.
		/// </summary>
		public List<IntPair> gateAnimationsDone = new List<IntPair>();
		public List<int> mysteryBoxesCollected = new List<int> ();
		
		public int dayOfYearLastVideoEdgar;
		public int lastUnlockedGateIndex;
		public int lastStartedLevel;
		public bool isFacebookLoginRewardCollected;
		public bool isReviewRewardCollected;
		
		public bool tutorialLevel1;
		public bool tutorialLevel2;
		public bool tutorialLevel4 = false;

		public int famePoints = 0;
		public int prevFamePoints = 0;

		/// <summary>
		/// Fame level starts at 1, and the model uses it directly as an index into the map config's
		/// fameLevels array, so the first threshold read is fameLevels[1].
		/// </summary>
		public int fameLevel = 1;
		public int prevFameLevel = 1;

		/// <summary>
		/// Starts at 1.0; the model adds a configured increment on each gate unlock and each fame
		/// level-up.
		/// </summary>
		public float baseMultiplier = 1.0f;

		public List<string> displayedTips = new List<string>();

		public bool boughtFirstMysteryBox = false;

		public PlayerStateData()
		{
		}

		public string GetStateName() 
		{
			return "playerState";
		}

		public string ToLogString()
		{
			return "Player State";
		}

		public IStateData Clone()
		{
			var playerStateData = new PlayerStateData();

			playerStateData.unlockedItemsList = new List<ItemData>(unlockedItemsList);

			playerStateData.gatesUnlockedWithEdgar = new List<int>();
			for (int i = 0, n = gatesUnlockedWithEdgar.Count; i < n; i++) {
				int gateIndex = gatesUnlockedWithEdgar[i];
				playerStateData.gatesUnlockedWithEdgar.Add (gateIndex);
			}

			playerStateData.gatesReachedButLockedNoStars = new List<int>();
			for (int i = 0, n = gatesReachedButLockedNoStars.Count; i < n; i++) {
				int gateIndex = gatesReachedButLockedNoStars[i];
				playerStateData.gatesReachedButLockedNoStars.Add (gateIndex);
			}

			playerStateData.mysteryBoxesCollected = new List<int>();
			for (int i = 0, n = mysteryBoxesCollected.Count; i < n; i++) {
				int mysteryBox = mysteryBoxesCollected[i];
				playerStateData.mysteryBoxesCollected.Add (mysteryBox);
			}

			playerStateData.dayOfYearLastVideoEdgar = dayOfYearLastVideoEdgar;
			playerStateData.lastUnlockedGateIndex = lastUnlockedGateIndex;
			playerStateData.lastStartedLevel = lastStartedLevel;
			// Each IntPair is rebuilt rather than shared because the model mutates stored pairs; a
			// shared pair would change in both copies.
			playerStateData.gateAnimationsDone = new List<IntPair>();
			foreach (IntPair pair in gateAnimationsDone) {
				IntPair newPair = new IntPair ();
				newPair.First = pair.First;
				newPair.Second = pair.Second;
				playerStateData.gateAnimationsDone.Add (newPair);
			}
			playerStateData.isFacebookLoginRewardCollected = isFacebookLoginRewardCollected;
			playerStateData.isReviewRewardCollected = isReviewRewardCollected;

			playerStateData.tutorialLevel1 = tutorialLevel1;
			playerStateData.tutorialLevel2 = tutorialLevel2;
			playerStateData.tutorialLevel4 = tutorialLevel4;

			playerStateData.famePoints = famePoints;
			playerStateData.prevFamePoints = prevFamePoints;

			playerStateData.fameLevel = fameLevel;
			playerStateData.prevFameLevel = prevFameLevel;
			playerStateData.baseMultiplier = baseMultiplier;

			playerStateData.displayedTips = new List<string>(displayedTips);

			playerStateData.boughtFirstMysteryBox = boughtFirstMysteryBox;

			return playerStateData;
		}
	}
}
