/*
 * Builds and drives the level map. It puts a button on each level placeholder and a gate object on
 * each gate placeholder. It picks each button's look from its recorded stars and decides which
 * gates are open, locked or waiting for a key. setupButtonsAndGates rebuilds all of this and then
 * sets queuedGateAnimationReady. Update later plays the star or gate animation earned on the last
 * run, scrolls the camera with drag inertia or toward the next playable level, and times the
 * follow-up particles. Drag and tap gestures open levels, mystery boxes or the locked-gate menu,
 * unless MapActionsDisabled blocks them.
 */
using UnityEngine;
using System;
using System.IO;
using DarkTonic.MasterAudio;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class MapManager : GameView , IMapImagesDisplayer
	{
        [Inject]
        public AchievementManager achievementManager { get; set; }
		public StartLevelScreen startLevelScreen;
		public TTShop shop;
		public Camera camera;
		public GameObject prefabLocked, prefabUnfinished, prefabFinished1, prefabFinished2, prefabFinished3, prefabGate, numberPrefab, prefabButton, mysteryBoxPrefab;
		public Sprite digit0,digit1,digit2,digit3,digit4,digit5,digit6,digit7,digit8,digit9, slash;
		public Collider[] levelPlaceholders;
		public GameObject[] levelButtonObjects;
		public GameObject[] gateObjects;
		public const float CAMERA_START = -328f;
		public const float CAMERA_END = 767f;
		public const float CAMERA_ONESCREEN_DISTANCE = 90f; //changed from 33f to 90f to compensate flipped y axis during gestures.
		/// <summary>
		/// Pending star animation for the level just returned from. The trigger name and button
		/// index are filled by SetButtonStateOrPrepareAnimation and consumed once by
		/// PlayQueuedGateAnimation. animationQueueNextIndex marks the following level, whose unlock
		/// animation runs after the camera arrives.
		/// </summary>
		private string animationQueueName = string.Empty;
		private int animationQueueIndex = -1;
		private int animationQueueNextIndex = -1;

		public const float CAMERA_ADDS_TO_LEVEL_COORDZ = -67f;
		/// <summary>
		/// Wait in seconds before the camera starts moving after each star transition (from-to star
		/// counts). They are copied into animationDelay together with the matching trigger and
		/// effect.
		/// </summary>
		public const float delay_0to1 = 0.6f;
		public const float delay_0to2 = 0.93f;
		public const float delay_0to3 = 1.6f;
		public const float delay_1to2 = 0.33f;
		public const float delay_1to3 = 1f;
		public const float delay_2to3 = 0.66f;
		private float animationDelay = 0f;
		
		public GameObject effectNextLevel, effectUnlockLevel, effectStar_0to1, effectStar_0to2, effectStar_0to3, effectStar_1to2, effectStar_1to3, effectStar_2to3;
		private GameObject effectStar;
		private ParticleSystem effUnlockLevel, effNextLevel, effOpenStars;
		private bool startedDrag, cameraMover;
		/// <summary>
		/// deltaPos is the last drag step in world units. While no drag is active, Update keeps
		/// applying it as inertia.
		/// </summary>
		private float deltaPos, timestampAnimateCamera, timestampAnimateNextButton;
		private bool availableAnimateCamera, availableAnimateNextButton;
		public MapPlayerLeaderboardView LeaderboardsObject;
		private bool queuedGateAnimationReady = false;
		private bool queuedGateAnimationStarted = false;
		/// <summary>
		/// Levels that hold a mystery box until the player opens it. In the tap handler, only 5
		/// falls in the range that uses the first, hardcoded reward.
		/// </summary>
		private int[] mysteryBoxIndexes = { 5, 15, 25, 35, 45, 55, 65, 75, 85, 95 };
		public int lastFoundLevel = -1;

		protected override void Awake()
		{
			base.Awake();
			// Resets timeScale because MapActionsDisabled measures in unscaled time while the
			// map's animations run on scaled time.
			Time.timeScale = 1f;
			clickTimestamp = 0f;
		}

		// Use this for initialization
		protected override void Start ()
		{
			// The gesture handlers are subscribed before the map is built. Each handler checks
			// MapActionsDisabled before acting.
			base.Start();
			
			TTouchKit.instance.DragGestureStartEvent         += onDragStart;
			TTouchKit.instance.DragGestureEvent              += onDragActive;
			TTouchKit.instance.DragGestureEndEvent           += onDragEnd;
			TTouchKit.instance.tapGestureEvent               += onTap;
			
			ResetLocalVariables();
			setupButtonsAndGates();
		}

		public void ResetLocalVariables()
		{
			// Clears every pending animation and camera flag, so a rebuild does not replay an
			// animation queued by an earlier build.
			animationQueueName = string.Empty;
			animationQueueIndex = -1;
			animationQueueNextIndex = -1;
			
			animationDelay = 0f;
			
			startedDrag = false;
			cameraMover = false;
			
			timestampAnimateCamera = 0f;
			timestampAnimateNextButton = 0f;
			availableAnimateCamera = false;
			availableAnimateNextButton = false;
			queuedGateAnimationReady = false;
			queuedGateAnimationStarted = false;
		}

		/// <summary>
		/// Levels per gate, read once per rebuild. Every index helper (gateByIndex, levelByIndex,
		/// indexByLevel, numberOfGates) divides by it, so it must be set before any of them is
		/// called.
		/// </summary>
		public int cachedGateAfterEveryXLevels;
		public void setupButtonsAndGates(){//called also from MapGuiController after RESET Progress was confirmed.
			// The map root is activated before the rebuild so the components and objects below can
			// be reached.
			bool wasActive = levelPlaceholders[0].transform.root.gameObject.activeInHierarchy;
			if(!wasActive)
			{
				levelPlaceholders[0].transform.root.gameObject.SetActive(true);
			}
			cachedGateAfterEveryXLevels = gameObject.GetComponent<MapLevelsManager>().gateAfterEveryXLevels();
			for(int i = 0, imax = levelPlaceholders.Length; i<imax; i++) 
			{
				Collider placeholder = levelPlaceholders[i];
				placeholder.gameObject.GetComponent<LevelNumberScipt>().isGate = false;
				placeholder.gameObject.GetComponent<LevelNumberScipt>().isUnlocked = false;
				placeholder.gameObject.GetComponent<LevelNumberScipt>().canOpenLockedGateMenu = false;
				placeholder.gameObject.GetComponent<LevelNumberScipt>().doNotShowNumbers = false;
				placeholder.gameObject.GetComponent<LevelNumberScipt>().destroyMysteryBox();
			}
			// Old buttons and gates are destroyed so a rebuild, for example after a progress
			// reset, does not stack new instances on top of them. Both arrays are indexed from 1.
			for(int i = 0; i < levelButtonObjects.Length; i++)
			{
				if(levelButtonObjects[i] != null)
					Destroy(levelButtonObjects[i]);
			}
			int gateObjectCount = gateObjects.Length;
			for(int i = 0; i < gateObjectCount; i++){
				if(gateObjects[i] != null)
					Destroy(gateObjects[i]);
			}			
			
			// Walk state. starssum is the running star total. wasUnfinished is set by the first
			// level with 0 stars, and every later level is drawn locked. fullStarsAfterGate counts
			// the levels with stars since the last gate. wasUnfinishedAfterGate locks everything
			// past a gate whose star requirement is not met.
			bool wasUnfinished = false;
			int starssum = 0;
			int fullStarsAfterGate = 0;
			bool gateReachedWithFullStars = false;
			bool wasUnfinishedAfterGate = false;
			
			//find the most recent gate (if any) and count the stars needed to open NEXT gate, for the new gate animation
			int mostRecentGateIndex = -1;
			int starsCountedAfterPreviousGate = -1;
			int starsRequiredForNextGate = -1;
			bool wasSomeLockedGateJustUnlocked = false;
			
			for(int i = 1; i <= numberOfGates(); i++) 
			{
				// Gate i sits on placeholder (N+1)*i-1, where N is the number of levels per gate.
				// With N = 10, gate 1 is placeholder 10 and gate 2 is placeholder 21.
				gateObjects[i] = (GameObject)Instantiate(prefabGate, new Vector3(gateByIndex(i).transform.position.x, 0.35f, gateByIndex(i).transform.position.z), prefabGate.transform.rotation);
				gateObjects[i].transform.parent = gateByIndex(i).transform;
				gateByIndex(i).GetComponent<LevelNumberScipt>().isGate = true;
			}
			
			int lastLevel = gameObject.GetComponent<MapGuiControl>().playerState.lastStartedLevel();
			for(int i = 1; i <= numberOfLevels(); i++) 
			{
				int stars = gameObject.GetComponent<MapLevelsManager>().levelStars(getLevelStringID(i));
				starssum+=stars;
				if(stars > 0)
				{
					fullStarsAfterGate++;
					// Any starred level after a gate clears the flag, so at the end it stays true
					// only when the most recent qualifying gate was the last progress made.
					gateReachedWithFullStars = false;
				}
			
				// A negative star count means the level is locked. When the button is created with
				// setUnlocked false, taps and presses ignore it.
				if(stars < 0 || wasUnfinished || wasUnfinishedAfterGate)
				{	// locked or unavailable level
					levelButtonObjects[i] = makeButtonInstance(prefabLocked, i, false, false);
				}
				else if(stars == 0)
				{	// unlocked one
					levelButtonObjects[i] = makeButtonInstance(prefabUnfinished, i, false, true);
					SetButtonStateOrPrepareAnimation(i, lastLevel, stars);
					wasUnfinished = true;
					lastFoundLevel = i;
					unfinishedLevelZcoord = getCoordsInsideCameraRange(levelByIndex(i).transform.position.z);
				}
				else if (stars == 1)
				{
					levelButtonObjects[i] = makeButtonInstance(prefabFinished1, i, false, true);
					SetButtonStateOrPrepareAnimation(i, lastLevel, stars);
				}
				else if (stars == 2)
				{
					levelButtonObjects[i] = makeButtonInstance(prefabFinished2, i, false, true);	
					SetButtonStateOrPrepareAnimation(i, lastLevel, stars);
				}
				else if (stars == 3)
				{
					// Only the three-star button is created raised.
					levelButtonObjects[i] = makeButtonInstance(prefabFinished3, i, true, true);
					SetButtonStateOrPrepareAnimation(i, lastLevel, stars);
				}
				
				
				// A gate follows every Nth level, so gateIndex is its 1-based number. Gates beyond
				// the gateObjects array are skipped.
				if(i % cachedGateAfterEveryXLevels == 0)
				{
					int gateIndex = i / cachedGateAfterEveryXLevels;
					if(gateIndex < gateObjectCount)
					{
						// Star total too low for this gate. If every level in the block has stars
						// and none is unfinished, the gate is reachable. It then either offers the
						// locked-gate menu and key panel, with the camera focused just before the
						// gate, or opens if IsGateUnlockedWithEdgar says so, which lets the walk
						// continue past it.
						if(starssum < gameObject.GetComponent<MapLevelsManager>().starsRequiredForGate(gateIndex)){
							wasUnfinishedAfterGate = true;
							if(!wasUnfinished && fullStarsAfterGate == cachedGateAfterEveryXLevels)
							{
								if(!gameObject.GetComponent<MapGuiControl>().playerState.IsGateUnlockedWithEdgar(gateIndex))
								{
									gateByIndex(gateIndex).GetComponent<LevelNumberScipt>().canOpenLockedGateMenu = true;
									CheckAndSetIfGateReachedFirstTimeButLocked(gateIndex);
									gameObject.GetComponent<MapGuiControl>().keyUnlocksGateIndex = gateIndex;
									//check which level to focus the screen on:
									unfinishedLevelZcoord = getCoordsInsideCameraRange(levelByIndex(i).transform.position.z - 10f);
								}
								else
								{
									gateObjects[gateIndex].GetComponent<Animator>().SetTrigger("GateMap_OpenedTrigger"); 
									gateByIndex(gateIndex).GetComponent<LevelNumberScipt>().isUnlocked = true;
									wasUnfinishedAfterGate = false;
									wasSomeLockedGateJustUnlocked = true;
								}
							}								
							else if (fullStarsAfterGate == 0)
							{
								gateByIndex(gateIndex).GetComponent<LevelNumberScipt>().doNotShowNumbers = true;
							}
						}
						else
						{
							// store the most recent gate this time, when greater stars threshold than current;
							// this will be the gate to animate in case keys are not involved
							if(!wasUnfinished)
							{
								// Enough stars. The previously remembered gate is opened right
								// away, and this gate replaces it, so only the furthest passed
								// gate is left for the animation and key check after the loop.
								if(mostRecentGateIndex > 0)
								{
									gateObjects[mostRecentGateIndex].GetComponent<Animator>().SetTrigger("GateMap_OpenedTrigger"); 
									gateByIndex(mostRecentGateIndex).GetComponent<LevelNumberScipt>().isUnlocked = true;
									wasSomeLockedGateJustUnlocked = true;
								}
								starsCountedAfterPreviousGate = starssum;
								mostRecentGateIndex = gateIndex;
								starsRequiredForNextGate = gameObject.GetComponent<MapLevelsManager>().starsRequiredForGate(gateIndex);
							}
						}
						
						if(!wasUnfinished && fullStarsAfterGate == cachedGateAfterEveryXLevels && starssum>=gameObject.GetComponent<MapLevelsManager>().starsRequiredForGate(gateIndex))
							gateReachedWithFullStars = true;
						// The block counter restarts at every gate. The gate is then labelled with
						// the running total against its requirement.
						fullStarsAfterGate = 0;
						gateByIndex(gateIndex).GetComponent<LevelNumberScipt>().setGateNumbers(gateObjects[gateIndex], starssum, gameObject.GetComponent<MapLevelsManager>().starsRequiredForGate(gateIndex),this);
						
						
					}
				}
				
				if(HasLevelMysteryBox(i))
				{
					var targetLevel = levelByIndex(i);
					targetLevel.GetComponent<LevelNumberScipt>().instantiateMysteryBox(targetLevel, this);
				}
				
			}
			
			//gate animation condition checks: check if keys involved, then play the (last) gate animation:
			if(mostRecentGateIndex > 0)
			{
				if(gateReachedWithFullStars) {
					if(!gameObject.GetComponent<MapGuiControl>().playerState.isGateAlreadyUnlocked(mostRecentGateIndex))
					{
						gameObject.GetComponent<MapGuiControl>().ActivateKeyPanel();
						gameObject.GetComponent<MapGuiControl>().setKeyPanelStarNumbers(starsCountedAfterPreviousGate, starsRequiredForNextGate);
						gameObject.GetComponent<MapGuiControl>().keyObject.GetComponent<Animator>().Play("GateKey_first");
						gameObject.GetComponent<MapGuiControl>().keyUnlocksGateIndex = mostRecentGateIndex;
					}
					else
					{
						gateObjects[mostRecentGateIndex].GetComponent<Animator>().SetTrigger("GateMap_OpenedTrigger"); 
						gateByIndex(mostRecentGateIndex).GetComponent<LevelNumberScipt>().isUnlocked = true;
						wasSomeLockedGateJustUnlocked = true;
					}
				} else {
					gateObjects[mostRecentGateIndex].GetComponent<Animator>().SetTrigger("GateMap_OpenedTrigger"); 
					gateByIndex(mostRecentGateIndex).GetComponent<LevelNumberScipt>().isUnlocked = true;
					wasSomeLockedGateJustUnlocked = true;
				}
				
			}
			
			// Starts the camera on the last started level, 67 units before its clamped z
			// coordinate.
			if(lastLevel > 0){
				float levelZ = getCoordsInsideCameraRange(levelByIndex(lastLevel).transform.position.z);
				camera.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, levelZ + CAMERA_ADDS_TO_LEVEL_COORDZ);
			}
			
			//Achievements:
			if(wasSomeLockedGateJustUnlocked) {
				achievementManager.Complete("path_to_fame");
			}
			// The three star achievements all get the same total. path_to_fame is completed only
			// when some gate was opened during this rebuild.
			achievementManager.SetProgress("up_and_coming", starssum);
			achievementManager.SetProgress("shining_bright", starssum);
			achievementManager.SetProgress("star_studded", starssum);

			// Lets Update play the queued animation once the map accepts input.
			queuedGateAnimationReady = true;
		}

		private void SetButtonStateOrPrepareAnimation(int levelNumber, int lastLevel, int stars)
		{
			// initialState is the star look drawn before any animation. For the level just played,
			// it is the star count the player already had.
			int initialState = stars;

			if(levelNumber == lastLevel) //Playing if coming back from level.
			{
				
				// oldstars is the count already animated for this level; a negative value means
				// none was recorded. Example: returning from level 4 with 2 stars and oldstars 0
				// draws the button as playable, queues Button_star2Trigger with effectStar_0to2,
				// and sets a 0.93 s delay.
				int oldstars = gameObject.GetComponent<MapGuiControl>().playerState.starsForGateAnimation(lastLevel);

				if(stars > 0 && stars > oldstars) //Actually some stars earned
				{   
					if(oldstars < 0)
					{
						initialState = 0;
					}
					else
					{
						initialState = oldstars;
					}
					
					animationQueueIndex = lastLevel;

					if(stars == 1 && oldstars <= 0) {
						animationQueueName = "Button_star1Trigger";
						effectStar = effectStar_0to1;
						animationDelay = delay_0to1;
					} else if(stars == 2 && oldstars <= 0) {
						animationQueueName = "Button_star2Trigger";
						effectStar = effectStar_0to2;
						animationDelay = delay_0to2;
					} else if(stars == 3 && oldstars <= 0) {
						animationQueueName = "Button_star3Trigger";
						effectStar = effectStar_0to3;
						animationDelay = delay_0to3;
					} else if(stars == 2 && oldstars == 1) {
						animationQueueName = "Button_1_to_2_Trigger";
						effectStar = effectStar_1to2;
						animationDelay = delay_1to2;
					} else if(stars == 3 && oldstars == 1) {
						animationQueueName = "Button_1_to_3_Trigger";
						effectStar = effectStar_1to3;
						animationDelay = delay_1to3;
					} else if(stars == 3 && oldstars == 2) {
						animationQueueName = "Button_2_to_3_Trigger";
						effectStar = effectStar_2to3;
						animationDelay = delay_2to3;
					}

					// The rate-us panel is offered only the first time a level earns stars.
					// setGateAnimationDone records the new count, so the same animation is not
					// queued on the next rebuild.
					if(stars > 0 && oldstars <= 0)
					{
						RateUsManager.instance.OpenRateUsPanel(levelNumber);
					}

					gameObject.GetComponent<MapGuiControl>().playerState.setGateAnimationDone(lastLevel, stars);
					
				}
				
			}
			
			
			string initState = "State_playable";
			
			if(initialState == 1) 
			{
				initState = "State_star1";
			} 
			else if(initialState == 2)
			{
				initState = "State_star2";
			} 
			else if(initialState == 3)
			{
				initState = "State_star3";
			}
			
			// Levels are processed in ascending order. If the previous level has a queued star
			// animation and this one has no stars, this is the newly unlocked level: its idle
			// state and particle are held back for AnimateNextButton.
			if(animationQueueIndex == levelNumber - 1 && stars == 0)
			{
				animationQueueNextIndex = levelNumber;
			}
			else
			{
				//set idle state:
				Animator anim = levelButtonObjects[levelNumber].GetComponentInChildren<Animator>();
				if(anim != null)
					anim.Play(initState);
				if(stars == 0) {
					instantiateNextLevelParticle(levelNumber);
				}
			}
			
		}

		private void Update()
		{	
			// Inertia. After a drag ends, the last step keeps moving the camera and shrinks by 10%
			// per frame until it is 0.01 or less.
			if(!startedDrag && Mathf.Abs(deltaPos) > 0.01f) {
				moveCameraZ(deltaPos);
				deltaPos *= 0.9f;
			}

			// Manual scrolling cancels the automatic camera move but still plays the unlock
			// animation.
			if(Mathf.Abs(deltaPos) > 0.01f && cameraMover) {
				AnimateNextButton();
				cameraMover = false;
			}
			
			if(cameraMover) {
				// unfinishedLevelZcoord starts at CAMERA_START, so until an unfinished level is
				// found the target falls below the range and the move is dropped. Otherwise the
				// camera closes 10% of the remaining distance each frame and triggers
				// AnimateNextButton when it arrives.
				if(unfinishedLevelZcoord + CAMERA_ADDS_TO_LEVEL_COORDZ < CAMERA_START) {
					cameraMover = false;
				} else {
					float deltaZ = unfinishedLevelZcoord + CAMERA_ADDS_TO_LEVEL_COORDZ - camera.transform.position.z;
					if(Mathf.Abs(deltaZ) > 0.01f) {
						camera.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, camera.transform.position.z + 0.1f * deltaZ);
					} else {
						AnimateNextButton();
						cameraMover = false;
					}
				}
			}
			
			// Starts the camera move once the star animation's delay has passed since
			// PlayQueuedGateAnimation.
			if(availableAnimateCamera && Time.time > timestampAnimateCamera + animationDelay)
			{
				animationDelay = 0f;
				cameraMover = true;
				availableAnimateCamera = false;
				timestampAnimateCamera = 0f;
				
			}
			
			// One second after the unlock animation, the idle next-level particle is added to that
			// button.
			if(availableAnimateNextButton && Time.time > timestampAnimateNextButton + 1f)
			{
				instantiateNextLevelParticle(animationQueueNextIndex);
				availableAnimateNextButton = false;
				timestampAnimateNextButton = 0f;
			}
			
			// The queued animation waits until popups are closed and runs only once per build.
			if(queuedGateAnimationReady && !queuedGateAnimationStarted && !MapActionsDisabled())
			{
				PlayQueuedGateAnimation();
				queuedGateAnimationStarted = true;
			}
		}
		
		private void PlayQueuedGateAnimation()
		{
			// With a star animation queued, the trigger and star particle play and the camera
			// waits animationDelay. With none queued, the camera starts moving at once. The queue
			// is cleared in both cases.
			if(animationQueueIndex > 0 && animationQueueName.Length > 0)
			{
				levelButtonObjects[animationQueueIndex].GetComponentInChildren<Animator>().SetTrigger(animationQueueName);
				if(null != effectStar) {
					effOpenStars = Instantiate(effectStar.GetComponent<ParticleSystem>());
					Transform t = levelButtonObjects[animationQueueIndex].transform;
					effOpenStars.transform.parent = t;
					effOpenStars.transform.position = new Vector3(t.position.x , t.position.y , t.position.z);
				}
				timestampAnimateCamera = Time.time;
				availableAnimateCamera = true;
			}
			else
			{
				cameraMover = true;
			}
			animationQueueIndex = -1;
			animationQueueName = string.Empty;
		
		}
		
		private void AnimateNextButton()
		{
			// Does nothing when no level was marked as next. Otherwise it plays the unlock trigger
			// and particle 0.2 units above the button, then arms the one-second timer in Update.
			if(animationQueueNextIndex > 0) {
				levelButtonObjects[animationQueueNextIndex].GetComponentInChildren<Animator>().SetTrigger("Button_unlockTrigger");
				effUnlockLevel = Instantiate(effectUnlockLevel.GetComponent<ParticleSystem>());
				Transform t = levelButtonObjects[animationQueueNextIndex].transform;
				effUnlockLevel.transform.parent = t;
				effUnlockLevel.transform.position = new Vector3(t.position.x , t.position.y + 0.2f, t.position.z);
				timestampAnimateNextButton = Time.time;
				availableAnimateNextButton = true;
			}
		}
		
		private void instantiateNextLevelParticle(int buttonIndex) 
		{
			Transform t = levelButtonObjects[buttonIndex].transform;
			effNextLevel = Instantiate(effectNextLevel.GetComponent<ParticleSystem>());
			effNextLevel.transform.parent = t;
			effNextLevel.transform.position = new Vector3(t.position.x , t.position.y + 0.2f, t.position.z);
		}

		private void moveCameraZ(float delta)
		{
			// Dragging by positive delta moves the camera toward lower z. At either bound the
			// camera is clamped and the remaining inertia reverses at a sixth of its size, so 12
			// becomes -2 and gives a small bounce.
			float togo = camera.transform.position.z - delta;
			if(togo < CAMERA_START){
				camera.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, CAMERA_START);
				deltaPos = -deltaPos/6;
			} else if(togo > CAMERA_END) {
				camera.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, CAMERA_END);
				deltaPos = -deltaPos/6;
			} else {
				camera.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, togo);
			}
		}

		/// <summary>
		/// Clamps a level's z coordinate so that, with the -67 offset, it lands exactly on the
		/// camera bounds: -261-67 = -328 = CAMERA_START and 834-67 = 767 = CAMERA_END.
		/// </summary>
		private float getCoordsInsideCameraRange(float f){
			if(f < -261f)
				return -261f;
			if(f > 834f)
				return 834f;
			return f;
		}
		
		private void CheckAndSetIfGateReachedFirstTimeButLocked(int gateIndex)
		{
			// The reached-but-locked state is stored, so the analytics event fires once per gate
			// here.
			if(!gameObject.GetComponent<MapGuiControl>().playerState.IsGateReachedButLockedNoStars(gateIndex))
			{
				gameObject.GetComponent<MapGuiControl>().playerState.SetGateReachedButLockedNoStars(gateIndex);
				gameObject.GetComponent<MapGuiControl>().deltaDNAmanager.GateReachedButLockedEvent(gateIndex);
			}
		}

		
		private GameObject makeButtonInstance(GameObject buttonPrefab, int number, bool raised, bool setUnlocked)
		{
			// The instance is always prefabButton; the given prefab supplies only the rotation.
			// The star look comes from the animator states set afterwards.
			GameObject buttonObject = (GameObject)Instantiate(prefabButton, new Vector3(levelByIndex(number).transform.position.x, 0f, levelByIndex(number).transform.position.z), buttonPrefab.transform.rotation);
			buttonObject.transform.parent = levelByIndex(number).transform;
			levelByIndex(number).GetComponent<LevelNumberScipt>().setNumber(buttonObject, number, this, raised);
			if(setUnlocked) levelByIndex(number).GetComponent<LevelNumberScipt>().isUnlocked = true;
			return buttonObject;
		}
		
		public void DisplayImageForLevel(int levelNumber, Texture2D picture)
		{
			GameObject obj = levelByIndex(levelNumber);
			obj.GetComponent<LevelNumberScipt>().instantiatePicture(obj, picture, this);
		}
		
		private int numberOfGates()
		{
			// Placeholders repeat as N levels plus one gate. With 110 placeholders and N = 10,
			// there are 10 gates and 100 levels.
			return (levelPlaceholders.Length / (cachedGateAfterEveryXLevels + 1));
		}
		private int numberOfLevels()
		{
			return (levelPlaceholders.Length - numberOfGates());
		}
		private GameObject gateByIndex(int index)
		{
			if(index > numberOfGates())
				return null;
			return levelPlaceholders[(cachedGateAfterEveryXLevels + 1) * index - 1].gameObject;
		}
		private GameObject levelByIndex(int index)
		{
			if(index > numberOfLevels())
				return null;
			// Skips one gate slot per completed block. With N = 10, level 1 maps to placeholder 0,
			// level 10 to 9, and level 11 to 11.
			return levelPlaceholders[index + (index - 1) / cachedGateAfterEveryXLevels - 1].gameObject;
		}
		private int findLevelPlacehonderIndex(Collider col)
		{
			for(int i = levelPlaceholders.Length, j = 0; j < i; j++){
				if(levelPlaceholders[j] == col)
					return j;
			}
			return -1;
		}
		
		/// <summary>
		/// Inverse of levelByIndex for a placeholder index, returning -1 on a gate. With N = 10,
		/// placeholder 11 gives (10*12-1)/11+1 = 11.
		/// </summary>
		private int indexByLevel(int lvlIndex)
		{
			if(levelPlaceholders[lvlIndex].GetComponent<LevelNumberScipt>().isGate)
				return -1;
			return (cachedGateAfterEveryXLevels * (lvlIndex + 1) - 1) / (cachedGateAfterEveryXLevels + 1) + 1;
		}
		
		private int gateIndexByLevel(int lvlIndex)
		{
			// Returns a gate number only for a gate that is still locked. With N = 10, placeholder
			// 21 gives 22/11 = 2.
			if(levelPlaceholders[lvlIndex].GetComponent<LevelNumberScipt>().isGate && !levelPlaceholders[lvlIndex].GetComponent<LevelNumberScipt>().isUnlocked)
			{
				return (lvlIndex+1)/(cachedGateAfterEveryXLevels+1);
			}
			return -1;
		}
		
		float unfinishedLevelZcoord = MapManager.CAMERA_START;
		
		/// <summary>
		/// Level numbers start at 1; any smaller number yields null.
		/// </summary>
		private string getLevelStringID(int i)
		{
			if(i>0)
			{
				return gameObject.GetComponent<MapLevelsManager>().levelName(i);
			}
			return null;
		}

		int buttonPressedIndex = -1;
		private void turnOffButtonDim()
		{
			buttonPressed = false;
		}
		private bool buttonPressed;
		private float buttonPressedX, buttonPressedY;
		private float clickTimestamp;
		
		/// <summary>
		/// Starting a drag over an unlocked level button inside the band between 11% and 70% of the
		/// screen height records a possible press. If the finger barely moves, onDragEnd opens that
		/// level.
		/// </summary>
		public void onDragStart(Vector3 currentPos) {
			if(MapActionsDisabled())
				return;
			if(!startedDrag) {
				startedDrag = true;
				gameObject.GetComponent<MapGuiControl>().DisablePleaseLoginPanelOnMapMove();

				Ray ray = camera.ScreenPointToRay(currentPos);
				RaycastHit[] hits = Physics.RaycastAll(ray);
				for (int i = hits.Length, j = 0; j < i; j++)
				{
					if(hits[j].collider.gameObject.CompareTag("LevelOnMap")) {
						float rectY = currentPos.y / Screen.height;
						if(rectY < 0.7f && rectY > 0.11f) {
							int buttonIndex = indexByLevel(findLevelPlacehonderIndex(hits[j].collider));
							if(buttonIndex > 0 && hits[j].collider.GetComponent<LevelNumberScipt>().isUnlocked) {
								buttonPressed = true;
								buttonPressedIndex = buttonIndex;
								buttonPressedX = currentPos.x;
								buttonPressedY = currentPos.y;
							}
						}
					}
				}
			}
		}
		
		public void onDragActive(Vector3 currentPos, Vector3 prevPos) {
			if(MapActionsDisabled())
				return;
			if(startedDrag) {
				// Converts the pixel step into world units, with a full screen height equal to 90
				// units. On a 1080-pixel screen, a 108-pixel drag moves 9 units.
				deltaPos = (currentPos.y - prevPos.y) * (CAMERA_ONESCREEN_DISTANCE / Screen.height);
				
				moveCameraZ(deltaPos);

				// Moving more than a tenth of the screen height vertically, or a tenth of the
				// width horizontally, turns the press into a plain scroll.
				if((buttonPressed && Mathf.Abs(buttonPressedY - currentPos.y) > Screen.height / 10) || Mathf.Abs(buttonPressedX - currentPos.x) > Screen.width / 10) {
					turnOffButtonDim();
				}
			}
		}
		
		public void onDragEnd(Vector3 currentPos, Vector3 prevPos, float duration) {
			if(MapActionsDisabled())
				return;
			if(startedDrag) {
				// Clearing startedDrag lets Update carry on with the last deltaPos as inertia.
				startedDrag = false;
			}
			
			if(buttonPressed) {
				turnOffButtonDim();
				
				float rectY = currentPos.y / Screen.height; //ignore taps above UI
				if(rectY < 0.7f && rectY > 0.11f) {
					OpenLevel(buttonPressedIndex);
				}
				return;
			}
		}
		
		public void onTap(Vector3 inputPos) {
			if(MapActionsDisabled())
				return;
			Ray ray = camera.ScreenPointToRay(inputPos);
			RaycastHit[] hits = Physics.RaycastAll(ray);
			
			for (int i = hits.Length, j = 0; j < i; j++)
			{
				if(hits[j].collider.gameObject.CompareTag("LevelOnMap")) {
					float rectY = inputPos.y / Screen.height; //ignore taps above UI
					if(rectY < 0.7f && rectY > 0.11f) {
						if(!hits[j].collider.GetComponent<LevelNumberScipt>().isGate) {
							int buttonIndex = indexByLevel(findLevelPlacehonderIndex(hits[j].collider));
							if(buttonIndex > 0 && levelByIndex(buttonIndex).GetComponent<LevelNumberScipt>().isUnlocked) {

								// An unopened mystery box takes priority over opening the level.
								// It is marked opened and removed before the reward screen
								// appears, and levels up to 10 use the first, hardcoded reward
								// callback.
								if(HasLevelMysteryBox(buttonIndex))
								{
									gameObject.GetComponent<MapGuiControl>().playerState.SetMysteryBoxOpened(buttonIndex);
									levelByIndex(buttonIndex).GetComponent<LevelNumberScipt>().destroyMysteryBox();

									if(buttonIndex <= 10)
									{
										UnlockScreen.Create().UnlockRareMysteryBox(gameObject.GetComponent<MapGuiControl>().CollectMysteryBoxStuffFirstHardcode, null);
									}
									else
									{
										UnlockScreen.Create().UnlockRareMysteryBox(gameObject.GetComponent<MapGuiControl>().CollectMysteryBoxStuff, null);
									}
									
								}
								else
								{
									OpenLevel(buttonIndex);
								}
								turnOffButtonDim();

								return;
							}
						}
						// Tapping a locked gate that the rebuild marked as reachable shows its
						// star count against the total needed. The analytics event is sent after
						// the gateIndex check, whatever its result.
						if(hits[j].collider.GetComponent<LevelNumberScipt>().isGate &&
							hits[j].collider.GetComponent<LevelNumberScipt>().canOpenLockedGateMenu) {
							int gateIndex = gateIndexByLevel(findLevelPlacehonderIndex(hits[j].collider));
							if(gateIndex > 0) {
								gameObject.GetComponent<MapGuiControl>().ClickedOnLockedGate(
									gateObjects[gateIndex].GetComponentInParent<LevelNumberScipt>().stars,
									gateObjects[gateIndex].GetComponentInParent<LevelNumberScipt >().totalStars);
							}
							gameObject.GetComponent<MapGuiControl>().deltaDNAmanager.GateReachedButLockedEvent(gateIndex);
						}
					}
				}
			}
		}

		private bool HasLevelMysteryBox(int levelIndex)
		{
			bool hasMysteryBox = false;
			// Membership in the fixed list, overridden to false once the player state records the
			// box as opened.
			for(int i = 0, imax = mysteryBoxIndexes.Length; i<imax; i++)
			{
				 if(levelIndex == mysteryBoxIndexes[i])
				 {
					hasMysteryBox = true;
				 }
			}
			if(gameObject.GetComponent<MapGuiControl>().playerState.IsMysteryBoxOpened(levelIndex))
			{
				hasMysteryBox = false;
			}
			return hasMysteryBox;
		}
		
		private void OpenLevel(int index)
		{
			startLevelScreen.ShowScreen(getLevelStringID(index));
			LeaderboardsObject.setExpandable(true);
			LeaderboardsObject.CheckLoginAndShowleaderboard(index);
		}

		bool MapActionsDisabled()
		{
			// More than one back-button handler blocks input and restarts the timer, so input
			// keeps being ignored for 0.2 s of unscaled time after the popup closes.
			if(gameObject.GetComponent<MapGuiControl>().backButtonManager.numberOfHandlers > 1) {
				clickTimestamp = Time.unscaledTime;
				return true;
			}
			
			if(Time.unscaledTime - clickTimestamp < 0.2f)
				return true;
			
			return false;
		}

		/// <summary>
		/// These open the start screen directly, without the leaderboard step that OpenLevel adds.
		/// </summary>
		public void onButtonLevel1Tap(){
			startLevelScreen.ShowScreen(getLevelStringID(1));
		}
		public void onButtonLevel2Tap(){
			startLevelScreen.ShowScreen(getLevelStringID(2));
		}

		public void onShopTestTap(){
            TTShop.OpenShop();
		}

		private void OnApplicationFocus(bool focusStatus) 
		{
			// Music playlists are paused while the app loses focus and resumed when it regains it.
			if(!focusStatus){
				MasterAudio.PauseAllPlaylists();
			}else
			{
				MasterAudio.ResumeAllPlaylists();
			}
		}

	}
}
