/*
 * Drives the runner character frame by frame. Commands from the base class (run, turn, jump, roll,
 * bounce) set PlayerState flags and attach per-frame handlers to the updater delegate. Those
 * handlers compute forward, side and vertical steps, and Run applies the steps to the transform.
 * Contacts from three detector colliders are sorted into obstacle, pickup, waypoint and bouncer
 * handling, and an obstacle can snap the player onto its surface, stagger them, bump back a lane
 * change or start the death coroutine. Powerup collect and expire events toggle meshes, animator
 * flags, invulnerability, flight and jump modifiers, and the tutorial swaps receiveCommand for a
 * filtered receiver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using EnumExtensions;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class PlayerController : CorePlayerController<PlayerController> {
		/// <summary>
		/// Static handle to the live instance. Awake sets it and OnDestroy clears it, so it is null
		/// before Awake and after destruction.
		/// </summary>
		public static PlayerController player	= null;

		public PowerupManager		powerupManager;
		public CameraController		camController;

		/// <summary>
		/// The one command the tutorial currently lets through. It is set by the
		/// tutorialCommandFilter event and compared in TutorialReceiveCommand.
		/// </summary>
		private PlayerCommands		tutorialFilterCommand;

		/// <summary>
		/// Collider found by Run's downward raycast under the player. EnterJumpState copies it into
		/// jumpStartCollider, so the surface the jump started from is not counted as jumped over.
		/// </summary>
		public Collider				lastFallTarget;
		/// <summary>
		/// True for two updater ticks after touching a ramp (see EnterRampTick), so the ramp's
		/// frontal checks in ResolveObstacleCollision cannot stagger or kill the player.
		/// </summary>
		private bool				_ignoreFrontalCollision	= false;
		private int					_rampTicks				= 0;
		/// <summary>
		/// Tween that moves the visual during death. It is destroyed before being replaced and in
		/// CommonReset, so two death tweens never run at once.
		/// </summary>
		private GoTween				deathTween;
		private GoTween				fallTween;

		public bool					isMale					= false;
		/// <summary>
		/// Sound played on jump start. The SHOES powerup swaps it to the boots sound and expiry
		/// restores it.
		/// </summary>
		private string				_jumpSound				= "jump_start";

		private Transform			_root;

		public GameObject			_shoesMesh		= null;
		public GameObject			_bubbleMesh		= null;

		public ParticleSystem		costumePowerup	= null;

		public Transform			magnet			= null;

	    /// <summary>
	    /// Pitch passed to MasterAudio in Interact. Chained soft-currency pickups raise it step by
	    /// step, and every other pickup type, stagger or bump resets it to 1.
	    /// </summary>
	    public Single               blackboardedPitch = 1f;

		/// <summary>
		/// Guards ModifyJump so that collecting SHOES again while they are active does not stack
		/// the bonus twice. Expiry subtracts the bonus once and clears the flag.
		/// </summary>
		private bool				_jumpModified	= false;

	    /// <summary>
	    /// Mesh changes applied by CostumeModify when the SUPER_COSTUME powerup starts and undone
	    /// by CostumeRevert when it expires.
	    /// </summary>
	    public List<MeshModifier>	superModifiers;
        
		protected override void Awake () {
			base.Awake ();
			player	= this;
            // The tutorial gets the long intro animation and normal runs get the short one.
            if (GameRuntime.Runtime.IsTutorial) {
                animator.Play("Intro");
            } else {
                animator.Play("ShortIntro");
            }
        }

		public override void Subscribe() {
			base.Subscribe();
			// These handlers must be removed in Unsubscribe, or the event list keeps a reference
			// to a destroyed player.
			GameEventManager.Events.playerRevive			+= OnPlayerRevive;
			GameEventManager.Events.objectiveStarReached	+= OnStarAchieved;

			GameEventManager.Events.tutorialStart			+= OnTutorialStart;
			GameEventManager.Events.tutorialEnd				+= OnTutorialEnd;
		}

		public override void Unsubscribe() {
			base.Unsubscribe ();

			GameEventManager.Events.playerRevive			-= OnPlayerRevive;
			GameEventManager.Events.objectiveStarReached	-= OnStarAchieved;

			GameEventManager.Events.tutorialStart			-= OnTutorialStart;
			GameEventManager.Events.tutorialEnd				-= OnTutorialEnd;
		}

		protected override void OnDestroy() {
			player	= null;
			Unsubscribe();
			// The tutorial filter is subscribed in OnTutorialStart rather than in Subscribe, so it
			// is removed separately here.
			GameEventManager.Events.tutorialCommandFilter	-= SetTutorialFilterCommand;
			base.OnDestroy();
		}

		private void OnTutorialEnd() {
			// Restores normal command handling. The filter subscription stays until the next
			// OnTutorialStart or OnDestroy, but it no longer has any effect.
			receiveCommand	= ReceiveCommand;
		}

		private void OnTutorialStart () {
			// From here on every command passes through TutorialReceiveCommand, and input is
			// re-enabled so the tutorial's allowed command can arrive.
			receiveCommand	= TutorialReceiveCommand;
			state			= state.Remove(PlayerState.INPUT_DISABLED);

			// Removing before adding keeps exactly one subscription if the tutorial starts more
			// than once.
			GameEventManager.Events.tutorialCommandFilter	-= SetTutorialFilterCommand;
			GameEventManager.Events.tutorialCommandFilter	+= SetTutorialFilterCommand;
		}

		/// <summary>
		/// Updater handler that picks a new run animation at random after each interval. The
		/// interval is drawn from 1 to 4 seconds, so for example a draw of 2.5 switches after about
		/// 2.5 seconds of accumulated frame time.
		/// </summary>
		private void RunTicker() {
			_runChangeTimer -= Time.deltaTime;

			if (_runChangeTimer <= 0f) {
				animator.SetInteger("runSelector", PickRunVariation());
				_runChangeTimer = Random.Range(1f, 4f);
			}
		}

		/// <summary>
		/// Debug keys. Keys 1 to 6 activate each powerup with its configured duration. Keypad 1 to
		/// 3 use GetKey, so the star event fires on every frame the key is held.
		/// </summary>
		protected override void EditorCheats() {

			if (Input.GetKeyDown(KeyCode.Alpha1)) {
				powerupManager.ActivatePowerup(Powerup.Type.BUBBLE, GameRuntime.Runtime.GetPowerupDuration(Powerup.Type.BUBBLE));
			}

			if (Input.GetKeyDown(KeyCode.Alpha2)) {
				powerupManager.ActivatePowerup(Powerup.Type.DOUBLE_STARS, GameRuntime.Runtime.GetPowerupDuration(Powerup.Type.DOUBLE_STARS));
			}

			if (Input.GetKeyDown(KeyCode.Alpha3)) {
				powerupManager.ActivatePowerup(Powerup.Type.FAME_BOOST, GameRuntime.Runtime.GetPowerupDuration(Powerup.Type.FAME_BOOST));
			}

			if (Input.GetKeyDown(KeyCode.Alpha4)) {
				powerupManager.ActivatePowerup(Powerup.Type.MAGNET, GameRuntime.Runtime.GetPowerupDuration(Powerup.Type.MAGNET));
			}

			if (Input.GetKeyDown(KeyCode.Alpha5)) {
				powerupManager.ActivatePowerup(Powerup.Type.SHOES, GameRuntime.Runtime.GetPowerupDuration(Powerup.Type.SHOES));
			}

			if (Input.GetKeyDown(KeyCode.Alpha6)) {
				powerupManager.ActivatePowerup(Powerup.Type.SUPER_COSTUME, GameRuntime.Runtime.GetPowerupDuration(Powerup.Type.SUPER_COSTUME));
			}


			if (Input.GetKey(KeyCode.Keypad1)) {
				GameEventManager.Events.objectiveStarReached.Invoke(1);
			}

			if (Input.GetKey(KeyCode.Keypad2)) {
				GameEventManager.Events.objectiveStarReached.Invoke(2);
			}

			if (Input.GetKey(KeyCode.Keypad3)) {
				GameEventManager.Events.objectiveStarReached.Invoke(3);
			}
		}

		private void SetTutorialFilterCommand(PlayerCommands command) {
			tutorialFilterCommand	= command;
		}

		public void TutorialReceiveCommand(PlayerCommands command) {
			// Drops every command except the filtered one. For example, with TURN_LEFT as the
			// filter, jumps and rolls are ignored until the filter changes.
			if (command != tutorialFilterCommand) {
				return;
			}

			ReceiveCommand(command);
		}
		#region Command Receivers

		protected override void StartCommandRun() {
			
			// Does nothing if already running. Otherwise it swaps IDLE for RUN and restarts the
			// run animation.
			if (!state.Has(PlayerState.RUN)) {
				state	= state.Remove(PlayerState.IDLE);
				state	= state.Add(PlayerState.RUN);

				animator.SetInteger("runSelector", PickRunVariation());
				animator.SetFloat	("stateHeight", -1f);
				animator.SetTrigger	("reset");

				// On the first run the player starts in the track's middle lane.
				if (activeWaypoint == null) {
					activeWaypoint	= Track.instance.middle;
					SetGlobalWaypoints();
				}
			}
		}
		
		protected override void StartCommandTurn(int turnDirection) {
			if (state.Has(PlayerState.DEAD)) {
				return;
			}

			// Any turn cancels a roll, even one that is rejected below for lack of a lane.
			ExitRoll();

			PlayerState turnState		= turnDirection > 0 ? PlayerState.TURNING_RIGHT : PlayerState.TURNING_LEFT;
			PlayerState inverseTurnState = turnDirection > 0 ? PlayerState.TURNING_LEFT : PlayerState.TURNING_RIGHT;

			// Reversing mid-turn: the active waypoint jumps to the lane the interrupted turn was
			// heading for. The new turn, whose target is that lane's neighbour in the new
			// direction, then leads back to the original lane. For example, turning left from the
			// middle lane and then pressing right sets active to the left lane, so the target
			// becomes the middle lane again.
			if (state.Has(inverseTurnState)) {
				if(inverseTurnState == PlayerState.TURNING_LEFT){
					activeWaypoint	= activeWaypoint.leftWaypoint;
				}
				else if(inverseTurnState == PlayerState.TURNING_RIGHT){
					activeWaypoint	= activeWaypoint.rightWaypoint;
				}
			}
			else if (turnDirection > 0 && activeWaypoint.rightWaypoint == null || turnDirection < 0 && activeWaypoint.leftWaypoint == null) {
				return;
			}

			// Removing before adding keeps Turn attached to the updater only once.
			updater -= Turn;
			updater	+= Turn;

			state	= state.Remove(inverseTurnState);
			state	= state.Add(turnState);

			if (state.Has(PlayerState.TURNING_LEFT)) {
				CoreEventManager.Events.playerTurn.Invoke(-1);
			}
			else if (state.Has(PlayerState.TURNING_RIGHT)) {
				CoreEventManager.Events.playerTurn.Invoke(1);
			}

			// The ground turn animation is skipped in the air. In the air, Turn tilts the visual
			// instead.
			if (!state.Has(PlayerState.JUMP) && !state.Has(PlayerState.DEAD)) {
				animator.SetFloat	("turnDirection", turnDirection);
				animator.SetTrigger	("turn");
			}

			if (turnDirection < 0) {
				camController.setCameraTargetLeft();
			} else {
				camController.setCameraTargetRight();
			}

			MasterAudio.PlaySound("change_lane");
		}
		
		/// <summary>
		/// Rolling is not possible while flying. Rolling pops an active bubble powerup.
		/// </summary>
		protected override void StartCommandRoll() {
			if (state.Has(PlayerState.FLY)) {
				return;
			}

			PowerupHandler bubbleHandler = powerupManager.handlers[Powerup.Type.BUBBLE];
			if (bubbleHandler.state == PowerupHandler.State.Active) {
				bubbleHandler.Deactivate();
			}

			if (state.Has(PlayerState.ROLL)) {
				// A roll command arriving after 45% of the current roll is queued for when the
				// roll ends. An earlier command restarts the roll at once through EnterRollState.
				// For example, with a 1-second roll, a press at 0.3 s restarts and a press at 0.5
				// s queues.
				if (rollTimer >= _rollDuration * 0.45f) {
					verticalCommandQueue.Add(PlayerCommands.ROLL);
					return;
				}
			}

			if (state.Has(PlayerState.JUMP)) {
				// Cancels the jump arc so the roll starts falling at once.
				ExitJumpState();
			}

			EnterRollState();
		}

		protected override void StartCommandJump(string trigger = "jump") {
			// A second jump mid-air is ignored. AIRWALK is not checked, so a jump during the short
			// airwalk grace still goes through.
			if (state.Has(PlayerState.JUMP) || state.Has(PlayerState.FLY)) {
				return;
			}

			if (state.Has(PlayerState.FALL)) {
				// While falling, the jump is buffered and replayed on landing by
				// ProcessVerticalCommandsQueue in ExitFallState.
				verticalCommandQueue.Add(PlayerCommands.JUMP);
				return;
			}

			SetCurrentJump();

			MasterAudio.PlaySound(_jumpSound);

			EnterJumpState(trigger);
		}

		protected override void StartCommandBounce(float bouncHeight, float bounceDuration, string trigger = "jump") {
			// A bounce bypasses the JUMP/FLY guards of StartCommandJump and uses the given height
			// and duration as the jump override.
			SetOverrideJump(bouncHeight, bounceDuration);
			EnterBounceState(trigger);
		}

		#endregion
		
		#region State Mechanics
		/// <summary>
		/// Picks an index for the runSelector animator parameter, weighted by where Random.value
		/// falls. Up to 0.4 gives 0 (about 40%), up to 0.66 gives 1 (26%), up to 0.88 gives 2
		/// (22%), and above that gives 3 (12%). For example, 0.7 gives 2.
		/// </summary>
		public int PickRunVariation() {
			int value		= 0;
			float roller	= Random.value;
			if (roller > .4f && roller <= .66f) {
				value		= 1;
			} else if (roller > .66f && roller <= .88f) {
				value		= 2;
			} else if (roller > .88f) {
				value		= 3;
			}

			return value;
		}

		/// <summary>
		/// Per-frame movement. The forward step is modifiedSpeed times deltaTime, the sideStep
		/// comes from Turn, and the vertical step comes from Jump or StepDown.
		/// </summary>
		protected override void Run() {
			float distance	= GameRuntime.Runtime.modifiedSpeed * Time.deltaTime;

			Vector3 forward = _selfTransform.forward * distance;

			Vector3 step	= forward + sideStep;

			_selfTransform.position	+= step;

			// On foot, the ground is found by casting down up to 100 units on the obstacle mask.
			// The cast starts at the collider centre raised by rayCastCorrectionOffset, which is
			// set when the player meets an obstacle so the cast can start above it.
			if (!state.Has(PlayerState.JUMP) && !state.Has(PlayerState.FLY)) {
				RaycastHit hitInfo;
				Vector3 castPosition	= interactableCollisionDetector._selfCollider.bounds.center + rayCastCorrectionOffset;
				if ( Physics.Raycast( castPosition, -_selfTransform.up, out hitInfo, 100, Obstacle.Mask ) ) {
					Obstacle obstacle	= hitInfo.collider.GetComponent<Obstacle>();
					lastFallTarget		= hitInfo.collider;
					// Standing on an obstacle makes that obstacle's waypoint the ground reference.
					StepDown(obstacle.waypoint);
				} else {
					// No obstacle below, so the lane waypoint is the ground and the correction
					// offset is dropped.
					StepDown(activeWaypoint);
					rayCastCorrectionOffset	= Vector3.zero;
				}
			}					

			// The vertical step is scaled by timeScale, not deltaTime, because Jump and StepDown
			// already produce per-frame distances.
			_selfTransform.position += this._verticalStep * Time.timeScale;
			// Cleared so a side step from Turn is applied only once.
			sideStep	= Vector3.zero;

			// Only the forward distance is reported, not the side or vertical movement.
			CoreEventManager.Events.distanceRan.Invoke(distance);
		}

		/// <summary>
		/// Keeps the player on the ground or lets them fall. A positive distance means the player
		/// is above the waypoint's ground level.
		/// </summary>
		protected override void StepDown(Waypoint waypoint) {
			float distance	= waypoint.GetDistanceFromGroundLevel(_selfTransform.position);

			if (distance > 0) {
				// Leaving the ground starts a 0.1 airwalk grace before falling. During the grace
				// this method leaves _verticalStep unchanged.
				if (!state.Has(PlayerState.AIRWALK) && !state.Has(PlayerState.FALL)) {
					EnterFallState(0.1f);
				}

				if(state.Has(PlayerState.FALL)){
					// Gravity builds a downward speed each frame while falling.
					verticalForce	-= Time.deltaTime * GameRuntime.Runtime.gravity;

					// If the next step would pass the ground, the step is clamped to land exactly.
					// For example, 0.05 above ground with verticalForce -0.2 becomes -0.05, and
					// the fall ends.
					if (distance < -verticalForce) {
						verticalForce	= -distance;

						ExitFallState();
					}

					_verticalStep	= waypoint.selfTransform.up * verticalForce;
				}
			} else {
				// At or below ground, the player is snapped up by the gap and any fall ends.
				_verticalStep	= waypoint.selfTransform.up * -distance;

				if (state.Has(PlayerState.FALL)) {
					ExitFallState();
				}
			}
		}

		protected override void EnterTurnState(PlayerState turnState) {
			state		= state.Add(turnState);

			updater		-= Turn;
			updater 	+= Turn;
		}

		/// <summary>
		/// Updater handler for lane changes. Each frame moves sideways at 0.67 of forward speed
		/// until the target lane is reached. For example, a speed of 10 with deltaTime 0.02 gives a
		/// side distance of 0.134.
		/// </summary>
		protected override void Turn() {
			float sideDistance	= 0;
			sideDistance	= GameRuntime.Runtime.modifiedSpeed * Time.deltaTime * 0.67f;

			Waypoint turnTarget = activeWaypoint.rightWaypoint;
			// The sign is -1 toward the right lane and +1 toward the left. The distance from the
			// target times the sign is treated as what remains to travel.
			int sign		= -1;
			if (state.Has(PlayerState.TURNING_LEFT)) {
				turnTarget	= activeWaypoint.leftWaypoint;
				sign		*= -1;
			}

			float distanceFromWaypoint		= turnTarget.DistanceFromForwardDirection(_selfTransform.position);
			float currentRemainingToTurn	= distanceFromWaypoint * sign;

			// The last step is clamped to the remainder and the target becomes the active lane, so
			// the player does not overshoot.
			if (sideDistance > currentRemainingToTurn) {
				sideDistance		= currentRemainingToTurn;
				activeWaypoint		= turnTarget;
				ExitTurnState();
			}

			// In the air, the visual is yawed along jumpTurnRotateCurve instead of playing the
			// ground turn animation. ExitTurnState resets it.
			if (state.Has(PlayerState.JUMP) || state.Has(PlayerState.FALL)) {
				visual.localEulerAngles	= jumpTurnRotateCurve.Evaluate(1 - currentRemainingToTurn) * jumpTurnRotateAngle * Vector3.up * -sign;
			}

			// Flips the sign so the step points toward the target: positive along right when
			// turning right, negative when turning left.
			sideDistance	*= -sign;

			sideStep		= _selfTransform.right * sideDistance;
		}

		protected override void ExitTurnState() {
			visual.localRotation	= Quaternion.identity;
			state		= state.Remove(PlayerState.TURNING_LEFT);
			state		= state.Remove(PlayerState.TURNING_RIGHT);

			updater		-= Turn;

			// Replays a buffered turn only after this one has finished.
			ProcessHorizontalCommandsQueue();
		}

		protected override void EnterJumpState(string trigger = "jump") {
			// A jump cancels any roll and restores the standing collider.
			ExitRoll();

			state	= state.Add(PlayerState.JUMP);

			if (!state.Has(PlayerState.DEAD)) {
				animator.SetFloat("jumpSelector", Random.Range(1, 4));
				animator.SetTrigger(trigger);
			}
			
			// Enables the detector that collects obstacles passed over during this jump.
			// ExitFallState disables it and clears that list.
			jumpOverStatsDetector._selfCollider.enabled = true;
			_jumpTimer		= 0f;
			verticalForce	= 0f;
	
			updater -= Jump;
			updater += Jump;

			// Layer 2 is muted while airborne. ExitFallState and ExitRoll set it back to 1.
			animator.SetBool("land", false);
			animator.SetLayerWeight(2, 0.0f);

			// The collider under the player at take-off. The first time the jump detector touches
			// it, it is skipped.
			jumpStartCollider	= lastFallTarget;
		}

		protected override void EnterBounceState(string trigger = "jump") {
			state	= state.Add(PlayerState.BOUNCE);
			EnterJumpState(trigger);
		}

		/// <summary>
		/// Updater handler for the jump arc. The height comes from jumpCurve at the elapsed ratio,
		/// and only the change since last frame is applied. For example, with a height of 2, a
		/// curve of 0.5 at the previous frame and 0.75 now, the step is 1.5 - 1.0 = 0.5 up.
		/// </summary>
		protected override void Jump() {
			_jumpTimer	+= Time.deltaTime;

			// Clamped so the final frame reads the curve end exactly and then hands over to
			// falling.
			float jumpRatio		= Mathf.Clamp01(_jumpTimer / currentJumpDuration);

			float height		= jumpCurve.Evaluate(jumpRatio) * _currentJumpHeight;

			float evaluationResult	= height;

			height				-= _lastJumpCurveEvaluation;

			_lastJumpCurveEvaluation	= evaluationResult;

			_verticalStep		= height * _selfTransform.up;
	
			if (jumpRatio >= 1) {
				ExitJumpState();
				// Delay 0 means the fall starts with no airwalk grace.
				EnterFallState(0f);
			}
		}

		protected override void ExitJumpState() {
			// Resets the arc baseline so the next jump's delta starts from zero. The player goes
			// straight into FALL.
			verticalForce	= 0;
			_lastJumpCurveEvaluation	= 0f;
			state			= state.Remove(PlayerState.JUMP);
			state			= state.Remove(PlayerState.BOUNCE);
			state			= state.Add(PlayerState.FALL);

			updater -= Jump;
		}

		/// <summary>
		/// Rolling is also a fast drop: the small downward force plus the airwalk grace bring a
		/// player in the air down, and StepDown keeps a grounded player on the ground.
		/// </summary>
		protected override void EnterRollState() {
			verticalForce	= -0.1f;
			EnterFallState(0.1f);

			rollTimer	= 0f;

			state		= state.Add(PlayerState.ROLL);

			if (!state.Has(PlayerState.DEAD)) {
				int selector;
				
				// Random.Range with ints excludes the upper bound, so the selector is 1, 2 or 3.
				selector = Random.Range(1, 4);
				
				animator.SetFloat	("slideSelector", selector);
				animator.SetTrigger	("slide");

				// Only the male character's third slide variant uses the roll sound.
				if(isMale && selector == 3){
					MasterAudio.PlaySound("player_roll");
				}else{
					MasterAudio.PlaySound("character_slide");
				}
			}

			// The collider is reshaped to the low roll size, and ExitRoll restores the default.
			// The roll-under detector counts obstacles passed beneath.
			camController.setCameraTargetRoll();
			((CapsuleCollider) interactableCollisionDetector._selfCollider).center 	= colliderPosRollY;
			((CapsuleCollider) interactableCollisionDetector._selfCollider).height	= colliderHeightRoll;

			rollUnderStatsDetector._selfCollider.enabled = true;

			updater -= Roll;
			updater += Roll;

			animator.SetLayerWeight(2, 0.0f);

			// FALL is not yet set here (EnterFallState with a delay only adds AIRWALK), so a roll
			// from the ground plays the ground-roll interaction. A roll from a jump gets it on
			// landing in ExitFallState instead.
			if(!state.Has(PlayerState.FALL) && !state.Has(PlayerState.JUMP) && !state.Has(PlayerState.FLY)){
				InteractSelf(GetInteractionDescription("PlayerGroundRoll"));	
			}
		}

		/// <summary>
		/// Updater handler that ends the roll when its duration has passed and then replays a
		/// buffered vertical command such as a queued roll.
		/// </summary>
		protected override void Roll() {
			rollTimer +=Time.deltaTime;
			if (rollTimer >= _rollDuration) {
				ExitRoll();
			    ProcessVerticalCommandsQueue();
			}	
		}
		
		/// <summary>
		/// Safe to call when not rolling. StartCommandTurn and EnterJumpState call it
		/// unconditionally.
		/// </summary>
		protected override void ExitRoll() {
			state	= state.Remove(PlayerState.ROLL);
			((CapsuleCollider) interactableCollisionDetector._selfCollider).center 	= colliderPosDefaultY;
			((CapsuleCollider) interactableCollisionDetector._selfCollider).height	= colliderHeightDefault;
			rollUnderStatsDetector._selfCollider.enabled = false;

			updater -= Roll;

			animator.SetLayerWeight(2, 1.0f);
		}

		/// <summary>
		/// Delay 0 enters FALL at once. Any other delay sets an AIRWALK grace, and AirWalking turns
		/// it into FALL when the grace runs out.
		/// </summary>
		protected override void EnterFallState(float delay = 0.1f) {
			if (delay == 0f) {
				animator.SetBool("land", false);
				state	= state.Add		(PlayerState.FALL);
			} else {
				_airIdleTimer		= delay;
				state				= state.Add		(PlayerState.AIRWALK);

				updater				-= AirWalking;
				updater				+= AirWalking;
			}
		}

		protected override void AirWalking() {
			_airIdleTimer			-= Time.deltaTime;
			if (_airIdleTimer <= 0) {
				state	= state.Remove		(PlayerState.AIRWALK);
				updater					-= AirWalking;
				EnterFallState(0f);
			}
		}

		/// <summary>
		/// Landing: closes the jump-over detector and its list, restores layer 2, and resets any
		/// in-air yaw from Turn.
		/// </summary>
		protected override void ExitFallState(Collider onCollider = null) {
			jumpOverStatsDetector._selfCollider.enabled = false;

			potentialJumpOver.Clear();

			animator.SetBool("land", true);
			animator.SetLayerWeight(2, 1f);

			state	= state.Remove(PlayerState.FALL);
			visual.localRotation	= Quaternion.identity;

			if (!state.Has(PlayerState.DEAD)) {
				animator.SetTrigger("run");
			}

			MasterAudio.PlaySound("jump_land_normal");

			// Buffered jumps and rolls are replayed here, before the ground interaction below is
			// chosen by whether a roll is now active.
			ProcessVerticalCommandsQueue();

			if(state.Has(PlayerState.ROLL)){
				InteractSelf(GetInteractionDescription("PlayerGroundRoll"));	
			}
			else{
				InteractSelf(GetInteractionDescription("PlayerGround"));	
			}
		}

		protected override void EnterFlyState() {
			base.EnterFlyState();

			if (!state.Has(PlayerState.DEAD)) {
				animator.SetFloat("stateHeight", 1f);
				animator.SetTrigger("run");
			}
		}

		protected override void ExitFlyState() {
			base.ExitFlyState();

			animator.SetFloat("stateHeight", -1f);
		}
		#endregion
		
		#region Collisions
		/// <summary>
		/// Decides what a frontal obstacle hit means. It depends on whether the player is changing
		/// lanes, whether the obstacle is in the active lane, and how the player's height compares
		/// with the obstacle's top.
		/// </summary>
		private void ResolveObstacleCollision(Collider detector, Collider obstacleCollider) {
			Obstacle obstacle	= obstacleCollider.gameObject.GetComponent<Obstacle>();

			InteractionDescription description	= GetInteractionDescription(obstacle);
			if (description != null) {
				Interact(description, obstacle);
				obstacle.Interact(description, this);
			}

			Obstacle downHited	= null;

			RaycastHit hitInfo	= new RaycastHit();

			if (state.Has(PlayerState.TURNING_LEFT) || state.Has(PlayerState.TURNING_RIGHT)) {
				float sign					= 1;
				if (state.Has(PlayerState.TURNING_LEFT)) {
					sign					= -1;
				}

				// Mid-turn, the obstacle is not in the lane being left. The cast point sits 0.3
				// toward the turn and 0.05 up, to see if the player is already over it.
				if (!obstacle.lane.Has(activeWaypoint.lane)) {
					Vector3 casterPosition		= _selfTransform.position;

					casterPosition				+= _selfTransform.right * sign * 0.3f;

					Vector3 casterPositionAbove	= casterPosition + _selfTransform.up * .05f;
					
					if (Physics.Raycast(casterPositionAbove, -_selfTransform.up, out hitInfo, 100, Obstacle.Mask)) {
						downHited				= hitInfo.collider.GetComponent<Obstacle>();
					}

					if (obstacle != downHited) {
						// Plane through the obstacle's far top corner, pulled back by the player
						// collider's depth. In front of it means a glancing side hit (stagger).
						// Behind it means the lane change is refused (BumpBack reverses it).
						Vector3 obstacleCorner		= obstacle._selfCollider.bounds.max;

						obstacleCorner				-= _selfTransform.forward * interactableCollisionDetector._selfCollider.bounds.extents[2];

						checkerPlane.SetNormalAndPosition(_selfTransform.forward, obstacleCorner);

						if (checkerPlane.GetDistanceToPoint(_selfTransform.position) > 0) {
							Stagger(obstacle, sign);
						} else {
							BumpBack(obstacle);
						}
					}
				} else if (state.Has(PlayerState.TURNING_LEFT) && obstacle._selfCollider.bounds.min[0] < _selfTransform.position[0] - 0.3f || state.Has(PlayerState.TURNING_RIGHT) && obstacle._selfCollider.bounds.max[0] > _selfTransform.position[0] + 0.3f) {
					Die(obstacle);
				} else {
					// Plane through the obstacle's front face adjusted by the player's depth. A
					// player still behind it is only staggered sideways.
					Vector3 centerFront	= obstacle.selfTransform.position -	(obstacle._selfCollider.bounds.extents.z - interactableCollisionDetector._selfCollider.bounds.extents.z) * _selfTransform.forward;

					checkerPlane.SetNormalAndPosition(_selfTransform.forward, centerFront);

					if (checkerPlane.GetDistanceToPoint(_selfTransform.position) < 0) {
						Stagger(obstacle, sign);
					}
				}
			} else if (obstacle.lane.Has(activeWaypoint.lane)) {	
				Vector3 casterPositionAbove	= (interactableCollisionDetector._selfCollider.bounds.center);

				if (Physics.Raycast(casterPositionAbove, -_selfTransform.up, out hitInfo, 100, Obstacle.Mask)) {
					downHited				= hitInfo.collider.GetComponent<Obstacle>();
				}

				// Moves Run's ground raycast up by the obstacle's height, so the cast can start
				// above it.
				rayCastCorrectionOffset		= obstacle._selfCollider.bounds.size[1] * obstacle.selfTransform.up;

				if (!obstacle.noFrontalInteraction) {

					// Skipped if the obstacle is already the ground below, or during the ramp
					// grace ticks.
					if (obstacle != downHited && !_ignoreFrontalCollision) {

						checkerPlane.SetNormalAndPosition(_selfTransform.forward, _selfTransform.position);

	                    float obstacleIntersectDist = checkerPlane.GetDistanceToPoint(obstacle.selfTransform.position);

						if (obstacleIntersectDist > 0) {

							// Plane through the obstacle's front ground point along the obstacle's
							// up. The collider centre's distance and the feet distance decide
							// between climb, stagger and death.
							Vector3 waypointDownFront	= obstacle.waypoint.GetGroundLevel(obstacle.waypoint.UpdatePosition(), Direction.FORWARD);
							checkerPlane.SetNormalAndPosition(obstacle.selfTransform.up, waypointDownFront);

							float distanceForward	= checkerPlane.GetDistanceToPoint(interactableCollisionDetector._selfCollider.bounds.center);

							float playerDistance	= checkerPlane.GetDistanceToPoint(_selfTransform.position);

							// Feet already at or above the top: the player is lifted onto the
							// surface unless mid-jump, where Jump controls height.
							if (playerDistance >= 0) {
								if (!state.Has(PlayerState.JUMP)) {
									checkerPlane.SetNormalAndPosition(_selfTransform.up, _selfTransform.position);

									float playerElevationDelta	= checkerPlane.GetDistanceToPoint(waypointDownFront);

									_selfTransform.position		+= playerElevationDelta * _selfTransform.up;
								}
							} else if (distanceForward >= 0) {
								if (!state.Has(PlayerState.FALL)) {
									Stagger(obstacle, 0);
								}
	
								if (!state.Has(PlayerState.JUMP)) {
									checkerPlane.SetNormalAndPosition(_selfTransform.up, _selfTransform.position);

									float playerElevationDelta	= checkerPlane.GetDistanceToPoint(waypointDownFront);

									_selfTransform.position		+= playerElevationDelta * _selfTransform.up;
								}
							} else {
								// Body centre below the top: a head-on hit.
								Die(obstacle);
							}
						} else {
							
						}
					}

				} else {
					// Obstacles without frontal interaction are handled as ramps. The ramp tick
					// suppresses frontal checks for the next two updater ticks.
					RampObstacle ramp		= obstacle as RampObstacle;
					ramp.OnRamp();
					EnterRampTick();

					if (!state.Has(PlayerState.FALL)) {
						if (obstacle != downHited) {
							// If the player is not yet on the ramp, they are placed on its ground
							// at the ramp's front. If already on it, they are placed at its ground
							// under the current position.
							_selfTransform.position	= obstacle.waypoint.GetGroundLevel(obstacle.waypoint.UpdatePosition(), Direction.FORWARD);
						} else {
							_selfTransform.position	= obstacle.waypoint.GetGroundLevel(_selfTransform.position, Direction.FORWARD);
						} 
					} else {
						// While falling onto a ramp, the raycast start is raised by the ramp's
						// full height instead of snapping.
						rayCastCorrectionOffset		= obstacle._selfCollider.bounds.extents.y * 2 * obstacle.selfTransform.up;
					}
				}

			} else {
				
			}
		}
		
		/// <summary>
		/// Routes a pickup by its runtime type (currency, buff, powerup, box). The pickup is
		/// removed from the magnet and double-star tracking lists first, so those effects stop
		/// moving it.
		/// </summary>
		private void ResolvePickupCollision(Collider detector, Collider pickupCollider) {
			Pickup pickup								= pickupCollider.gameObject.GetComponent<Pickup>();

			powerupManager.magnetAffectedObjects.Remove	(pickup.transform);
			powerupManager.doubleAffectedObjects.Remove	(pickup.transform);

			Currency currency		= pickup as Currency;

			if (currency != null) {
				if (currency.type == Currency.Type.SOFT) {
					// Soft currency is worth 2 with DOUBLE_STARS active, otherwise 1, times the
					// permanent doubler. For example, active with a doubler of 2 gives 4.
					int amount		= powerupManager.handlers[Powerup.Type.DOUBLE_STARS].state == PowerupHandler.State.Active ? 2 : 1;
					amount			*= GameRuntime.Runtime.permanentCoinDoubler;
				    // Chained coins raise the pitch by 0.015 per pickup up to 1.5. Starting at 1,
				    // the 34th chained coin reaches the cap. An unchained coin resets it.
				    this.blackboardedPitch = currency.isPitchChained ? Mathf.Min(this.blackboardedPitch + 0.015f, 1.5f) : 1f;
					CoreEventManager.Events.softCurrencyCollected.Invoke(currency, amount);
				}
				
				if (currency.type == Currency.Type.HARD) {
				    this.blackboardedPitch = 1f;
					CoreEventManager.Events.hardCurrencyCollected.Invoke(currency, 1);
				}

				pickup.gameObject.SetActive(false);
			} else {
			    this.blackboardedPitch = 1f;
				Buff buff	= pickup as Buff;
				if (buff != null) {
					if (buff.type == Buff.Type.MULTIPLIER) {
						GameEventManager.Events.buffCollected.Invoke(buff);
						CoreEventManager.Events.scoreMultiplierIncreased.Invoke(buff.offset);
						MasterAudio.PlaySound("fan_bonus");

						switch (buff.avatar) {
							case Buff.Avatar.Stache:
								MasterAudio.PlaySound("fan_stache_vocal");
								break;
							case Buff.Avatar.TeenGirl:
								MasterAudio.PlaySound("fan_teen_girl_vocal");
								break;
							case Buff.Avatar.Hipster:
								MasterAudio.PlaySound("fan_hipster_vocal");
								break;
							default:
								break;
						}
					}
				} else {
				    this.blackboardedPitch = 1f;
					Powerup powerup		= pickup as Powerup;
					if (powerup != null) {
						powerupManager.ActivatePowerup(powerup.type, GameRuntime.Runtime.GetPowerupDuration(powerup.type));
					} else {
						Box box			= pickup as Box;
						if (box != null) {
							GameEventManager.Events.boxCollected.Invoke(box);
						}
					}
					pickup.gameObject.SetActive(false);
				}
			}

			// The interaction runs after the type handling, so its sound uses the pitch just set.
			InteractionDescription description	= GetInteractionDescription(pickup);
			if (description != null) {
				Interact(description, pickup);
				pickup.Interact(description, this);
			}
		}

		/// <summary>
		/// Starts a two-tick window in which frontal obstacle checks are ignored after stepping on
		/// a ramp. Calling it again restarts the count at 2.
		/// </summary>
		private void EnterRampTick() {
			_ignoreFrontalCollision	= true;
			_rampTicks				= 2;

			updater					-= RampTickUpdater;
			updater					+= RampTickUpdater;
		}

		/// <summary>
		/// Updater handler that counts down once per updater call, not per second.
		/// </summary>
		private void RampTickUpdater() {
			_rampTicks--;
			if (_rampTicks <= 0) {
				ExitRampTick();
			}
		}

		private void ExitRampTick() {
			_ignoreFrontalCollision	= false;
			updater					-= RampTickUpdater;
		}

		/// <summary>
		/// Bouncer contact starts a fresh jump arc at the bouncer's height and duration, whatever
		/// vertical state the player was in.
		/// </summary>
		private void ResolveBouncerCollision(Collider detector, Collider bouncerCollider) {
			Bouncer bouncer	= bouncerCollider.GetComponent<Bouncer>();
			
			InteractionDescription description	= GetInteractionDescription(bouncer);
			if (description != null) {
				Interact(description, bouncer);
				bouncer.Interact(description, this);
			}

			// These flags are cleared so the bounce is not treated as a jump or fall in progress.
			state	= state.Remove	(PlayerState.JUMP);
			state	= state.Remove	(PlayerState.BOUNCE);
			state	= state.Remove	(PlayerState.FALL);

			StartCommandBounce(bouncer.jumpHeight, bouncer.jumpDuration, "jump");
		    if(bouncer.id == "Giant_Wind_Fan"){
                MasterAudio.PlaySound(isMale ? "giant_vent_jump_boy" : "giant_vent_jump_girl");
		    } else {
		        MasterAudio.PlaySound("manhole_jump");
		    }
	        bouncer.Trigger(detector, 0f);
		}

		/// <summary>
		/// Plays the gender-specific death sound for the obstacle's death type as a side effect. No
		/// branch assigns a new return value.
		/// </summary>
		public string ObstacleToSound(Obstacle obstacle){
			string returnValue = string.Empty;

			switch (obstacle.deathType) {
				case DeathType.NONE:
					break;
				case DeathType.NORMAL:
					if(isMale){   
						MasterAudio.PlaySound("death_body_boy");
					}
					else{
						MasterAudio.PlaySound("death_body_girl");
					}
					break;
				case DeathType.SLIDE:
					if(isMale){   
						MasterAudio.PlaySound("death_head_boy");
					}
					else{
						MasterAudio.PlaySound("death_head_girl");
					}
					break;
				case DeathType.SPLAT:
					if(isMale){   
						MasterAudio.PlaySound("death_hit_screen_boy");
					}
					else{
						MasterAudio.PlaySound("death_hit_screen_girl");
					}
					break;
				case DeathType.CHASERS_CATCH:
					if(isMale){   
						MasterAudio.PlaySound(string.Empty);
					}
					else{
						MasterAudio.PlaySound(string.Empty);
					}
					break;
				default:
					if(isMale){   
						MasterAudio.PlaySound("death_body_boy");
					}
					else{
						MasterAudio.PlaySound("death_body_girl");
					}
					break;
			}

			return returnValue;
		}

		/// <summary>
		/// Setting state outright clears every other flag, and swapping updater for IdleVoid
		/// detaches Turn, Jump, Roll and RunTicker in one step.
		/// </summary>
		private void Die(Obstacle obstacle) {
			InteractSelf(GetInteractionDescription("PlayerAny"));

			string effect	= ObstacleToSound(obstacle);
					
			state			= PlayerState.DEAD;
			state			= state.Add(PlayerState.INPUT_DISABLED);
			updater			= CoreEventManager.IdleVoid;

			// The routine is an iterator, so none of its body runs until RoutineManager.Core
			// advances it.
			RoutineManager.Core.startRoutine(DeathSequenceRoutine(obstacle.deathType, obstacle));
		}

		/// <summary>
		/// Same shutdown as Die without the interaction or sound lookup. The obstacle may be null,
		/// and DeathSequenceRoutine checks for that.
		/// </summary>
		public void DieChasers(Obstacle obstacle){
			state			= PlayerState.DEAD;
			state			= state.Add(PlayerState.INPUT_DISABLED);
			updater			= CoreEventManager.IdleVoid;
			
			RoutineManager.Core.startRoutine(DeathSequenceRoutine(DeathType.CHASERS_CATCH, obstacle));
		}

		/// <summary>
		/// Death sequence: sound, events, a knock-back position in front of the obstacle, a
		/// type-specific animation and camera move, a slide of the visual to that position, then
		/// either the revive screen or the end of the run.
		/// </summary>
		public IEnumerable DeathSequenceRoutine(DeathType howDidYouDie, Obstacle obstacle) {
			GameEventManager.Events.playerDeath.Invoke(this);

			switch (howDidYouDie) {
				case DeathType.NONE:
                    MasterAudio.PlaySound(isMale ? "boy_death" : "girl_death");
					
					break; 		
				case DeathType.NORMAL:
                    MasterAudio.PlaySound(isMale ? "death_body_boy" : "death_body_girl");
					break; 		
				case DeathType.SLIDE:
					MasterAudio.PlaySound(isMale ? "death_head_boy" : "death_head_girl");
					break; 		
				case DeathType.SPLAT:
					MasterAudio.PlaySound(isMale ? "death_hit_screen_boy" : "death_hit_screen_girl");
					break; 		
				case DeathType.CHASERS_CATCH:
					MasterAudio.PlaySound(isMale ? "boy_death" : "girl_death");
					break; 		
				default:
					// An unknown death type throws on the first advance of the iterator, after the
					// playerDeath event has fired.
					throw new ArgumentOutOfRangeException();
				
			}

			GameEventManager.Events.playerDiedHorribleDeath.Invoke(howDidYouDie);

			Vector3 bumpPosition	= _selfTransform.position;
			bumpPosition[1]			= 0;

			if (obstacle != null) {
				RemoveFromStacks(obstacle._selfCollider);

				// Moves the target forward by 1.2 times the gap between the player's front and the
				// obstacle's near face. For example, obstacle min z 10.5 and player max z 10.0
				// give +0.6.
				bumpPosition[2]		+= (obstacle._selfCollider.bounds.min[2] - interactableCollisionDetector._selfCollider.bounds.max[2]) * 1.2f;

				Vector3 castPosition		= bumpPosition + rayCastCorrectionOffset;
				RaycastHit hitInfo;
				// The target height is the ground of whatever obstacle lies below, or else the
				// active lane's ground.
				if ( Physics.Raycast( castPosition, -_selfTransform.up, out hitInfo, 100, Obstacle.Mask ) ) {
					Obstacle groundObstacle	= hitInfo.collider.GetComponent<Obstacle>();
					bumpPosition[1]			= groundObstacle.waypoint.GetGroundLevel(_selfTransform.position, Direction.FORWARD)[1];
				} else {
					bumpPosition[1]			= activeWaypoint.GetGroundLevel(_selfTransform.position, Direction.FORWARD)[1];
				}
			}

			yield return 0.1f;

			animator.SetFloat	("deathSelector", (float) howDidYouDie);
			animator.SetTrigger	("die");

			switch (howDidYouDie) {
				case DeathType.NONE:
					camController.RotateTowardVisual();

					yield return 0.3f;
					if (deathTween != null) {
						deathTween.destroy();
					}

					// Only this branch pushes the visual 1.5 units forward. Any earlier death
					// tween is destroyed first.
					deathTween	= Go.to(visual, 0.3f, new GoTweenConfig().position(visual.transform.position + 1.5f * Vector3.forward, false).setEaseType(GoEaseType.SineOut));
					break;
				case DeathType.NORMAL:
				default:
					camController.RotateTowardVisual();

					if (deathTween != null) {
						deathTween.destroy();
					}

					deathTween	= Go.to(visual, 0.3f, new GoTweenConfig().position(camController.gameCamera.transform.position + new Vector3(0.05f, -.24f, .25f), false));
					yield return 0.2f;
					// Moves the camera mover in to frame the visual for the NORMAL and unlisted
					// death types.
					Go.to(camController.cameraMover, 1f, new GoTweenConfig().position(visual.position + new Vector3(0f, 0.61f, -.7f), false).rotation(Quaternion.Euler(new Vector3(12.531f, 356.400f, 1.440f)), false).setEaseType(GoEaseType.BackOut));
					yield return 1.7f;
					break;
				        
				case DeathType.SLIDE:
				case DeathType.SPLAT:
				case DeathType.CHASERS_CATCH:
					break; 
			}

			// SPLAT and CHASERS_CATCH deaths leave the visual where the animation puts it.
			if (howDidYouDie != DeathType.SPLAT && howDidYouDie != DeathType.CHASERS_CATCH) {
				Vector3 startPosition		= visual.position;
				bumpPosition[0]				= _selfTransform.position[0];
				Vector3 delta				= bumpPosition - visual.position;

				float timer					= 0;
				// Linear slide over 0.3 of accumulated frame time. x is taken from the player
				// transform, so only y and z come from bumpPosition.
				while (timer <= 0.3f) {
					visual.position		= startPosition + delta * (timer / 0.3f);
					yield return null	;
					timer				+= Time.deltaTime	;
				}
			}

			yield return 0.3f;

			// The tutorial never offers a revive.
			if(!GameRuntime.Runtime.ReviveAvailable() || GameRuntime.Runtime.IsTutorial) {
				yield return 2.5f;
				GameEventManager.Events.endIdle.Invoke();
			} else {
				yield return 0.3f;
				LevelUI.instance.SetState(LevelUI.State.REVIVE1);
			}
		}
		

		/// <summary>
		/// Immediate death with no obstacle or coroutine. The animator gets the NORMAL death pose
		/// while listeners receive NONE.
		/// </summary>
		protected override void ForcedDie() {
			state			= PlayerState.DEAD;
			state			= state.Add(PlayerState.INPUT_DISABLED);
			updater			= CoreEventManager.IdleVoid;

			animator.SetFloat	("deathSelector", (float) DeathType.NORMAL);
			animator.SetTrigger	("die");

			GameEventManager.Events.playerDeath.Invoke(this);
			GameEventManager.Events.playerDiedHorribleDeath.Invoke(DeathType.NONE);

			if(GameRuntime.Runtime.ReviveAvailable() && !GameRuntime.Runtime.IsTutorial) {
				LevelUI.instance.SetState(LevelUI.State.REVIVE1);
			} else {
				GameEventManager.Events.endIdle.Invoke();
			}
		}

		/// <summary>
		/// Resets collider, animator and camera, returns to RUN with input enabled, and places the
		/// player on the active lane's ground.
		/// </summary>
		private void Revive() {
			CommonReset();
			camController.resetCamera();

			state	= PlayerState.RUN;
			animator.SetTrigger	("reset");
			StartCommandRun();
			state					= state.Remove(PlayerState.INPUT_DISABLED);

			transform.position	= activeWaypoint.GetGroundLevel(transform.position, Direction.FORWARD);

			MasterAudio.PlaySound("revive");
		}

		/// <summary>
		/// Undoes a lane change that hit the side of an obstacle, then plays the stumble feedback.
		/// </summary>
		private void BumpBack(Obstacle obstacle) {
		    this.blackboardedPitch = 1f;
			float direction = 0f;
			if (state.Has(PlayerState.TURNING_LEFT)) {
				// Goes through ReceiveCommand, past the tutorial's filter, so the reverse turn
				// follows StartCommandTurn's reverse-turn handling.
				ReceiveCommand(PlayerCommands.TURN_RIGHT);
				// The stagger animation's direction is opposite to the interrupted turn: -1 after
				// a left turn, 1 after a right turn.
				direction = -1f;
			} else if (state.Has(PlayerState.TURNING_RIGHT)) {
				ReceiveCommand(PlayerCommands.TURN_LEFT);
				direction = 1f;
			}

			// The obstacle is dropped from the jump and roll avoid stacks, so it is not counted as
			// cleared.
			RemoveFromStacks(obstacle._selfCollider);

			if(isMale){
				MasterAudio.PlaySound("stumble_boy");
			}
			else{
				MasterAudio.PlaySound("stumble_girl");	
			}

			if ( obstacle != null ) {
				CoreEventManager.Events.playerStagger.Invoke(obstacle);
			} else {
				CoreEventManager.Events.playerStagger.Invoke(null);
			}

			if (!state.Has(PlayerState.DEAD)) {
				animator.SetFloat	("bumpHeight"	, -1f);
				// bumpHeight is -1 on the ground and 1 in the air.
				if (state.Has(PlayerState.JUMP) || state.Has(PlayerState.FALL)) {
					animator.SetFloat("bumpHeight"	, 1f);
				}
				animator.SetFloat("staggerSelector"	, direction);
				animator.SetTrigger("bump");
			}

			InteractSelf(GetInteractionDescription("PlayerAny"));
		}

		private void Stagger(Obstacle obstacle, float direction) {
		    this.blackboardedPitch = 1f;
			if(isMale){
				MasterAudio.PlaySound("stumble_boy");
			}
			else{
				MasterAudio.PlaySound("stumble_girl");	
			}

			if ( obstacle != null ) {
				CoreEventManager.Events.playerStagger.Invoke(obstacle);
			} else {
				CoreEventManager.Events.playerStagger.Invoke(null);
			}

			if (!state.Has(PlayerState.DEAD)) {
				// Direction 0 comes from frontal hits and selects the downward stagger. A non-zero
				// value comes from a turn and selects the side.
				if (direction == 0) {
					animator.SetTrigger ("staggerDown");
				} else {
					animator.SetTrigger	("stagger");
					animator.SetFloat	("staggerSelector", direction);	
				}
			}

			InteractSelf(GetInteractionDescription("PlayerAny"));
		}

		private void RemoveFromStacks(Collider obstacle) {
			jumpAvoidStack.Remove(obstacle);
			rollAvoidStack.Remove(obstacle);
		}

		/// <summary>
		/// Clears death visuals and returns the collider to standing size, as a roll may have been
		/// active at death.
		/// </summary>
		protected override void CommonReset() {
			base.CommonReset();

			if (deathTween != null) {
				deathTween.destroy();
			}

			animator.SetBool("land", true);
			animator.SetInteger	("runSelector", PickRunVariation());

			((CapsuleCollider) interactableCollisionDetector._selfCollider).center 	= colliderPosDefaultY;
			((CapsuleCollider) interactableCollisionDetector._selfCollider).height	= colliderHeightDefault;
		}

		/// <summary>
		/// Routes trigger contacts by which of the three detectors fired. The interactable detector
		/// handles gameplay, and the roll and jump detectors only record what was passed under or
		/// over.
		/// </summary>
		public override void CollisionEnter(Collider detector, Collider other) {
			if (state.Has(PlayerState.DEAD)) {
				return;
			}

			if (detector == interactableCollisionDetector._selfCollider) {
				// INVULNERABLE (set by BUBBLE) makes obstacles pass through with no effect. An
				// obstacle actually hit can no longer be counted as jumped over.
				if (other.gameObject.layer == Obstacle.Layer && !state.Has(PlayerState.INVULNERABLE)) {
					potentialJumpOver.Remove(other);

					ResolveObstacleCollision(detector, other);
				} else if (other.gameObject.layer == Pickup.Layer) {
					ResolvePickupCollision(detector, other);
				} else if (other.gameObject.layer == Waypoint.Layer && !state.Has(PlayerState.DEAD)) {
					SetActiveWaypoint(other.gameObject.GetComponent<Waypoint>());
				} else if (other.gameObject.layer == Bouncer.Layer) {
					ResolveBouncerCollision(detector, other);
				} 
			} else if (detector == rollUnderStatsDetector._selfCollider) {
				rollAvoidStack.Add(other);
				return;
			} else if (detector == jumpOverStatsDetector._selfCollider) {
				// The surface the jump started from is skipped once and the reference is cleared,
				// so a later contact with it counts.
				if (jumpStartCollider != other) {
					potentialJumpOver.Add(other);
					return;
				} else {
					jumpStartCollider = null;
				}
			}
		}

		public override void CollisionStay(Collider detector, Collider other) {
		}

		public override void CollisionExit(Collider detector, Collider other) {
			if (other.gameObject.layer == Waypoint.Layer) {

			}
		}

		public void SetActiveWaypoint(Waypoint waypoint) {
		}

		#endregion
		
		#region GameEvents subscriptions
		protected override void OnLevelRestart() {
			base.OnLevelRestart ();
			camController.resetCamera();
		}

		/// <summary>
		/// RunTicker is attached at run start. SHOES removes it, so the run variation stays fixed
		/// while boots are on.
		/// </summary>
		protected override void OnRunStart () {
			base.OnRunStart();
			animator.SetBool("boots", false);

			updater -= RunTicker;
			updater	+= RunTicker;

			camController.EnterFollowState();

			if (GameRuntime.Runtime.IsTutorial) {
				GameEventManager.Events.tutorialStart.Invoke();
			}
		}

		private void OnPlayerRevive(PlayerController player) {
			Revive();
			camController.EnterFollowState();
		}

		private void OnStarAchieved(int milesotne) {
			// The third star ends active play: the player stops running, input is disabled and
			// powerup meshes are hidden. Lower stars only play a sound.
			if (milesotne == 3) {
				state	= state.Remove(PlayerState.RUN);
				state	= state.Add(PlayerState.IDLE);
				state	= state.Add(PlayerState.INPUT_DISABLED);

				if (_shoesMesh != null) {
					_shoesMesh.SetActive(false);
				}

				if (_bubbleMesh != null) {
					_bubbleMesh.SetActive(false);
				}

				if (magnet != null) {
					magnet.gameObject.SetActive(false);
				}

				MasterAudio.PlaySound("gift_reveal_small");
			} else {
				MasterAudio.PlaySound("star_reached");
			}

			animator.SetLayerWeight(2, 0);
		}

		/// <summary>
		/// Keeps at most five effects attached to the player. The sixth returns the oldest to the
		/// pool, first in, first out.
		/// </summary>
		private void AddActiveParticle(ParticleSystem particle) {
			activeParticles.Add(particle);

			if (activeParticles.Count > 5) {
				ParticleSystem toFree	= activeParticles[0];
				activeParticles.RemoveAt(0);

				interactionManager.FreeToPool(toFree);
			}
		}

		/// <summary>
		/// Plays the interaction's sound at the current pitch, spawns its effect and fires its
		/// mapped animator trigger. Each part is skipped when its field is null or empty.
		/// </summary>
		public override void Interact(InteractionDescription description, IInteractable other) {
			if (description.sound != null && description.sound != string.Empty) {
				MasterAudio.PlaySound(description.sound, 1f, blackboardedPitch);
			}

			if (description.listenerEffect != null && description.listenerEffect != string.Empty) {
				ParticleSystem effect	= interactionManager.Create(description.listenerEffect);
				effect.gameObject.SetActive(true);

				effect.transform.position	= interactionManager.GetEffectPosition(interactableCollisionDetector._selfCollider, other != null ? other.selfCollider : null, description.listenerLocator);
	
				// Attached effects follow the player and are capped by AddActiveParticle. Others
				// stay in the current track segment and are recorded in its particle list.
				if (description.attachToListener) {
					effect.transform.SetParent(_selfTransform);

					AddActiveParticle(effect);
				} else {
					effect.transform.SetParent(Track.currentSegmentData.rootObject);
					
					Track.currentSegmentData.particles.Add(effect);
				}
			}

			if (description.listenerAnimationName != null && description.listenerAnimationName != string.Empty) {
				string triggerName;
				string floatName;
				float floatValue;

				AnimationTriggerMapper.GetPlayerAnimationTrigger(description.listenerAnimationName, out triggerName, out floatName, out floatValue);
				animator.SetFloat	(floatName, floatValue);
				animator.SetTrigger	(triggerName);
			}
		}

		/// <summary>
		/// Undoes whatever OnPowerupCollected set for the same type. An unknown type throws.
		/// </summary>
		protected override void OnPowerupExpired(int typeValue) {
			Powerup.Type type	= (Powerup.Type) typeValue;

			switch (type) {
				case Powerup.Type.BUBBLE:
					_bubbleMesh.SetActive(false);
					state		= state.Remove(PlayerState.INVULNERABLE);
					break;
				case Powerup.Type.FAME_BOOST:
					GameRuntime.Runtime.tempMultiplier	= 1;
					break;
				case Powerup.Type.SUPER_COSTUME:			
					ExitFlyState();

					costumePowerup.gameObject.SetActive(false);

					CostumeRevert();

					InteractionDescription costumeEnd	= interactionManager.Dictionary["PlayerPOW_Super_END"];
					InteractSelf(costumeEnd);

					// Speed modification is reset when the costume ends, matching the change made
					// on collect.
					GameRuntime.Runtime.ModifySpeed(1f, 0f);
					break;
				case Powerup.Type.DOUBLE_STARS:
					break;
				case Powerup.Type.MAGNET:
					animator.SetBool("Magnet", false);
					magnet.gameObject.SetActive(false);
					break; 
				case Powerup.Type.SHOES:
					_shoesMesh.SetActive(false);
					animator.SetBool("boots", false);
					animator.SetInteger("runSelector", PickRunVariation());
					// RunTicker is re-attached because SHOES removed it on collect.
					updater		+= RunTicker;
					_jumpSound	= "jump_start";

					// Subtracts exactly the bonus added on collect.
					ModifyJump(-GameRuntime.Runtime.shoesJumpHeightModifier, -GameRuntime.Runtime.shoesJumpDurationModifier);
					_jumpModified	= false;
					break; 
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		protected override void OnPowerupCollected(int typeValue) {
			Powerup.Type type	= (Powerup.Type) typeValue;

			MasterAudio.PlaySound("powerup_collected");

			switch (type) {
				case Powerup.Type.BUBBLE:
					_bubbleMesh.SetActive(true);

					visual.localRotation	= Quaternion.identity;
					state		= state.Add(PlayerState.INVULNERABLE);
					// The bubble also launches the player with a bounce 0.2 higher than the
					// configured bubble height.
					StartCommandBounce(GameRuntime.Runtime.bubbleBounceHeight + 0.2f, GameRuntime.Runtime.bubbleBounceDuration, "bubble");

					MasterAudio.PlaySound("bubble_gum");
					break;
				case Powerup.Type.FAME_BOOST:
					GameRuntime.Runtime.tempMultiplier	= 2f;
					break;
				case Powerup.Type.SUPER_COSTUME:				
					GameRuntime.Runtime.ModifySpeed(0, GameRuntime.Runtime.currentLevelConfig.speedRange.max);
					
					// Distances for the skyline: takeOffDuration + 1 seconds of travel before full
					// height and the rest of the costume time at it. For example, speed 20,
					// take-off 1 and duration 10 give 40 and 160.
					float distanceToMax		= GameRuntime.Runtime.modifiedSpeed * (takeOffDuration + 1);
					float distanceAtMax		= GameRuntime.Runtime.modifiedSpeed * (GameRuntime.Runtime.costumeDuration - takeOffDuration - 1);

					// The skyline's origin is the player's position projected onto the forward
					// axis of waypoints[1].
					skyline.transform.position	= Vector3.Project(transform.position, waypoints[1].selfTransform.forward);
					skyline.SpawnSkyLine(activeWaypoint.lane, distanceAtMax, skyLineHeight, distanceToMax, 10, 0.5f, 1f);

					CostumeModify();

					costumePowerup.gameObject.SetActive(true);
					EnterFlyState();	
					break; 
				case Powerup.Type.DOUBLE_STARS:
					break;
				case Powerup.Type.MAGNET:
					if (magnet == null) {
						// The magnet is looked up by child name when it was not assigned, and the
						// result is kept for later.
						magnet	= visual.FindChild("Powerup_magnet");
					}
					magnet.gameObject.SetActive(true);
					animator.SetBool("Magnet", true);
					break;
				case Powerup.Type.SHOES:	
					_shoesMesh.SetActive(true);
					if (!_jumpModified) {
						ModifyJump(GameRuntime.Runtime.shoesJumpHeightModifier, GameRuntime.Runtime.shoesJumpDurationModifier);
						_jumpModified	= true;
					}

					animator.SetBool("boots", true);
					updater		-= RunTicker;
					_jumpSound	= "boots-jump";
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Applies each costume mesh modifier in list order. CostumeRevert undoes them in the same
		/// order.
		/// </summary>
		public void CostumeModify(){
			for(int i = 0, total = superModifiers.Count; i < total; ++i){
				superModifiers[i].Modify();
			}
		}

		public void CostumeRevert(){
			for(int i = 0, total = superModifiers.Count; i < total; ++i){
				superModifiers[i].Revert();
			}
		}
		#endregion
	}
}
