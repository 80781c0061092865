namespace TabTale.RunnerCore.HollywoodRush
{
    using EnumExtensions;

    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;
    using VacuumShaders.CurvedWorld;

    public class Track : CoreTrack
    {
        [Inject]
        public TrackSegmentConfigModel trackConfigModel { get; set; }

        [Inject]
        public ScenerySetConfigModel sceneryConfigModel { get; set; }

        public static Track instance = null;

        public enum SegmentCreationType
        {
            NORMAL = 0,
            OVERRIDE_PICK_RANDOM,
            OVERRIDE_EXACT_ORDER
        }

        // The length of a single tile.
        public const float TRACK_TILE_LENGTH = 3.0f;

        //=====================================
        // Runtime secondary data
        //=====================================
        // The data for the current segment, for quick access
        private TrackSegmentRuntimeData _currentSegmentData = null;

        //=====================================
        // Runtime tertiary data
        //=====================================

        public List<TrackSegmentRuntimeData> trackSegmentsDataInUse = new List<TrackSegmentRuntimeData>(10);
        private List<TrackSegmentRuntimeData> freeTrackSegmentsData = new List<TrackSegmentRuntimeData>(10);

        // Keeps obstacles moving with the segment scrolling
        public Mover<MovingObstacle> obstacleMover = new Mover<MovingObstacle>();

        //=====================================
        // Config data
        //=====================================

        // The list of segments that are viable to spawn
        private List<TrackSegmentConfigData> viableSegments = new List<TrackSegmentConfigData>(20);

        // The length of time a change of the curve direction takes.
        private float curvingDuration = 1.0f;

        // Segment group data
        private List<SegmentGroup>  allSegmentGroups    = new List<SegmentGroup>();
        private List<SegmentGroup>  timedSegmentGroups  = new List<SegmentGroup>();
        private List<SegmentGroup>  nonTimedSegmentGroups   = new List<SegmentGroup>();
        private        SegmentCreationType                                                                                                                              segmentCreationType = SegmentCreationType.NORMAL;
        private        float                                                                                                                                            segmentGroupStartTimeTarget = -1;
        private        int                                                                                                                                              segmentOverrideIndex        = -1;
        public         Dictionary<TrackSegmentZone, Dictionary<TrackSegmentType, List<TrackSegmentConfigData>>> overrideSegmentsByZoneAndType = new Dictionary<TrackSegmentZone, Dictionary<TrackSegmentType, List<TrackSegmentConfigData>>>(3);
        public         Dictionary<string, TrackSegmentState>  segmentStates                 = new DictionaryMapper<string, TrackSegmentState>();

        // Other references and variables to make this work nicely
        private TrackSegmentZone selectedZone;
        private float           _mysteryBoxSpawnChance;
        private float           _mysteryBoxRareSpawnChance;
        private bool            _spawnOneTimer     = false;
        private TrackSegmentRuntimeData trackRtData;
        private List<TrackObjectDescription> _tempTouristList = new List<TrackObjectDescription>();
        private TrackSegmentConfigData queuedRelief;

        // Powerup handling at spawn time
        private List<SpawnerDescription> _commonPowerupMarkers = new List<SpawnerDescription>(9);
            
        // For curving
        private float curveDirection;
        private float curveDistance;
        private float curvingTime;
        private float initialCurve;

        // Death segment data
        public string deathSegmentName;

        // Powerup
        private List<string> powerupRestrictions = new List<string>();

        protected override void Awake()
        {
            base.Awake();

            instance = this;

            // Get references

            curvedWorld = gameObject.GetComponent<CurvedWorld_GlobalController>();
            initialCurve = curvedWorld._V_CW_Y_Bend_Size_GLOBAL;

            //-------------------------------
            // Event Subscriptions
            //-------------------------------

            GameEventManager.Events.playerRevive += OnPlayerRevive;
            GameEventManager.Events.playerDeath += OnPlayerDeath;
            
            //-------------------------------
            // Start the mover
            //-------------------------------
            obstacleMover.Subscribe();
            // Update the mover by default.
            // This means that the segments and tracks will continue to scroll
            updater -= obstacleMover.Move;
            // Removing before adding keeps the mover subscribed only once.
            updater += obstacleMover.Move;

            _mysteryBoxSpawnChance = generalParameters.GetFloat("mysteryBoxSpawnChance", 0.5f);
            _mysteryBoxRareSpawnChance = generalParameters.GetFloat("mysteryBoxRareSpawnChance", 0.1f);
            // On level 1, until all three stars are earned, one hard-currency spawn is allowed
            // even when the timer is not ready.
            if (matchStateModel.GetLevel() == "1" && 
                matchStateModel.levelStateModel.GetLevelProgress("1", Objective.ProgressType.OBJECTIVE_STARS).value != 3)
            {
                _spawnOneTimer = true;
            }
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            matchendSignal.AddListener(OnRunEnd);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            matchendSignal.RemoveListener(OnRunEnd);
        }
      
        protected override void OnDestroy()
        {
            base.OnDestroy();
            instance = null;

            Pickup.ReleasePool();
            Obstacle.ReleasePool();

            CoreEventManager.Events.levelRestart -= OnLevelRestart;
            CoreEventManager.Events.levelRestartCompleted -= OnLevelRestartCompleted;
            GameEventManager.Events.playerRevive -= OnPlayerRevive;
            GameEventManager.Events.playerDeath -= OnPlayerDeath;

            CoreEventManager.Events.powerupCollected -= OnPowerupCollected;
            CoreEventManager.Events.gameInitialized -= OnGameInitialized;
            CoreEventManager.Events.requestParticle -= OnParticleRequested;

            // A segment still being built frame by frame would go on into the next scene.
            if (_segmentCreationNode != null)
            {
                RoutineManager.Core.destroyRoutine(_segmentCreationNode);
            }
        }

        protected override void OnRegister()
        {
            base.OnRegister();
            if (GameRuntime.Runtime.IsTutorial)
            {
                Object.Instantiate(Resources.Load<GameObject>("Scenery/Intro_Scene"));
            }
            else
            {
                Object.Instantiate(Resources.Load<GameObject>("Scenery/Short_Intro"));
            }
        }

        // fetches the segment updates and restarts
        protected override void InitializeTrack()
        {
            // Config and Initialize stuff

            // Set up segment overrides and do the first setup
            InitializeSegmentOverrides();

            if (trackConfigModel.trackTypeToConfigs.Count == 0)
            {
                return;
            }

            // Start in the level's starting zone
            selectedZone = GameRuntime.Runtime.currentLevelConfig.startingZone;

            // Use the segment overrides if there are any
            if (segmentCreationType == SegmentCreationType.OVERRIDE_EXACT_ORDER || segmentCreationType == SegmentCreationType.OVERRIDE_PICK_RANDOM)
            {
                InitializeTrackWithSegmentOverrides();
            }
            else if (segmentCreationType == SegmentCreationType.NORMAL)
            {
                List<TrackSegmentConfigData> segmentsOfType;
                if (trackConfigModel.segmentsByZoneAndType[GameRuntime.Runtime.currentLevelConfig.startingZone].TryGetValue(TrackSegmentType.START, out segmentsOfType))
                {
                    CreateTrackSegment(segmentsOfType[Random.Range(0, segmentsOfType.Count)], true);
                }

                if (trackConfigModel.segmentsByZoneAndType[GameRuntime.Runtime.currentLevelConfig.startingZone].TryGetValue(TrackSegmentType.NORMAL, out segmentsOfType))
                {
                    for (int i = 0; i < 3; i++)
                    {
                        CreateTrackSegment(PickViableSegment(segmentsOfType), true);
                    }
                }
            }

            // Index 0 is treated as the segment behind the player, so the run starts in the second
            // segment; this needs at least two segments to have been created.
            _currentSegmentData = trackSegmentsDataInUse[1];

            // Begin scrolling the track
            updater = GameUpdate;
            // The assignment replaces every updater handler, so the mover is added back after it.
            updater -= obstacleMover.Move;
            updater += obstacleMover.Move;

            GameEventManager.Events.segmentChanged(_currentSegmentData);
        }

        /// <summary>
        /// Sorts the level's segment groups. Groups with a zero min and max time become active at
        /// once, the rest start once their random delay runs out. Random-order groups are merged
        /// into the override table right away; exact-order groups stay queued in
        /// nonTimedSegmentGroups.
        /// </summary>
        protected override void InitializeSegmentOverrides()
        {
            segmentCreationType = SegmentCreationType.NORMAL;
            segmentGroupStartTimeTarget = -1;
            segmentOverrideIndex = -1;

            // Go through all of the segment groups in the level and add them to either timed
            // or non timed segment groups lists.
            allSegmentGroups.Clear();
            timedSegmentGroups.Clear();
            nonTimedSegmentGroups.Clear();
            overrideSegmentsByZoneAndType.Clear();

            int                             count       = GameRuntime.Runtime.currentLevelConfig.segmentGroups.Count;
            SegmentGroup                    segmentGroup;
        
            for( int i = 0; i < count; i++ )
            {
                segmentGroup = GameRuntime.Runtime.currentLevelConfig.segmentGroups[ i ];
                allSegmentGroups.Add( segmentGroup );

                // Check the minimum or maximum time for segment validity. If one or the other is not 0, it is a 
                // valid timed segment group.
                if( segmentGroup.timeUntilGroupIsValid.min == 0 &&
                    segmentGroup.timeUntilGroupIsValid.max == 0 )
                {
                    // This is not a time based segment group and will be added to the list of non timed segment groups.
                    nonTimedSegmentGroups.Add( segmentGroup );
                }
                else
                {
                    timedSegmentGroups.Add( segmentGroup );
                }
            }   // End for each segment group in the level

            // Sort the timed segment groups
            timedSegmentGroups.Sort( ( x, y) =>
            {
                if( x.timeUntilGroupIsValid.min < y.timeUntilGroupIsValid.min )
                {
                    return -1;
                }
                if( x.timeUntilGroupIsValid.min > y.timeUntilGroupIsValid.min )
                {
                    return 1;
                }
                return 0;
            } );

            // Generate random time based off of current time and min/max time range.
            if( timedSegmentGroups.Count > 0 )
            {
                segmentGroupStartTimeTarget = timedSegmentGroups[0].timeUntilGroupIsValid.GetRandom() + Time.time;
            }

            if( nonTimedSegmentGroups.Count > 0 )
            {
                // The loop runs backwards so RemoveAt does not skip the next group.
                for( int i = nonTimedSegmentGroups.Count - 1; i >= 0; i-- )
                {
                    SegmentGroup group = nonTimedSegmentGroups[ i ];

                    if( group.segmentOrderingType == SegmentGroup.SegmentOrderingType.RANDOM_FROM_GROUP )
                    {
                        // We add each random segment group by zone and type to the override list.
                        // We also need to remove the segment from the list of non timed segment groups.
                        if( group.segmentGroupUsageType == SegmentGroup.SegmentGroupUsageType.ONLY_SEGMENTS_IN_THIS_GROUP )
                        {
                            // An exclusive group wipes the overrides merged before it, so only
                            // segments from this group and any merged after it remain.
                            overrideSegmentsByZoneAndType.Clear();
                        }

                        // Process the segment group to the segment override by zone and type to be used later when the track is initialized with segment overrides
                        // and when a new segment is being added.
                        int groupCount = group.segmentNames.Count;
                        for( int n = 0; n < groupCount; n++ )
                        {
                            string segmentName = group.segmentNames[n];
                            TrackSegmentConfigData data = trackConfigModel.nameToTrackSegmentConfig[segmentName];
                            AddOverrideSegment(data);
                        }

                        nonTimedSegmentGroups.RemoveAt( i );
                    }   // End if the segment group is a random ordered segment group.
                }   // End all non timed segment groups.
            }   // End if we have any non timed segment groups

            // Exact-order groups take priority over random overrides; the index starts at the
            // first name in the first queued group.
            if( nonTimedSegmentGroups.Count > 0 )
            {
                segmentCreationType = SegmentCreationType.OVERRIDE_EXACT_ORDER;
                segmentOverrideIndex = 0;
            }
            else if( overrideSegmentsByZoneAndType.Count > 0 )
            {
                segmentCreationType = SegmentCreationType.OVERRIDE_PICK_RANDOM;
            }
        }

        /// <summary>
        /// Builds the opening segments from the queued exact-order groups, taking up to four, and
        /// tops up with START and NORMAL segments from the overrides or the full config. Returns
        /// true when more than three were made.
        /// </summary>
        protected override bool InitializeTrackWithSegmentOverrides()
        {
            // create the track override segments from exact order of exact ordered segment group
            int segmentsCreated = 0;
            while (nonTimedSegmentGroups.Count > 0)
            {
                // segmentOverrideIndex is the position within the group at the head of the queue.
                TrackSegmentConfigData data = trackConfigModel.nameToTrackSegmentConfig[nonTimedSegmentGroups[0].segmentNames[segmentOverrideIndex++]];
                CreateTrackSegment(data, true);
                segmentsCreated++;

                for (; segmentsCreated < 4 && segmentOverrideIndex < nonTimedSegmentGroups[0].segmentNames.Count; segmentsCreated++)
                {
                    data = trackConfigModel.nameToTrackSegmentConfig[nonTimedSegmentGroups[0].segmentNames[segmentOverrideIndex++]];
                    CreateTrackSegment(data, true);
                }

                // A group is removed once it was used in full, and the next one starts at its first name.
                if (segmentOverrideIndex == nonTimedSegmentGroups[0].segmentNames.Count)
                {
                    nonTimedSegmentGroups.RemoveAt(0);
                    segmentOverrideIndex = 0;
                }

                // If we have no more exact ordered groups change to random pick. OR if we have no more exact ordered or random picked groups change to normal mode
                if (nonTimedSegmentGroups.Count == 0)
                {
                    if (overrideSegmentsByZoneAndType.Count == 0)
                    {
                        segmentCreationType = SegmentCreationType.NORMAL;
                    }
                    else
                    {
                        segmentCreationType = SegmentCreationType.OVERRIDE_PICK_RANDOM;
                    }
                }

                if (segmentsCreated == 4)
                {
                    return true;
                }
            }

            // fill the rest normally
            List<TrackSegmentConfigData> segmentsOfType = null;
            Dictionary<TrackSegmentType, List<TrackSegmentConfigData>> overridesOfZone = null;
            if (segmentsCreated == 0)
            {
                // Overrides may cover other zones only, and then the starting zone uses the full config.
                if (overrideSegmentsByZoneAndType.TryGetValue(GameRuntime.Runtime.currentLevelConfig.startingZone, out overridesOfZone) && overridesOfZone.TryGetValue(TrackSegmentType.START, out segmentsOfType))
                {
                    CreateTrackSegment(segmentsOfType[Random.Range(0, segmentsOfType.Count)], true);
                }
                else if (trackConfigModel.segmentsByZoneAndType[GameRuntime.Runtime.currentLevelConfig.startingZone].TryGetValue(TrackSegmentType.START, out segmentsOfType))
                {
                    Debug.Log("<color=red><b>Track:</b></color> Create initial segments. Did not find viable override, using normal START segments");
                    CreateTrackSegment(segmentsOfType[Random.Range(0, segmentsOfType.Count)], true);
                }
            }

            if (segmentsCreated < 4)
            {
                segmentsOfType = null;
                if (!overrideSegmentsByZoneAndType.TryGetValue(GameRuntime.Runtime.currentLevelConfig.startingZone, out overridesOfZone) || !overridesOfZone.TryGetValue(TrackSegmentType.NORMAL, out segmentsOfType))
                {
                    Debug.Log("<color=red><b>Track:</b></color> Create initial segments. Did not find viable override, using normal NORMAL segments");
                    trackConfigModel.segmentsByZoneAndType[GameRuntime.Runtime.currentLevelConfig.startingZone].TryGetValue(TrackSegmentType.NORMAL, out segmentsOfType);
                }

                if (segmentsOfType != null)
                {
                    // The top-up goes up to five segments while the early return stops at four.
                    for (; segmentsCreated < 5; segmentsCreated++)
                    {
                        CreateTrackSegment(PickViableSegment(segmentsOfType), true);
                    }
                }
            }

            if (overrideSegmentsByZoneAndType.Count == 0)
            {
                segmentCreationType = SegmentCreationType.NORMAL;
            }
            else
            {
                segmentCreationType = SegmentCreationType.OVERRIDE_PICK_RANDOM;
            }

            return segmentsCreated > 3;
        }

        // Clears all segments
        protected override void ClearTrack()
        {
            // A segment still being built frame by frame would go on filling freed segment data.
            if (_segmentCreationNode != null)
            {
                RoutineManager.Core.destroyRoutine(_segmentCreationNode);
            }
            for (int i = trackSegmentsDataInUse.Count - 1; i >= 0; i--)
            {
                DeleteRuntimeSegment(trackSegmentsDataInUse[i]);
            }

            lastAnchor = -Vector3.forward;

            _currentSegmentData = null;

            // Stop the mover
            // Stop any scrolling function
            updater = CoreEventManager.IdleVoid;
        }
        
        /// <summary>
        /// Runs each frame while the track scrolls: activates timed groups when their time arrives,
        /// then recycles and extends segments as the player moves forward.
        /// </summary>
        protected override void GameUpdate()
        {
            // Process segment group times if available
            if( segmentGroupStartTimeTarget > 0.0f &&
                Time.time >= segmentGroupStartTimeTarget )
            {
                // reset the target because we have already passed it as evidence by the if check above.
                segmentGroupStartTimeTarget = -1.0f;
                SegmentGroup currentSegmentGroup = timedSegmentGroups[0];

                if( currentSegmentGroup.segmentOrderingType == SegmentGroup.SegmentOrderingType.EXACT_ORDER_FROM_GROUP )
                {
                    // The group goes to the head of the exact-order queue and starts at its first name.
                    nonTimedSegmentGroups.Insert( 0, currentSegmentGroup );
                    segmentCreationType = SegmentCreationType.OVERRIDE_EXACT_ORDER;
                    segmentOverrideIndex = 0;
                }
                else
                {
                    // Add the random segment group to the available override by zone and type.
                    segmentCreationType = SegmentCreationType.OVERRIDE_PICK_RANDOM;

                    if( currentSegmentGroup.segmentGroupUsageType == SegmentGroup.SegmentGroupUsageType.ONLY_SEGMENTS_IN_THIS_GROUP )
                    {
                        overrideSegmentsByZoneAndType.Clear();
                    }

                    // Process the segment group to the segment override by zone and type.
                    int groupCount = currentSegmentGroup.segmentNames.Count;
                    for( int n = 0; n < groupCount; n++ )
                    {
                        string segmentName = currentSegmentGroup.segmentNames[n];
                        TrackSegmentConfigData data = trackConfigModel.nameToTrackSegmentConfig[ segmentName ];
                        AddOverrideSegment( data );
                    }
                }

                timedSegmentGroups.RemoveAt( 0 );

                // If we still have timed segment groups then go to the next time with the time offset to start.
                if( timedSegmentGroups.Count > 0 )
                {
                    segmentGroupStartTimeTarget = timedSegmentGroups[0].timeUntilGroupIsValid.GetRandom() + Time.time;
                }
            }

            // The current segment ends after tiles.Count tiles of TRACK_TILE_LENGTH from its root;
            // e.g. 8 tiles rooted at z=30 end at z=54, and once the player passes that the oldest
            // segment is recycled.
            float segmentEndZ = ( _currentSegmentData.tiles.Count * TRACK_TILE_LENGTH ) + _currentSegmentData.rootObject.position.z;
            // check for segment changing
            if( PlayerController.player._selfTransform.position.z > segmentEndZ )
            {
                // Index 0 is the segment behind the player and index 1 the one the player is in,
                // so after removing index 0 the new index 1 becomes current.
                DeleteRuntimeSegment( trackSegmentsDataInUse[ 0 ] );

                // Updates the segment we are currently in if it exists
                if (trackSegmentsDataInUse.Count > 1)
                {
                    _currentSegmentData = trackSegmentsDataInUse[1];
                }
                else
                {
                    _currentSegmentData = null;
                }

                // Any segment still being built over several frames is finished first, because
                // CreateTrackSegment reuses the shared trackRtData and a new build would otherwise
                // take over a half-built segment.
                FlushCommands();
                AddNewSegmentToTrack();

                GameEventManager.Events.segmentChanged(_currentSegmentData);
            }
        }

        /// <summary>
        /// Adds one segment to the far end. A RELIEF segment queued after a SPIKE segment is placed
        /// next, before anything else. When the zone timer is ready, a random available zone is
        /// picked for this segment.
        /// </summary>
        protected override void AddNewSegmentToTrack()
        {
            // Let's start a set of instructions to create a new segment
            if (queuedRelief != null)
            {
                // Pick right away
                CreateTrackSegment(queuedRelief);
                queuedRelief = null;
                return;
            }

            List<TrackSegmentConfigData> segmentsOfType = null;

            // Find out which zone we should pick from
            if( GameRuntime.Runtime.zone.isReady &&
                GameRuntime.Runtime.currentLevelConfig.availableZones.Count > 0 )
            {
                selectedZone = GameRuntime.Runtime.currentLevelConfig.availableZones[Random.Range(0, GameRuntime.Runtime.currentLevelConfig.availableZones.Count)];
                CoreEventManager.Events.trackZoneChange();
            }
            
            Dictionary<TrackSegmentType, List<TrackSegmentConfigData>> segmentsByType = null;
            // Now also check if we have segment overrides available, if they are there use them first
            if (segmentCreationType == SegmentCreationType.OVERRIDE_EXACT_ORDER)
            {
                string segmentName = nonTimedSegmentGroups[0].segmentNames[segmentOverrideIndex];
                TrackSegmentConfigData data = trackConfigModel.nameToTrackSegmentConfig[ segmentName ];
                CreateTrackSegment(data);
                segmentOverrideIndex++;
                // check if we end the group
                if (segmentOverrideIndex >= nonTimedSegmentGroups[0].segmentNames.Count)
                {
                    nonTimedSegmentGroups.RemoveAt(0);
                    segmentOverrideIndex = 0;
                    if (nonTimedSegmentGroups.Count == 0)
                    {
                        if (overrideSegmentsByZoneAndType.Count > 0)
                        {
                            segmentCreationType = SegmentCreationType.OVERRIDE_PICK_RANDOM;
                        }
                        else
                        {
                            segmentCreationType = SegmentCreationType.NORMAL;
                        }
                    }
                }
                return;
            }
            else if (segmentCreationType == SegmentCreationType.OVERRIDE_PICK_RANDOM)
            {
                // When no override covers the selected zone, all segments of that zone are used
                // instead, or those of every zone when the zone has none.
                if (!overrideSegmentsByZoneAndType.TryGetValue(selectedZone, out segmentsByType))
                {
                    Debug.Log("<color=red><b>Track:</b></color> Create runtime segments. Did not find viable override, using ALL segments instead of PICK RANDOM FROM OVERRIDE GROUP");
                    if (!trackConfigModel.segmentsByZoneAndType.TryGetValue(selectedZone, out segmentsByType))
                    {
                        segmentsByType = trackConfigModel.trackTypeToConfigs;
                    }
                }
            }
            else if (segmentCreationType == SegmentCreationType.NORMAL)
            {
                if (!trackConfigModel.segmentsByZoneAndType.TryGetValue(selectedZone, out segmentsByType))
                {
                    // When the zone has no segments, the segment lists grouped by type alone are
                    // used.
                    segmentsByType = trackConfigModel.trackTypeToConfigs;
                }
            }

            if (GameRuntime.Runtime.spike.isReady)
            {
                // A spike segment is followed by a queued relief segment, which runs ahead of the
                // override order on the next call.
                if( segmentsByType.TryGetValue( TrackSegmentType.SPIKE, out segmentsOfType ) )
                {
                    CreateTrackSegment(PickViableSegment(segmentsOfType));
                    CoreEventManager.Events.trackSpawnSpikeSegment();
                    if (segmentsByType.TryGetValue(TrackSegmentType.RELIEF, out segmentsOfType))
                    {
                        queuedRelief = PickViableSegment(segmentsOfType);
                    }
                }
                else if( segmentsByType.TryGetValue( TrackSegmentType.NORMAL, out segmentsOfType ) )
                {
                    CreateTrackSegment(PickViableSegment(segmentsOfType));
                }
            }
            else
            {
                if (segmentsByType.TryGetValue(TrackSegmentType.NORMAL, out segmentsOfType))
                {
                    CreateTrackSegment(PickViableSegment(segmentsOfType));
                }
            }
        }
         
        /// <summary>
        /// Picks a segment whose difficulty range contains the current speed, preferring ones whose
        /// wait cycle is over; if none is over, only those with the shortest remaining wait are
        /// kept. Returns null when no segment fits the speed, and CreateTrackSegment ignores a null
        /// config.
        /// </summary>
        protected TrackSegmentConfigData PickViableSegment(List<TrackSegmentConfigData> segments)
        {
            // Find the viable segments
            viableSegments.Clear();

            // Find the best segments
            // This means that segments that have been used too recently should be de-prioritized if there are segments
            // available that can be used. 

            // Set up a minima
            // Get an array of segments and see how soon they can be used.
            // If there are segments that can be used, we should get rid of any that can not be used
            int cycleLength = int.MaxValue;
            bool hasAcceptableSegments = false;
            for (int i = 0, count = segments.Count; i < count; ++i)
            {
                TrackSegmentConfigData data = segments[i];

                // Check if viable
                if (data.generalParameters.minDifficulty <= GameRuntime.Runtime.speed
                    && data.generalParameters.maxDifficulty >= GameRuntime.Runtime.speed)
                {
                    TrackSegmentState state = null;
                    // It has been used and has a wait cycle that is the min
                    if (segmentStates.TryGetValue(data.id, out state) && state.waitCycle <= cycleLength)
                    {
                        // If the wait cycle is greater than 0, then we haven't found
                        // any perfect segments and we should just use what we've got
                        if (state.waitCycle > 0 && !hasAcceptableSegments)
                        {
                            cycleLength = state.waitCycle;
                            viableSegments.Add(data);
                        }
                        else if (state.waitCycle <= 0)
                        {
                            hasAcceptableSegments = true;
                            viableSegments.Add(data);
                        }
                        else
                        {
                            segmentStates[data.id].Skip();
                        }
                    }
                    // Otherwise give a new or never used one a fresh state and add it
                    else if (state == null || state.state == TrackSegmentState.State.ADDED)
                    {
                        segmentStates[data.id] = new TrackSegmentState(data);
                        viableSegments.Add(data);
                    }
                    // A used one waiting longer than the minimum keeps its state and waits on
                    else
                    {
                        state.Skip();
                    }
                }
            }

            if (viableSegments.Count > 0)
            {
                // When any segment is ready, the limit drops to 0 so that every segment still
                // waiting is removed below.
                cycleLength = hasAcceptableSegments ? 0 : cycleLength;

                for (int i = viableSegments.Count - 1; i >= 0; --i)
                {
                    TrackSegmentConfigData data = viableSegments[i];

                    // Drop the ones that still have to wait longer
                    if (segmentStates[data.id].waitCycle > cycleLength
                        && segmentStates[viableSegments[i].id].state != TrackSegmentState.State.ADDED)
                    {
                        segmentStates[data.id].Skip();
                        viableSegments.RemoveAt(i);
                    }
                }

                // Now randomly pick and record it
                TrackSegmentConfigData chosen = viableSegments[Random.Range(0, viableSegments.Count)];
                // Use records the spawn on the segment state, and those counts feed the run end
                // report.
                segmentStates[chosen.id].Use();

                return chosen;
            }

            return null;
        }
        
        /// <summary>
        /// Places one tourist from the markers gathered during the pickup pass, picked at random,
        /// and restarts the tourist cooldown. The other markers are dropped.
        /// </summary>
        private void PickTourist()
        {
            if (_tempTouristList.Count > 0)
            {
                TrackObjectDescription desc = _tempTouristList[Random.Range(0, _tempTouristList.Count)];
                Lane finalLane = Lane.NONE;
                // Only two lanes are used: anything at x of -0.5 or less is left, everything else
                // is right.
                if (desc.localPosition.x < -0.5f)
                {
                    finalLane = Lane.LEFT;
                }
                else
                {
                    finalLane = Lane.RIGHT;
                }

                string touristPrefabName = Buff.GetRandomTouristPrefabName(finalLane);
                Buff tourist = Pickup.Create(touristPrefabName) as Buff;
                tourist.ResetFromPool();
                trackRtData.pickups.Add(tourist);
                tourist.selfTransform.parent = trackRtData.rootObject;
                tourist.selfTransform.localPosition = desc.localPosition;
                tourist.selfTransform.localRotation = desc.localRotation;
                tourist.selfTransform.localScale = desc.localScale;
                tourist.lane = finalLane;
                _tempTouristList.Clear();
                GameRuntime.Runtime.tourist.ResetCooldown();
            }
        }

        public void InitializeAllObstacles()
        {
            // Initialize all the obstacles!
            for (int i = 0, count = trackRtData.obstacles.Count; i < count; ++i)
            {
                Obstacle o = trackRtData.obstacles[i];
                o.Initialize();
            }
        }

        // Create a new segment in the track to extend it.
        private void CreateTrackSegment(TrackSegmentConfigData trackSegmentConfig, bool initial = false)
        {
            if (trackSegmentConfig == null)
            {
                return;
            }

            // Try to re-use the segment data if possible
            if (freeTrackSegmentsData.Count > 0)
            {
                trackRtData = freeTrackSegmentsData[freeTrackSegmentsData.Count - 1];
                freeTrackSegmentsData.RemoveAt(freeTrackSegmentsData.Count - 1);
            }
            else
            {
                trackRtData = new TrackSegmentRuntimeData();
            }

            trackSegmentsDataInUse.Add(trackRtData);

            // Set up the root object
            if (trackRtData.rootObject == null || trackRtData.rootObject.gameObject == null)
            {
                GameObject obj = new GameObject();
                trackRtData.rootObject = obj.transform;
            }

            // Position the root at the last anchor
            trackRtData.rootObject.position = lastAnchor;
            trackRtData.rootObject.gameObject.name = trackSegmentConfig.id;
            trackRtData.segmentData = trackSegmentConfig;
            
            // The segment is filled by a routine that places one object per frame to spread the
            // cost; CreateAll reads trackRtData, which stays on this segment until the next call.
            _segmentCreationNode = RoutineManager.Core.startRoutine(CreateAll());
            if (initial)
            {
                // Initial segments are built in full at once, since several are created back to
                // back and each would otherwise take over trackRtData from the one before.
                FlushCommands();
            }
        }

        /// <summary>
        /// Fills trackRtData in stages: tiles, props, obstacles, pickups, arcs, hard currency,
        /// power-ups. Most stages yield once per object so that no single frame spikes.
        /// </summary>
        public override IEnumerable CreateAll()
        {
            Debug.Log("<color=red><b>Track:</b></color> BY FRAME TILES");
            // Acquire a Scenery Config
            // Choose the scenery set to use. All sets should have the same timing of props, but occur in different locations.
            int scenerySetIndex = 0;
            // Scenery sets are meant to share prop timing, so swapping between them changes only
            // where props appear.
            if (trackRtData.segmentData.acceptableScenerySets.Count > 1)
            {
                scenerySetIndex = Random.Range(0, trackRtData.segmentData.acceptableScenerySets.Count);
            }

            ScenerySetConfigData sceneryConfig = sceneryConfigModel.nameToSceneryConfig[trackRtData.segmentData.acceptableScenerySets[scenerySetIndex].First];
            trackRtData.sceneryData = sceneryConfig;

            // then create the tiles, one per frame
            int count = sceneryConfig.trackTileDescriptions.Count;
            for (int i = 0; i < count; ++i)
            {
                TrackTileDescription desc = sceneryConfig.trackTileDescriptions[i];
                // Create the object
                Transform tile = trackTilesPool.Obtain(desc.prefabName);

                trackRtData.tiles.Add(tile);
                tile.gameObject.SetActive(true);
                tile.parent = trackRtData.rootObject;
                tile.localPosition = desc.localPosition;

                yield return null;
            }

            // Main mover will drive the scrolling
            // All the objects in each segment are children of a root object that we move
            Debug.Log("<color=red><b>Track:</b></color> BY FRAME SCENERY");
            //  Update the LastAnchor to the length of the segment
            lastAnchor.z += TRACK_TILE_LENGTH * count;

            // Generate scenery
            // Generate Props
            count = sceneryConfig.propDescriptions.Count;
            for (int j = 0; j < count; ++j)
            {
                PropDescription desc = sceneryConfig.propDescriptions[j];

                // Create the object
                Transform prop = propsPool.Obtain(desc.prefabName);
                prop.gameObject.SetActive(true);
                trackRtData.props.Add(prop);
                prop.parent = trackRtData.rootObject;
                prop.localPosition = desc.localPosition;
                prop.localRotation = desc.localRotation;

                yield return null;
            }
            Debug.Log("<color=red><b>Track:</b></color> BY FRAME OBSTACLES");
            // Generate the obstacles
            int countO = trackRtData.segmentData.obstacleDescriptions.Count;
            for (int i = 0; i < countO; ++i)
            {
                TrackObjectDescription desc = trackRtData.segmentData.obstacleDescriptions[i];
                // Create the object
                Obstacle obstacle = Obstacle.Create(desc.prefabName);
                obstacle.ResetFromPool();
                Transform obstTrans = obstacle.transform;

                trackRtData.obstacles.Add(obstacle);
                obstTrans.parent = trackRtData.rootObject;
                obstTrans.localPosition = desc.localPosition;
                // A luid other than -1 marks an obstacle that other objects can attach to; pickups
                // and markers with the same luid are moved under it below.
                if (desc.luid != -1)
                {
                    trackRtData.parents[desc.luid] = obstTrans;
                }

                // The thresholds of ±0.5 split local x into three lanes.
                if( obstTrans.localPosition.x < -0.5f )
                {
                    obstacle.lane = Lane.LEFT;
                }
                else if( obstTrans.localPosition.x > 0.5f )
                {
                    obstacle.lane = Lane.RIGHT;
                }
                else
                {
                    obstacle.lane = Lane.MIDDLE;
                }

                // Handle wide Obstacles
                if( obstacle._selfCollider.bounds.size[0] > 1.0f )
                {
                    obstacle.lane = obstacle.lane.Add(Lane.LEFT);
                    obstacle.lane = obstacle.lane.Add(Lane.MIDDLE);
                    obstacle.lane = obstacle.lane.Add(Lane.RIGHT);
                }

                obstacle.waypoint.UpdatePosition();
                obstacle.waypoint.type = WaypointType.TEMPORARY;

                yield return null;
            }

            Debug.Log("<color=red><b>Track:</b></color> BY FRAME PICKUPS");
            // Generate pickups
            int countP = trackRtData.segmentData.pickupDescriptions.Count;
            for (int i = 0; i < countP; ++i)
            {
                // tie coins to the parent objects too
                // Create the object
                TrackObjectDescription desc = trackRtData.segmentData.pickupDescriptions[i];
                Pickup pickup = Pickup.Create(desc.prefabName);

                Buff tourist = pickup as Buff;
                // Tourist pickups are returned to the pool, and while the tourist timer is ready
                // their markers are saved, so at most one is spawned by PickTourist.
                if (tourist != null)
                {
                    if (GameRuntime.Runtime.tourist.isReady)
                    {
                        _tempTouristList.Add(desc);
                    }
                    pickup.gameObject.SetActive(false);
                    Pickup.FreeToPool(pickup);
                }
                else
                {
                    pickup.ResetFromPool();
                    pickup.selfTransform.localScale = Vector3.one;
                    Transform pickupTrans = pickup.transform;
                    trackRtData.pickups.Add(pickup);
                    pickupTrans.parent = trackRtData.rootObject;
                    pickupTrans.localPosition = desc.localPosition;
                    pickupTrans.localRotation = desc.localRotation;
                    pickupTrans.localScale = desc.localScale;

                    Transform parent = null;
                    if (trackRtData.parents.TryGetValue(desc.luid, out parent))
                    {
                        pickupTrans.SetParent(parent);
                    }

                    if (pickupTrans.localPosition.x < -0.5f)
                    {
                        pickup.lane = Lane.LEFT;
                    }
                    else if (pickupTrans.localPosition.x > 0.5f)
                    {
                        pickup.lane = Lane.RIGHT;
                    }
                    else
                    {
                        pickup.lane = Lane.MIDDLE;
                    }
                }
            }

            PickTourist();

            // Generate the arcs
            int countA = trackRtData.segmentData.coinArcDescriptions.Count;
            for (int i = 0; i < countA; ++i)
            {

                SpawnerDescription desc = trackRtData.segmentData.coinArcDescriptions[i];

                // Create the object
                Arc arc = arcPool.Obtain("Arc");
                arc.gameObject.SetActive(true);
                // Arc length follows the live jump; before a jump duration is known, the level's
                // minimum speed and the configured jump values are used. For example, speed 10 and
                // a jump of 0.5 give an arc length of 10 × 0.5 × 0.9 = 4.5.
                if( PlayerController.player.defaultJumpDuration > 0.0f )
                {
                    arc.SpawnArc(GameRuntime.Runtime.speed * PlayerController.player.defaultJumpDuration * 0.9f, PlayerController.player.defaultJumpHeight, 1.2f, Arc.Origin.MIDDLE);
                }
                else
                {
                    arc.SpawnArc( GameRuntime.Runtime.currentLevelConfig.speedRange.min * PlayerController.player.playerConfig.jumpDuration * 0.9f, PlayerController.player.playerConfig.jumpHeight, 1.2f, Arc.Origin.MIDDLE);
                }

                trackRtData.arcs.Add(arc);
                arc.transform.parent = trackRtData.rootObject;
                arc.transform.localPosition = desc.localPosition;

                yield return null;
            }

            Debug.Log("<color=red><b>Track:</b></color> BY FRAME EDGARS");
            // _spawnOneTimer lets level 1 spawn one currency ahead of the timer before three stars are
            // earned, as plain HardCurrency, never a mystery box.
            if (trackRtData.segmentData.hardCurrencyDescriptions.Count > 0 && ( GameRuntime.Runtime.hardCurrency.isReady || _spawnOneTimer ) )
            {
                float chance = Range.clamp01.GetRandom();
                if (chance < GameRuntime.Runtime.currentLevelConfig.hardCurrencySpawnChance)
                {
                    // Generate pickups for the spawn chances.
                    SpawnerDescription desc = trackRtData.segmentData.hardCurrencyDescriptions[Random.Range(0, trackRtData.segmentData.hardCurrencyDescriptions.Count)];

                    string actualPrefab = "HardCurrency";

                    if (!_spawnOneTimer)
                    {
                        // With the defaults, about half of spawns are HardCurrency; the rest are
                        // MysteryBox with a chance of 0.9 and MysteryBoxRare with a chance of 0.1.
                        actualPrefab = Range.clamp01.GetRandom() > _mysteryBoxSpawnChance ? "HardCurrency" : Range.clamp01.GetRandom() > _mysteryBoxRareSpawnChance ? "MysteryBox" : "MysteryBoxRare";
                    }

                    Pickup pickup = Pickup.Create(actualPrefab);
                    pickup.ResetFromPool();
                    pickup.transform.parent = trackRtData.rootObject;

                    pickup.transform.localPosition = desc.localPosition; // This position is localspace for the segment
                    pickup.transform.localRotation = desc.localRotation;
                    trackRtData.pickups.Add(pickup);

                    Transform parent = null;
                    if (trackRtData.parents.TryGetValue(desc.luid, out parent))
                    {
                        pickup.transform.SetParent(parent);
                    }

                    CoreEventManager.Events.spawnHardCurrency();
                    _spawnOneTimer = false;

                    yield return null;
                }
            }

            if (trackRtData.segmentData.powerupDescriptions.Count > 0)
            {
                Debug.Log("<color=red><b>Track:</b></color> BY FRAME POWERUPS");
                int _countPU = trackRtData.segmentData.powerupDescriptions.Count;
                _commonPowerupMarkers.Clear();
                // Markers with a fixed item spawn that item. COMMON markers are only collected
                // here and no spawn is placed at them.
                while( _countPU > 0 )
                {
                    _countPU--;
                    SpawnerDescription desc = trackRtData.segmentData.powerupDescriptions[_countPU];
                    // First try picking the designated Powerup
                    if( desc.item == AbsoluteMarker.SpawnItem.COMMON )
                    {
                        _commonPowerupMarkers.Add( desc );
                        continue;
                    }

                    string name = AbsoluteMarker.GetItemId( desc.item );
                    if( !string.IsNullOrEmpty( name ) )
                    {
                        Pickup pickup = Pickup.Create(name);
                        pickup.ResetFromPool();
                        pickup.transform.parent = trackRtData.rootObject;

                        pickup.transform.localPosition = desc.localPosition;
                        pickup.transform.localRotation = desc.localRotation;
                        trackRtData.pickups.Add(pickup);

                        Transform parent = null;
                        if (trackRtData.parents.TryGetValue(desc.luid, out parent))
                        {
                            pickup.transform.SetParent(parent);
                        }

                        CoreEventManager.Events.spawnPowerup();
                        yield return null;
                    }
                }

                // Now pick one more powerup by weight from the available ones and place it at a random marker
                if( GameRuntime.Runtime.powerup.isReady )
                {
                    
                    // The weighted power-up goes on a random marker from all markers, not only
                    // COMMON ones.
                    SpawnerDescription desc = trackRtData.segmentData.powerupDescriptions[Random.Range(0, trackRtData.segmentData.powerupDescriptions.Count)];

                    // Pick the regular way
                    string powerupName = PickPowerup();
                    if( !string.IsNullOrEmpty( powerupName ) )
                    {
                        Pickup pickup = Pickup.Create( powerupName );
                        pickup.ResetFromPool();
                        pickup.transform.parent = trackRtData.rootObject;

                        pickup.transform.localPosition = desc.localPosition;
                        pickup.transform.localRotation = desc.localRotation;
                        trackRtData.pickups.Add( pickup );

                        Transform parent = null;
                        if( trackRtData.parents.TryGetValue( desc.luid, out parent ) )
                        {
                            pickup.transform.SetParent( parent );
                        }

                        CoreEventManager.Events.spawnPowerup();
                        yield return null;
                    }
                }
                else
                {
                    Debug.Log("<color=red><b>Track:</b></color> POWERUP not created beacuse chance/weight was wrong!!");
                }
            }
                
            // Obstacles are set up last, after all attached pickups and markers are in place.
            InitializeAllObstacles();

            yield return null;
        }

        // Make sure any yield returns are completed
        private void FlushCommands()
        {
            if (_segmentCreationNode != null
                && !_segmentCreationNode.finished)
            {
                Debug.Log("<color=red><b>Track:</b></color> FLUSHING TRACK!");
                RoutineManager.Core.flushRoutine(_segmentCreationNode);
            }
        }

        // Deletes an entire segment and returns all its pieces
        private void DeleteRuntimeSegment(TrackSegmentRuntimeData segmentData)
        {
            for (int i = 0, count = segmentData.tiles.Count; i < count; ++i)
            {
                Transform t = segmentData.tiles[i];
                // Tiles and props go back under their GameObject name, which must match the prefab
                // key used to obtain them.
                trackTilesPool.Free(t, t.gameObject.name);
            }

            segmentData.tiles.Clear();

            for (int i = 0, count = segmentData.obstacles.Count; i < count; ++i)
            {
                Obstacle t = segmentData.obstacles[i];
                Obstacle.FreeToPool(t);
            }

            segmentData.obstacles.Clear();

            for (int i = 0, count = segmentData.props.Count; i < count; ++i)
            {
                Transform t = segmentData.props[i];
                propsPool.Free(t, t.gameObject.name);
            }

            segmentData.props.Clear();

            for (int i = 0, count = segmentData.pickups.Count; i < count; ++i)
            {
                Pickup t = segmentData.pickups[i];
                Pickup.FreeToPool(t);
            }

            segmentData.pickups.Clear();

            for (int i = 0, count = segmentData.arcs.Count; i < count; ++i)
            {
                Arc t = segmentData.arcs[i];
                t.FreeAll();
                arcPool.Free(t, t.id);
            }

            segmentData.arcs.Clear();

            for (int i = 0, count = segmentData.particles.Count; i < count; ++i)
            {
                ParticleSystem t = segmentData.particles[i];
                interactionManager.FreeToPool(t);
            }

            segmentData.particles.Clear();

            segmentData.parents.Clear();

            // Put the segment data into a list of segmentDatas that can be reused
            freeTrackSegmentsData.Add(segmentData);

            // Remove it from the in use list
            trackSegmentsDataInUse.Remove(segmentData);
        }

        public Arc CreateArcInCurrentTrackSegment()
        {
            Arc arc = arcPool.Obtain("Arc");
            arc.gameObject.SetActive(true);
            _currentSegmentData.arcs.Add(arc);
            return arc;
        }

        private void ChangeCurveDirection()
        {
            // Initialize variables
            curvingTime = 0.0f;
            // The bend swings from one sign to the other over curvingDuration, covering twice the
            // starting size; e.g. an initial bend of 5 travels 10 units.
            curveDistance = Mathf.Abs((2.0f * initialCurve));
            curveDirection = curvedWorld._V_CW_Y_Bend_Size_GLOBAL < 0.0f ? 1.0f : -1.0f;
            // The mover function will drive the change.
            updater += CurvedUpdate;
        }

        // This is a priority function that has to occur before or after a segment ends or begins.
        private void CurvedUpdate()
        {
            curvingTime += Time.deltaTime;

            // End the curve if needed and clamp it
            if (curvingTime >= curvingDuration)
            {
                updater -= CurvedUpdate;
                // At the end the bend snaps to exactly ± the starting size, so small frame-step
                // overshoot does not build up.
                curvedWorld._V_CW_Y_Bend_Size_GLOBAL = Mathf.Abs(initialCurve) * curveDirection;
            }
            else
            {
                // This delta is purely visual.
                float delta = Time.deltaTime / curvingDuration;
                curvedWorld._V_CW_Y_Bend_Size_GLOBAL += curveDirection * delta * curveDistance;
            }
        }

        /// <summary>
        /// Builds the segment lookups, preloads pools with every prefab used in the starting zone,
        /// and then starts the track. Objects are obtained and freed at once so they stay pooled.
        /// </summary>
        protected override void OnGameInitialized()
        {
            trackConfigModel.Organize();
            sceneryConfigModel.Organize();

            HashSet<string> obstaclePrefabs = new HashSet<string>();
            HashSet<string> propPrefabs = new HashSet<string>();
            HashSet<string> scenerySprefabs = new HashSet<string>();
            HashSet<string> pickupPrefabs = new HashSet<string>();

            TrackSegmentZone currentZone = GameRuntime.Runtime.currentLevelConfig.startingZone;

            Dictionary<TrackSegmentType, List<TrackSegmentConfigData>> segmentsByType;
            if (trackConfigModel.segmentsByZoneAndType.TryGetValue(currentZone, out segmentsByType))
            {
                foreach (List<TrackSegmentConfigData> segments in segmentsByType.Values)
                {
                    for (int i = 0, iCount = segments.Count; i < iCount; ++i)
                    {
                        TrackSegmentConfigData seg = segments[i];

                        // Store all the names for all the obstacles
                        for (int j = 0, jCount = seg.obstacleDescriptions.Count; j < jCount; ++j)
                        {
                            TrackObjectDescription obstacle = seg.obstacleDescriptions[j];
                            obstaclePrefabs.Add(obstacle.prefabName);
                        }

                        // Grab all the scenery from all the different scenery sets
                        for (int j = 0, jCount = seg.acceptableScenerySets.Count; j < jCount; ++j)
                        {
                            Pair<string, int> sceneryIndex = seg.acceptableScenerySets[j];

                            ScenerySetConfigData sceneryConfig = sceneryConfigModel.nameToSceneryConfig[sceneryIndex.First];

                            for (int k = 0, kCount = sceneryConfig.trackTileDescriptions.Count; k < kCount; ++k)
                            {
                                TrackTileDescription tile = sceneryConfig.trackTileDescriptions[k];
                                scenerySprefabs.Add(tile.prefabName);
                            }

                            for (int k = 0, kCount = sceneryConfig.propDescriptions.Count; k < kCount; ++k)
                            {
                                PropDescription prop = sceneryConfig.propDescriptions[k];
                                propPrefabs.Add(prop.prefabName);
                            }
                        }

                        // Now get the pickup names
                        for (int j = 0, jCount = seg.pickupDescriptions.Count; j < jCount; ++j)
                        {
                            TrackObjectDescription pickup = seg.pickupDescriptions[j];
                            pickupPrefabs.Add(pickup.prefabName);
                        }
                    }
                }
            }

            // Pool the names we stored above, and free them so they stay in the pool
            foreach (string name in scenerySprefabs)
            {
                Transform tile = trackTilesPool.Obtain(name);
                trackTilesPool.Free(tile, name);
            }

            foreach (string name in propPrefabs)
            {
                Transform prop = propsPool.Obtain(name);
                propsPool.Free(prop, name);
            }

            foreach (string name in obstaclePrefabs)
            {
                Obstacle o = Obstacle.Create(name);
                Obstacle.FreeToPool(o);
            }

            foreach (string name in pickupPrefabs)
            {
                Pickup p = Pickup.Create(name);
                Pickup.FreeToPool(p);
            }

            // Start to pool the powerups for the track
            for (int i = 0, count = availablePowerups.Count; i < count; ++i)
            {
                WeightedItem pow = availablePowerups[i];
                Pickup c = Pickup.Create(pow.name);
                Pickup.FreeToPool(c);
            }
            
            InitializeTrack();
            LevelUI.instance.whiteFlash.SetupFader(2f, new[] { new Color( 0f, 0f, 0f, 1f ), new Color( 0f, 0f, 0f, 0f ) } );
            LevelUI.instance.Activate( LevelUI.instance.whiteFlash );
        }
                
        // Adds a segment to the overrides by its zone and type
        private void AddOverrideSegment(TrackSegmentConfigData data)
        {
            List<TrackSegmentConfigData> outData = null;
            Dictionary<TrackSegmentType, List<TrackSegmentConfigData>> outSegment = null;
            if (!overrideSegmentsByZoneAndType.TryGetValue(data.generalParameters.zone, out outSegment))
            {
                outSegment = new Dictionary<TrackSegmentType, List<TrackSegmentConfigData>>();
                overrideSegmentsByZoneAndType[data.generalParameters.zone] = outSegment;
            }

            if (!outSegment.TryGetValue(data.generalParameters.segmentType, out outData))
            {
                outData = new List<TrackSegmentConfigData>(10);
                outSegment[data.generalParameters.segmentType] = outData;
            }

            outData.Add(data);
        }

        /// <summary>
        /// The curve is stopped and reset before clearing, so a restart does not keep a
        /// half-finished bend.
        /// </summary>
        protected override void OnLevelRestart()
        {
            updater -= CurvedUpdate;
            curvedWorld._V_CW_Y_Bend_Size_GLOBAL = initialCurve;
            ClearTrack();
        }

        protected override void OnLevelRestartCompleted()
        {
            InitializeTrack();
        }

        private void OnPlayerDeath(PlayerController player)
        {
            // Assumes a current segment exists when the player dies; a null segment would throw
            // here.
            deathSegmentName = _currentSegmentData.segmentData.id;
            TrackSegmentState state = null;
            if (segmentStates.TryGetValue(deathSegmentName, out state))
            {
                state.deathCount++;
            }
        }

        private void OnPlayerRevive(PlayerController player)
        {
            deathSegmentName = string.Empty;
            // Hide all excessive obstacles
            Collider[] nearby = Physics.OverlapSphere(player._selfTransform.position, GameRuntime.Runtime.speed * 3, allButPlayer);

            for( int i = 0, count = nearby.Length; i < count; ++i )
            {
                Collider col = nearby[i];
                ObstacleTrigger trigger = col.GetComponent<ObstacleTrigger>();
                if( trigger != null )
                {
                    trigger.target.gameObject.SetActive(false);
                }

                col.gameObject.SetActive(false);
            }
        }

        protected override void OnPowerupCollected(int typeValue)
        {
            // Candy is always excluded from the bubble rewards, and each pick is added to the list
            // so the three arcs get different power-ups.
            powerupRestrictions.Clear();
            powerupRestrictions.Add("POW_Candy");
            Powerup.Type type = (Powerup.Type)typeValue;
            if (type == Powerup.Type.BUBBLE)
            {
                // Spawn 3 arcs on the waypoints
                for (int i = 0; i < 3; ++i)
                {
                    Arc arc = CreateArcInCurrentTrackSegment();
                    Vector3 forward = Vector3.ProjectOnPlane(PlayerController.player._selfTransform.position, PlayerController.player.waypoints[i].selfTransform.right);
                    forward = PlayerController.player.waypoints[i].selfTransform.position + forward;
                    arc.selfTransform.position = forward;
                    string powerupName = PickPowerup(powerupRestrictions);
                    Pickup reward = null;
                    if (!string.IsNullOrEmpty(powerupName))
                    {
                        reward = Pickup.Pool.Obtain(powerupName);
                        powerupRestrictions.Add(powerupName);
                    }

                    arc.SpawnJumpTrajectory(GameRuntime.Runtime.speed, 0.2f, GameRuntime.Runtime.bubbleBounceHeight, GameRuntime.Runtime.bubbleBounceDuration, PlayerController.player.jumpCurve, reward, 2f);
                }
            }
        }

        protected override void OnRunEnd()
        {
            segmentReport.Clear();
            foreach (KeyValuePair<string, TrackSegmentState> pair in segmentStates)
            {
                segmentReport.Add(new LevelSegment(pair.Key, GameRuntime.Runtime.GetLevelNumber(), pair.Value.spawnCount, pair.Value.deathCount));
            }

            reportSegmentsSignal.Dispatch(segmentReport);
        }

        protected override void OnParticleRequested(InteractionDescription description, IInteractable first, IInteractable other)
        {
            ParticleSystem p = interactionManager.Create(description.otherEffect);
            p.gameObject.SetActive(true);
            p.transform.position = interactionManager.GetEffectPosition(first.selfCollider, other.selfCollider, description.otherLocator);

            if (description.attachToOther)
            {
                p.transform.SetParent(first.selfTransform);
            }
            else
            {
                p.transform.SetParent(_currentSegmentData.rootObject);
            }
            _currentSegmentData.particles.Add(p);
        }

        public override void FinishPowerupSetup()
        {
            base.FinishPowerupSetup();
            // When no power-ups are configured, six defaults of equal weight are added.
            // powerupTotalWeights is not changed here.
            if (availablePowerups.Count == 0)
            {
                WeightedItem item = new WeightedItem();
                item.name = "POW_Candy";
                item.weight = 100.0f;
                availablePowerups.Add(item);
                item = new WeightedItem();
                item.name = "POW_Magnet";
                item.weight = 100.0f;
                availablePowerups.Add(item);
                item = new WeightedItem();
                item.name = "POW_Double";
                item.weight = 100.0f;
                availablePowerups.Add(item);
                item = new WeightedItem();
                item.name = "POW_Shoes";
                item.weight = 100.0f;
                availablePowerups.Add(item);
                item = new WeightedItem();
                item.name = "POW_Super";
                item.weight = 100.0f;
                availablePowerups.Add(item);
                item = new WeightedItem();
                item.name = "POW_Fame";
                item.weight = 100.0f;
                availablePowerups.Add(item);
            }
        }

        // Resets the default powerup pool
        public void ResetPowerups()
        {
            powerupTotalWeights = 0.0f;
            availablePowerups.Clear();
        }

        // Pick a powerup according to the overal weights
        public string PickPowerup()
        {
            // Weighted pick: a value in [0, total) walks down the list; e.g. weights 100/100 with
            // a value of 130 land on the second item. If powerupTotalWeights does not match the
            // list, this returns an empty string.
            float pickedVariable = Random.Range(0.0f, powerupTotalWeights);
            for (int i = 0, count = availablePowerups.Count; i < count; ++i)
            {
                WeightedItem item = availablePowerups[i];
                if (pickedVariable < item.weight)
                {
                    return item.name;
                }

                pickedVariable -= item.weight;
            }

            // If we don't find anything return an empty String.
            return string.Empty;
        }

        public string PickPowerup(List<string> restrictions)
        {
            if (restrictions == null)
            {
                return PickPowerup();
            }

            float pickedVariable = Random.Range(0.0f, powerupTotalWeights);
            for (int i = 0, count = availablePowerups.Count; i < count; ++i)
            {
                WeightedItem item = availablePowerups[i];
                // A restricted item still takes away its weight, so a value that lands on it gives
                // an empty string instead of moving on.
                if (pickedVariable < item.weight && !restrictions.Contains(item.name))
                {
                    return item.name;
                }

                pickedVariable -= item.weight;
            }

            // If we don't find anything return an empty string
            return string.Empty;
        }

        public static TrackSegmentRuntimeData currentSegmentData
        {
            get
            {
                // Throws when no Track is alive, because instance is cleared in OnDestroy.
                return instance._currentSegmentData;
            }
        }
    }
}
