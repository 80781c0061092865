/*
 * Slows or stops time when the player's collider enters this trigger. An instant stop sets
 * timeScale to 0. Otherwise SlowToStop lowers timeScale each frame, and the tutorial is told which
 * command to accept. Issuing that command or leaving the trigger restores normal time.
 */
using UnityEngine;
using TabTale;



namespace TabTale.RunnerCore.HollywoodRush
{
    public class StopTrigger : BaseTrigger
    {        
		public bool instantStop;
		public PlayerCommands command;

		private VoidDelegate updater;

		private void Start()
		{
			updater = CoreEventManager.IdleVoid;
		}

		protected override void OnTriggerEnter(Collider other)
		{
			if(other != PlayerController.player.interactableCollisionDetector._selfCollider)
				return;

			if(instantStop)
			{
				Time.timeScale = 0;						
			}
			else
			{
				updater += SlowToStop;
				CoreEventManager.Events.commandIssued += OnCommandIssued;
				GameEventManager.Events.tutorialCommandFilter(command);
                GameEventManager.Events.tutorialStepEnter(this);
            }
		}

		private void OnTriggerExit(Collider other)
		{
			if(other != PlayerController.player.interactableCollisionDetector._selfCollider)
				return;	

            CoreEventManager.Events.commandIssued -= OnCommandIssued;
			updater = CoreEventManager.IdleVoid;
			Time.timeScale = 1;
			GameEventManager.Events.tutorialCommandFilter(PlayerCommands.NONE);
            GameEventManager.Events.tutorialStepExit(this);
        }
		
		private void SlowToStop()
		{
			float time =  0;

			// The fraction of the trigger's depth still ahead of the player along z; 2 units left
			// in a 4-unit-deep collider gives a timeScale of 0.5.
			time = (_selfTransform.position[2] - PlayerController.player._selfTransform.position[2])/_selfCollider.bounds.size[2];

			// Below 0.01, time is frozen fully and the slowdown stops recomputing.
			if(time <= 0.01f)
            {
                time = 0;
				updater -= SlowToStop;
            }					
			
			Time.timeScale = time;
		}

		private void Update()
		{
			updater();
		}

		private void OnCommandIssued(PlayerCommands command)
		{
			if(command == this.command)
			{
                Time.timeScale = 1;
				updater -= SlowToStop;
				GameEventManager.Events.tutorialCommandFilter(PlayerCommands.NONE);
			}
		}
    }
}
