/*
 * Tracks a segment's reuse state. A new state starts as ADDED, with waitCycle set to the segment's
 * waitCycleLength and a Time.time timestamp. Use marks it USED, resets waitCycle, restamps the
 * time and counts a spawn, while Skip lowers waitCycle by one and marks it READY.
 */
using System;
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
	[Serializable]
	public class TrackSegmentState
	{
		public enum State
		{
			ADDED,
			READY,
			USED
		}
		
		public State state;
		TrackSegmentConfigData _data;
		public int waitCycle;
		public float timestamp;
		public int spawnCount;
		public int deathCount;
		
		public TrackSegmentState(TrackSegmentConfigData data)
		{
			state = State.ADDED;
			_data = data;
			waitCycle = _data.generalParameters.waitCycleLength;
			timestamp = Time.time;
		}
		
		public void Use()
		{
			state = State.USED;
			waitCycle = _data.generalParameters.waitCycleLength;
			timestamp = Time.time;
			spawnCount++;
		}
		
		public void Skip()
		{
			waitCycle--;
			state = State.READY;
		}
	}
}
