/*
 * Keeps a list of movables, starts each one as it is added, and advances them all whenever Move is
 * called, so one caller can drive every moving object. Subscribe hooks it to game events. Death,
 * the third objective star and the end of idle each stop and drop all movables. Death also
 * remembers them so that the following revive can hide them, and a level restart cancels that
 * pending hide.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class Mover<T> : ISubscribable
        where T : IMovable
    {
        protected bool _isSubscribed = false;

        List<T> _movables = new List<T>();
        // The movables a death stopped, kept for the revive that hides them.
        List<T> _stopped = new List<T>();

        public Mover()
        {

        }

        public void Add(T movable)
        {
            // Adding a movable that is already in the list does nothing, so StartMoving runs once
            // per entry.
            if (!_movables.Contains(movable))
            {
                movable.StartMoving();
                _movables.Add(movable);
            }
        }

        public void Move()
        {
            for (int i = 0, length = _movables.Count; i < length; ++i)
            {
                _movables[i].Move();
            }
        }

        public void StopAll()
        {
            for (int i = 0, length = _movables.Count; i < length; ++i)
            {
                _movables[i].Stop();
            }

            _movables.Clear();
        }

        public void Remove(T movable)
        {
            movable.Stop();
            _movables.Remove(movable);
        }

        public void Subscribe()
        {
            // Clearing first means repeated Subscribe calls leave each handler registered once.
            Unsubscribe();

            GameEventManager.Events.playerDeath += OnPlayerDeath;
            GameEventManager.Events.objectiveStarReached += OnStarAchieved;
            GameEventManager.Events.endIdle += StopAll;
            CoreEventManager.Events.levelRestart += OnLevelRestart;

            _isSubscribed = true;
        }

        public void Unsubscribe()
        {
            GameEventManager.Events.playerDeath -= OnPlayerDeath;
            GameEventManager.Events.objectiveStarReached -= OnStarAchieved;
            GameEventManager.Events.endIdle -= StopAll;
            CoreEventManager.Events.levelRestart -= OnLevelRestart;

            _isSubscribed = false;
        }

        public bool isSubscribed
        {
            get
            {
                return _isSubscribed;
            }
        }

        void OnPlayerDeath(PlayerController player)
        {
            // Copied before StopAll clears the list; repeated deaths before a revive keep adding
            // to this list.
            _stopped.AddRange(_movables);
            StopAll();
            // Removing before adding keeps a single revive registration however many deaths occur.
            GameEventManager.Events.playerRevive -= OnPlayerRevive;
            GameEventManager.Events.playerRevive += OnPlayerRevive;
        }

        void OnPlayerRevive(PlayerController player)
        {
            GameEventManager.Events.playerRevive -= OnPlayerRevive;

            // After a revive, the movables stopped at death are hidden instead of restarted, and
            // the lists are emptied.
            foreach (var movable in _stopped)
            {
                movable.Clear();
            }

            _stopped.Clear();
            _movables.Clear();
        }

        void OnLevelRestart()
        {
            // A restart drops any pending revive handler and the movables it would hide, so an old
            // death cannot clear the new run's movables.
            GameEventManager.Events.playerRevive -= OnPlayerRevive;
            _stopped.Clear();
        }

        void OnStarAchieved(int milestone)
        {
            // Only the third star stops movement, and unlike death it leaves nothing for a revive
            // to hide.
            if (milestone == 3)
            {
                StopAll();
            }
        }

    }
}
