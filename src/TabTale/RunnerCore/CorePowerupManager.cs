/*
 * Runs timed powerups. Each PowerupHandler counts its duration down through its updater delegate,
 * raising powerupCollected on Activate and powerupExpired on Deactivate with its int type.
 * CorePowerupManager keeps handlers in a dictionary keyed by T, which CreateHandlers fills during
 * Start. In LateUpdate it runs its own updater and then every handler's. Pause and Resume swap a
 * handler's updater between IdleVoid and Ticker without touching the timer, so paused time is not
 * counted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.RunnerCore
{
	[Serializable]
	public class PowerupHandler
	{
		public enum State { Inactive, Active, Paused }

		State _state;
		public State state { get { return _state; } }

		float _timer;

		float _duration;

		public VoidDelegate updater;

		/// <summary>
		/// With the parameterless constructor, events carry -1.
		/// </summary>
		int type = -1;

		public PowerupHandler()
		{
			updater = CoreEventManager.IdleVoid;
		}

		public PowerupHandler(int type)
		{
			this.type = type;
			updater = CoreEventManager.IdleVoid;
		}

		/// <summary>
		/// Activating a running handler restarts it from the full duration and raises
		/// powerupCollected again.
		/// </summary>
		public void Activate(float duration)
		{
			_state = State.Active;

			_timer = duration;
			_duration = duration;

			updater = Ticker;

			CoreEventManager.Events.powerupCollected(type);
		}

		void Ticker()
		{
			// For example, a duration of 5 at 60 frames per second takes about 0.0167 off per
			// tick, so it expires after roughly 300 frames.
			_timer -= Time.deltaTime;

			if(_timer <= 0)
				Deactivate();
		}

		public void Deactivate()
		{
			// This guard makes powerupExpired fire once per activation, even when DeactivateAll
			// reaches idle handlers.
			if(_state == State.Inactive)
				return;

			_state = State.Inactive;

			updater = CoreEventManager.IdleVoid;

			CoreEventManager.Events.powerupExpired(type);
		}

		/// <summary>
		/// Pausing only affects Active handlers. A paused handler can still be deactivated, because
		/// Deactivate skips only Inactive ones.
		/// </summary>
		public void Pause()
		{
			if(_state == State.Active)
			{
				_state = State.Paused;

				updater = CoreEventManager.IdleVoid;
			}
		}

		public void Resume()
		{
			if(_state == State.Paused)
			{
				_state = State.Active;

				updater = Ticker;
			}
		}
	}

	public abstract class CorePowerupManager<T> : GameView, ITransformable, ICollidable, IIdentifiable, IAnimated, IInteractable, ICollisionListener, ISubscribable where T : IConvertible
	{
		protected VoidDelegate updater;
		
		protected Transform _selfTransform;
		public Transform selfTransform { get { return _selfTransform; } }

		public Dictionary<T, PowerupHandler> handlers = new Dictionary<T, PowerupHandler>();

		public abstract void CreateHandlers();

		[Inject]
		public InteractionManager interactionManager { get; set; }
		
		protected override void Start()
		{
			base.Start();

			_selfTransform = transform;

			updater = CoreEventManager.IdleVoid;
			
			CreateHandlers();
			
			Subscribe();
		}

		protected virtual void LateUpdate()
		{
			updater();
			
			foreach(var item in handlers.Values)
				item.updater();
		}

		/// <summary>
		/// Throws KeyNotFoundException if CreateHandlers added no handler for this type.
		/// </summary>
		public virtual void ActivatePowerup(T type, float duration)
		{
			handlers[type].Activate(duration);
		}

		public virtual void DeactivateAll()
		{
			foreach(var item in handlers.Values)
				item.Deactivate();
		}
		public virtual void PauseAll()
		{
			foreach(var item in handlers.Values)
				item.Pause();
		}
		public virtual void ResumeAll()
		{
			foreach(var item in handlers.Values)
				item.Resume();
		}

		/// <summary>
		/// Only the flag changes here; no events are hooked at this level.
		/// </summary>
		public virtual void Subscribe()
		{
			Unsubscribe();

			_isSubscribed = true;
		}

		public virtual void Unsubscribe()
		{
			_isSubscribed = false;
		}

		protected bool _isSubscribed;
		public bool isSubscribed { get { return _isSubscribed; } }

		public virtual InteractionDescription GetInteractionDescription(IInteractable other)
		{
			return null;
		}

		public virtual InteractionDescription GetInteractionDescription(string key)
		{
			return null;
		}

		public virtual void Interact(InteractionDescription description, IInteractable other)
		{
		}

		public virtual void InteractSelf(InteractionDescription description)
		{
		}

		public abstract Collider selfCollider { get; }
		public abstract Rigidbody selfRigidBody { get; }

		public Animator selfAnimator
		{
			get{ return null; }
		}

		public abstract string id { get; }

		public abstract void CollisionEnter(Collider detector, Collider other);
		public abstract void CollisionStay(Collider detector, Collider other);
		public abstract void CollisionExit(Collider detector, Collider other);
	}
}
