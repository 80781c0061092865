using System;
using System.Collections.Generic;
using UnityEngine;
using EnumExtensions;

namespace TabTale.RunnerCore
{
	public abstract class CorePlayerController<T> : GameView, ITransformable, ICollidable, IIdentifiable, IAnimated, IInteractable, ICollisionListener, ISubscribable where T : GameView
	{
		// derived outcomes
		protected float _slideSpeed;
		protected float _defaultJumpHeight;
		protected float _defaultJumpDuration;
		/// <summary>
		/// These are the jump values in force. SetDefaultJump, SetOverrideJump and SetCurrentJump
		/// each overwrite both of them.
		/// </summary>
		protected float _currentJumpHeight;
		protected float _currentJumpDuration;
		protected float _rollDuration;

		/// <summary>
		/// These modifiers accumulate through ModifyJump and take effect only when SetCurrentJump
		/// runs; the default and override setters ignore them. Nothing in this class resets them,
		/// so they survive CommonReset and level restarts.
		/// </summary>
		protected float _jumpHeightModifier = 0;
		protected float _jumpDurationModifier = 0;

		// visual garbage
		[Header("Jump Turn Rotate")]
		public AnimationCurve jumpTurnRotateCurve;
		public float jumpTurnRotateAngle;
		
		public Transform _selfTransform;
		
		/// <summary>
		/// Runs from Start, so playerConfig must already be injected. It ends by restoring the
		/// default jump, which discards any earlier override.
		/// </summary>
		private void CacheFromPlayerControllerConfig()
		{
			_defaultJumpHeight = playerConfig.jumpHeight;
			_defaultJumpDuration = playerConfig.jumpDuration;
			_slideSpeed = playerConfig.slideSpeed;
			_rollDuration = playerConfig.rollDuration;

			SetDefaultJump();
		}

		/// <summary>
		/// The override replaces the current values outright, with no modifiers added. It stays
		/// until another Set*Jump call.
		/// </summary>
		public void SetOverrideJump(float overrideJumpHeight, float overrideJumpDuration)
		{
			_currentJumpHeight = overrideJumpHeight;
			_currentJumpDuration = overrideJumpDuration;
		}

		public void SetDefaultJump()
		{
			_currentJumpHeight = _defaultJumpHeight;
			_currentJumpDuration = _defaultJumpDuration;
		}

		/// <summary>
		/// Adds the accumulated modifiers to the config defaults. For example, jumpHeight 2 after
		/// ModifyJump(0.5, 0) twice gives a modifier of 1, so the current height becomes 3.
		/// </summary>
		public void SetCurrentJump()
		{
			_currentJumpHeight = _defaultJumpHeight + _jumpHeightModifier;
			_currentJumpDuration = _defaultJumpDuration + _jumpDurationModifier;
		}

		/// <summary>
		/// Adds to the running totals, so negative values subtract. The new totals apply only after
		/// SetCurrentJump.
		/// </summary>
		public void ModifyJump(float jumpHeightModifier, float jumpDurationModifier)
		{
			_jumpHeightModifier += jumpHeightModifier;
			_jumpDurationModifier += jumpDurationModifier;
		}


		public float slideSpeed { get { return _slideSpeed; } }
		public float defaultJumpHeight { get { return _defaultJumpHeight; } }
		public float defaultJumpDuration { get { return _defaultJumpDuration; } }
		public float currentJumpHeight { get { return _currentJumpHeight; } }
		public float currentJumpDuration { get { return _currentJumpDuration; } }
		public float rollDuration { get { return _rollDuration; } }

		public Transform selfTransform { get { return _selfTransform; } }
		public Vector3 verticalStep { get { return _verticalStep; } }

		[Inject]
		public PlayerControllerConfigModel playerConfig { get; set; }
		[Inject]
		public InteractionManager interactionManager { get; set; }

		// references
		protected PlayerState state = PlayerState.IDLE;
		/// <summary>
		/// Three lane slots: 0 is left, 1 is middle and 2 is right. SetGlobalWaypoints fills them
		/// from the active waypoint.
		/// </summary>
		public Waypoint[] waypoints = new Waypoint[]{ null, null, null };
		public Waypoint activeWaypoint;

		// world collision plane
		protected Plane checkerPlane = new Plane();
		protected Vector3 rayCastCorrectionOffset = Vector3.zero;

		protected abstract void ForcedDie();

		/// <summary>
		/// Update may run before Start, so updater already needs a callable no-op here.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			_selfTransform = transform;

			state = PlayerState.IDLE;
			// PlayerState is used as bit flags. Add and Remove return a new value, which must be
			// assigned back.
			state = state.Add(PlayerState.INPUT_DISABLED);
			verticalForce = 0;

			updater = CoreEventManager.IdleVoid;
		}

		protected override void Start()
		{
			base.Start();

			CacheFromPlayerControllerConfig();

			Subscribe();

			// This must come before CommonReset, which writes colliderRadiusDefault back into the
			// capsule. Until this measurement runs, that field is 0.
			CalculateRollCollider();

			// Input handlers and the queue processors all call through this delegate rather than
			// ReceiveCommand directly, so a subclass can reroute commands by reassigning it.
			receiveCommand = ReceiveCommand;

			skyline = Instantiate(Resources.Load<Arc>("Specials/Arc"));

			// Replaces the IDLE state set in Awake with NONE plus ALIVE plus INPUT_DISABLED.
			CommonReset();

			// Hooks the swipe handler once per Start; OnDestroy unhooks it.
			ProcessInputMobile();
		}
		protected override void OnDestroy()
		{
			GameTouchKit.instance.SwipeGestureEvent -= swipeGesture;
			base.OnDestroy();
		}
		protected float _runChangeTimer = 5.0f;
		protected virtual void Update()
		{
			// updater is a multicast chain that state handlers such as Fly add themselves to and
			// remove themselves from.
			updater();

			if (state.Has(PlayerState.RUN) && (!state.Has(PlayerState.DEAD)))
				Run();
		}

		protected abstract void StartCommandRun();
		protected abstract void Run();
		/// <summary>
		/// Requires the interactable detector's collider to be a CapsuleCollider; any other
		/// collider makes the cast throw. For height 2 and center (0,1,0), the roll values are
		/// height 1 and center (0,0.5,0). The roll values are only stored here.
		/// </summary>
		protected virtual void CalculateRollCollider()
		{
			colliderHeightDefault = ((CapsuleCollider)interactableCollisionDetector._selfCollider).height;
			colliderHeightRoll = colliderHeightDefault / 2f;
			colliderPosDefaultY = ((CapsuleCollider)interactableCollisionDetector._selfCollider).center;
			colliderPosRollY = colliderPosDefaultY / 2f;
			colliderRadiusDefault = ((CapsuleCollider)interactableCollisionDetector._selfCollider).radius;
		}

		protected abstract void AirWalking();
		protected abstract void StepDown(Waypoint waypoint);
		protected abstract void EnterFallState(float delay = 0.1f);
		protected abstract void ExitFallState(Collider onCollider = null);

		protected abstract void StartCommandTurn(int turnDirection);
		protected abstract void EnterTurnState(PlayerState turnState);
		protected abstract void Turn();
		protected abstract void ExitTurnState();

		protected abstract void StartCommandRoll();
		protected abstract void EnterRollState();
		protected abstract void Roll();
		protected abstract void ExitRoll();

		protected abstract void StartCommandJump( string trigger = "jump");
		protected abstract void StartCommandBounce(float bouncHeight, float bounceDuration, string trigger = "jump");
		protected abstract void EnterJumpState(string trigger = "jump");
		protected abstract void EnterBounceState(string trigger = "jump");
		protected abstract void Jump();
		protected abstract void ExitJumpState();

		protected abstract void EditorCheats();

		/// <summary>
		/// Ends any roll, jump or fall first so their handlers stop, then flags the player as
		/// flying and invulnerable.
		/// </summary>
		protected virtual void EnterFlyState()
		{
			_verticalStep = Vector3.zero;

			ExitRoll();
			ExitJumpState();
			ExitFallState();

			state = state.Add(PlayerState.FLY);
			state = state.Add(PlayerState.INVULNERABLE);

			verticalForce = 0;
			// Climb speed is the distance to skyLineHeight divided by takeOffDuration. The
			// distance is measured as the y of the position projected on the active waypoint's up
			// axis. With up equal to world up, y 1, skyline 9 and duration 2, the speed is (9 - 1)
			// / 2 = 4 units per second.
			_calculatedTakeoffSpeed = (skyLineHeight - Vector3.Project(_selfTransform.position, activeWaypoint.selfTransform.up)[1]) / takeOffDuration;

			// Removing before adding keeps Fly registered once even if this state is entered
			// again. The capsule radius is doubled while flying; ExitFlyState and CommonReset
			// restore it.
			updater -= Fly;
			updater += Fly;
			((CapsuleCollider)interactableCollisionDetector._selfCollider).radius = colliderRadiusDefault * 2f;
		}
		protected virtual void Fly()
		{
			// The player moves along its own up axis, while the stop test below compares world y.
			// Nothing clamps the position, so the last step can pass skyLineHeight.
			_selfTransform.position += _calculatedTakeoffSpeed * Time.deltaTime * _selfTransform.up;

			if(_selfTransform.position[1] >= skyLineHeight)
				updater -= Fly;
		}
		/// <summary>
		/// Leaving flight frees the skyline arc and unhooks Fly in case the climb is still running.
		/// It does not move the player back down.
		/// </summary>
		protected virtual void ExitFlyState()
		{
			state = state.Remove(PlayerState.FLY);
			state = state.Remove(PlayerState.INVULNERABLE);
			skyline.FreeAll();

			updater -= Fly;
			((CapsuleCollider)interactableCollisionDetector._selfCollider).radius = colliderRadiusDefault;
		}

		protected Vector3 sideStep;
		protected Vector3 _verticalStep;
		protected Vector3 forwardStep;
		protected float verticalForce;

		protected float _airIdleTimer = 0.0f;

		/// <summary>
		/// ReceiveCommand clears a queue before it can add to it, so each queue holds at most one
		/// pending command.
		/// </summary>
		public List<PlayerCommands> horizontalCommandQueue = new List<PlayerCommands>();
		public List<PlayerCommands> verticalCommandQueue = new List<PlayerCommands>();

		public List<ParticleSystem> activeParticles = new List<ParticleSystem>(5);

		protected virtual void LateUpdate()
		{
			// Iterates backwards so that RemoveAt does not skip the next element.
			for(int i = potentialJumpOver.Count - 1; i >= 0; --i)
			{
				// A candidate counts as jumped over once its bounds end, in world z, behind the
				// start of the player's collider.
				if(potentialJumpOver[i].bounds.max[2] < interactableCollisionDetector._selfCollider.bounds.min[2])
				{
					jumpAvoidStack.Add(potentialJumpOver[i]);
					potentialJumpOver.RemoveAt(i);
				}
			}
			
			// Events fire only after the scan, and the stacks are cleared every frame, so each
			// collider added is reported once. rollAvoidStack is only drained here.
			for( int i = jumpAvoidStack.Count, j = 0; j < i; ++j )
				CoreEventManager.Events.obstacleJumpAvoided(jumpAvoidStack[j]);
				
			jumpAvoidStack.Clear();
			
			for( int i = rollAvoidStack.Count, j = 0; j < i; ++j )
				CoreEventManager.Events.obstacleRollAvoided(rollAvoidStack[j]);
				
			rollAvoidStack.Clear();
		}

		public Arc skyline;
		protected float skyLineHeight = 9.0f;
		protected float takeOffDuration = 2.0f;
		protected float _calculatedTakeoffSpeed;

		protected float _lastJumpCurveEvaluation;

		protected float _jumpTimer;
		protected float rollTimer;

		public AnimationCurve jumpCurve;
		public AnimationCurve rotationCurve;

		public Animator animator;
		
		public Transform visual;

		public CollisionDetector interactableCollisionDetector;
		public CollisionDetector rollUnderStatsDetector;
		public CollisionDetector jumpOverStatsDetector;

		protected float colliderHeightDefault;
		protected float colliderHeightRoll;
		protected Vector3 colliderPosDefaultY;
		protected Vector3 colliderPosRollY;
		protected float colliderRadiusDefault;

		public List<Collider> potentialJumpOver = new List<Collider>();

		protected List<Collider> rollAvoidStack = new List<Collider>();
		protected List<Collider> jumpAvoidStack = new List<Collider>();

		public Collider jumpStartCollider;

		protected VoidDelegate updater;
		public CommandDelegate receiveCommand;
		protected GameTouchKit.SwipeGesture swipeGesture;

		/// <summary>
		/// Keyboard input. Nothing calls it; a subclass would have to call it every
		/// frame.
		/// </summary>
		protected virtual void ProcessInput()
		{
			if(state.Has(PlayerState.INPUT_DISABLED))
				return;
			
			if(Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
				receiveCommand(PlayerCommands.TURN_LEFT);
			if(Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
				receiveCommand(PlayerCommands.TURN_RIGHT);
			if(Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Space))
				receiveCommand(PlayerCommands.JUMP);
			if(Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
				receiveCommand(PlayerCommands.ROLL);

			EditorCheats();
		}
		protected virtual void ProcessInputMobile()
		{
			// The lambda checks INPUT_DISABLED when the swipe arrives, not when it is hooked up.
			swipeGesture =
			
			(Direction direction)
			=>
			{
				if(state.Has(PlayerState.INPUT_DISABLED))
					return;
					
				if(direction == Direction.LEFT)
					receiveCommand(PlayerCommands.TURN_LEFT);
				if(direction == Direction.RIGHT)
					receiveCommand(PlayerCommands.TURN_RIGHT);
				if(direction == Direction.UP)
					receiveCommand(PlayerCommands.JUMP);
				if(direction == Direction.DOWN)
					receiveCommand(PlayerCommands.ROLL);
			};
			GameTouchKit.instance.SwipeGestureEvent += swipeGesture;
		}

		/// <summary>
		/// Only CONTROLLER waypoints rebuild the lanes; for any other type the array keeps its old
		/// contents. The array is built from the neighbour links, so the needed links must be
		/// non-null. For example, an active RIGHT waypoint puts left.left in slot 0 and left in
		/// slot 1.
		/// </summary>
		protected void SetGlobalWaypoints()
		{
			if(activeWaypoint.type != WaypointType.CONTROLLER)
				return;

			if(activeWaypoint.lane == Lane.LEFT)
			{
				waypoints[0] = activeWaypoint;
				waypoints[1] = activeWaypoint.rightWaypoint;
				waypoints[2] = activeWaypoint.rightWaypoint.rightWaypoint;
			}
			else if(activeWaypoint.lane == Lane.MIDDLE)
			{
				waypoints[0] = activeWaypoint.leftWaypoint;
				waypoints[1] = activeWaypoint;
				waypoints[2] = activeWaypoint.rightWaypoint;
			}
			else if(activeWaypoint.lane == Lane.RIGHT)
			{
				waypoints[0] = activeWaypoint.leftWaypoint.leftWaypoint;
				waypoints[1] = activeWaypoint.leftWaypoint;
				waypoints[2] = activeWaypoint;
			}
		}

		public void EnableInput(bool enable)
		{
			if(enable)
			{
				state = state.Remove(PlayerState.INPUT_DISABLED);
			}
			else
			{
				state = state.Add(PlayerState.INPUT_DISABLED);
			}
		}

		public void ReceiveCommand(PlayerCommands command)
		{
			switch(command)
			{
				case PlayerCommands.RUN:
					StartCommandRun();
					break;
				case PlayerCommands.TURN_LEFT:
					// The queue is cleared and the turn is re-queued only while a same-direction
					// turn is already in progress. This lets a second swipe be replayed later
					// through ProcessHorizontalCommandsQueue.
					horizontalCommandQueue.Clear();
					if(state.Has(PlayerState.TURNING_LEFT))
						horizontalCommandQueue.Add(command);
					StartCommandTurn(-1);
					break;
				case PlayerCommands.TURN_RIGHT:
					horizontalCommandQueue.Clear();
					if(state.Has(PlayerState.TURNING_RIGHT))
						horizontalCommandQueue.Add(command);
					StartCommandTurn(1);
					break;
				case PlayerCommands.JUMP:
					verticalCommandQueue.Clear();
					StartCommandJump();
					break;
				case PlayerCommands.ROLL:
					// A roll drops both queues, cancelling any pending jump or turn.
					verticalCommandQueue.Clear();
					horizontalCommandQueue.Clear();
					StartCommandRoll();
					break;
				case PlayerCommands.KILL:
					ForcedDie();
					break;
			}

			// Raised for every command, including ones the Start* handlers refuse and values the
			// switch does not list.
			CoreEventManager.Events.commandIssued(command);
		}
		protected void ProcessVerticalCommandsQueue()
		{
			if(verticalCommandQueue.Count > 0)
			{
				PlayerCommands command = verticalCommandQueue[0];
				// Remove takes the first match, which is index 0. The command then re-enters
				// through receiveCommand, so a turn can queue itself again.
				verticalCommandQueue.Remove(command);
				receiveCommand(command);
			}
		}
		protected void ProcessHorizontalCommandsQueue()
		{
			if(horizontalCommandQueue.Count > 0)
			{
				PlayerCommands command = horizontalCommandQueue[0];
				horizontalCommandQueue.Remove(command);
				receiveCommand(command);
			}
		}

		public virtual void Subscribe()
		{
			// Unsubscribing first keeps repeated Subscribe calls from registering the handlers
			// twice.
			Unsubscribe();

			CoreEventManager.Events.runStart 		+= OnRunStart;
			CoreEventManager.Events.levelRestart 	+= OnLevelRestart;
			CoreEventManager.Events.runPause 		+= OnRunPause;
			CoreEventManager.Events.runResume 		+= OnRunResume;
			CoreEventManager.Events.powerupExpired 	+= OnPowerupExpired;
			CoreEventManager.Events.powerupCollected += OnPowerupCollected;

			_isSubscribed = true;
		}

		public virtual void Unsubscribe()
		{
			CoreEventManager.Events.runStart 		-= OnRunStart;
			CoreEventManager.Events.levelRestart 	-= OnLevelRestart;
			CoreEventManager.Events.runPause 		-= OnRunPause;
			CoreEventManager.Events.runResume 		-= OnRunResume;
			CoreEventManager.Events.powerupExpired 	-= OnPowerupExpired;
			CoreEventManager.Events.powerupCollected -= OnPowerupCollected;

			_isSubscribed = false;
		}

		protected bool _isSubscribed;
		public bool isSubscribed { get { return _isSubscribed; } }

		/// <summary>
		/// Resets flags, delegate, capsule radius and visual offsets. The command queues and the
		/// world position are cleared only by OnLevelRestart.
		/// </summary>
		protected virtual void CommonReset()
		{
			state = PlayerState.NONE;
			state = state.Add(PlayerState.ALIVE);
			state = state.Add(PlayerState.INPUT_DISABLED);
			verticalForce = 0;

			_lastJumpCurveEvaluation = 0;
			
			updater = CoreEventManager.IdleVoid;
			((CapsuleCollider)interactableCollisionDetector._selfCollider).radius = colliderRadiusDefault;

			visual.localRotation = Quaternion.Euler(Vector3.zero);

			visual.localPosition = Vector3.zero;

			rayCastCorrectionOffset = Vector3.zero;
		}

		protected abstract void OnPowerupCollected(int typeValue);
		protected abstract void OnPowerupExpired(int typeValue);

		protected virtual void OnRunPause()
		{
			state = state.Add(PlayerState.INPUT_DISABLED);
		}
		protected virtual void OnRunResume()
		{
			state = state.Remove(PlayerState.INPUT_DISABLED);
		}
		protected virtual void OnRunStart()
		{
			state = state.Remove(PlayerState.INPUT_DISABLED);
			StartCommandRun();
		}
		protected virtual void OnLevelRestart()
		{
			verticalCommandQueue.Clear();
			horizontalCommandQueue.Clear();

			_selfTransform.position = Vector3.zero;

			// Uses the activeWaypoint left from before the restart, then moves the player to the
			// middle lane.
			SetGlobalWaypoints();
			activeWaypoint = waypoints[1];

			CommonReset();

			// Overwrites the state CommonReset just set, so ALIVE is dropped and the player
			// returns to IDLE with input disabled.
			state = PlayerState.IDLE;
			state = state.Add(PlayerState.INPUT_DISABLED);
		}
		
		public bool playerHasState(PlayerState whichState)
		{
			return state.Has(whichState);
		}

		public Collider selfCollider
		{
			get{ return interactableCollisionDetector._selfCollider; }
		}

		public Rigidbody selfRigidBody
		{
			get{ return interactableCollisionDetector._selfRigidBody; }
		}

		public Animator selfAnimator
		{
			get{ return animator; }
		}

		public InteractionDescription GetInteractionDescription(IInteractable other)
		{
			// Writes into the manager's shared Key object before the lookup, so each call
			// overwrites the previous key.
			interactionManager.Key.listenerId = id;
			interactionManager.Key.otherId = other.id;

			return interactionManager.GetInteractionDescription(interactionManager.Key);
		}
		
		public InteractionDescription GetInteractionDescription(string key)
		{
			return interactionManager.GetInteractionDescription(key);
		}

		public void InteractSelf(InteractionDescription description)
		{
			Interact(description, null);
		}

		/// <summary>
		/// A fixed id that is written into the interaction key as listenerId.
		/// </summary>
		public string id { get { return "Player"; } }

		public abstract void Interact( InteractionDescription description, IInteractable other ); 

		public abstract void CollisionEnter(Collider detector, Collider other);
		public abstract void CollisionStay(Collider detector, Collider other);
		public abstract void CollisionExit(Collider detector, Collider other);
	}
}
