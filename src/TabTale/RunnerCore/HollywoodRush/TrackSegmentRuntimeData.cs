/*
 * Groups everything built for one live track segment: its segment and scenery configs, its root
 * transform, lists of the obstacles, props, pickups, tiles, arcs and particle systems created for
 * it, and an int-keyed table of parent transforms.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class TrackSegmentRuntimeData
	{
		public TrackSegmentConfigData segmentData;
		public ScenerySetConfigData sceneryData;
		public Transform rootObject;
		public List<Obstacle> obstacles = new List<Obstacle>();
		public List<Transform> props = new List<Transform>();
		public List<Pickup> pickups = new List<Pickup>();
		public List<Transform> tiles = new List<Transform>();
		public List<Arc> arcs = new List<Arc>();
		public List<ParticleSystem> particles = new List<ParticleSystem>();
		public Dictionary<int, Transform> parents = new Dictionary<int, Transform>();
	}
}
