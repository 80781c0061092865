/*
 * Debug overlay that shows the run's speeds, timers and coin pitch every frame, along with the
 * segment and scenery names of the track segments in use. Awake keeps the first instance and
 * destroys later copies, and the Stats property instantiates one from Resources on first access.
 * Segment labels refresh when a segment changes and at run start, through events subscribed in
 * Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
	[System.Serializable]
	public class SegmentDebugData
	{
		public Text name;
		public Text scenery;
	}

	public class DebugLevelStats : MonoBehaviour
	{
		static DebugLevelStats _stats = null;

		public SegmentDebugData[] segments;

		public Text speed;
		public Text modifiedSpeed;
		public Text edgarTimer;
		public Text touristTimer;
		public Text powerupTimer;
		public Text spikeTimer;
		public Text coinPitch;

		void Awake()
		{
			if (_stats == null) {
				_stats = this;
			} else if (_stats != this) { 
				Destroy(gameObject);
			}
		}

		void Start()
		{
			GameEventManager.Events.segmentChanged += OnSegmentChanged;
			CoreEventManager.Events.runStart += OnRunStart;
		}

		void OnDestroy()
		{
			GameEventManager.Events.segmentChanged -= OnSegmentChanged;
			CoreEventManager.Events.runStart -= OnRunStart;
		}

		void Update()
		{
			// The "##.#" format keeps at most one decimal and drops a leading zero: 12.34 shows
			// "12.3" and 0.5 shows ".5".
			speed.text = string.Format("Current Speed: {0:##.#}", GameRuntime.Runtime.speed);
			modifiedSpeed.text = string.Format("Modified Speed: {0:##.#}", GameRuntime.Runtime.modifiedSpeed);
			edgarTimer.text =  string.Format("Edgar Timer: {0:##.#}", GameRuntime.Runtime.hardCurrency.timeLeft);
			touristTimer.text = string.Format("Tourist Timer: {0:##.#}", GameRuntime.Runtime.tourist.timeLeft);
			powerupTimer.text = string.Format("Powerup Timer: {0:##.#}", GameRuntime.Runtime.powerup.timeLeft);
			spikeTimer.text = string.Format("Spike Timer: {0:##.#}", GameRuntime.Runtime.spike.timeLeft);
			coinPitch.text = string.Format("Current Coin Pitch: {0:#.##}", PlayerController.player.blackboardedPitch);
		}

		void OnSegmentChanged(TrackSegmentRuntimeData segment)
		{
			// Label slot i shows entry i of the track's segments in use. The event argument is
			// ignored, which lets OnRunStart pass null.
			for (int i = 0, count = segments.Length; i < count; i++) {
				segments[i].name.text = string.Format("Segment Name: {0}", Track.instance.trackSegmentsDataInUse[i].segmentData.id);
				segments[i].scenery.text = string.Format("Scenery Name: {0}", Track.instance.trackSegmentsDataInUse[i].sceneryData.name);
			}
		}

		void OnRunStart()
		{
			OnSegmentChanged(null);
		}

		public static DebugLevelStats Stats { 
			get {
				if (_stats == null) {
					_stats = Instantiate(Resources.Load<DebugLevelStats>("DebugCanvas"));	
				}

				return _stats;
			}
		}
	}
}
