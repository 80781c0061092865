/*
 * Collider trigger that fires the tutorial start or end event when the player's own collider
 * enters it; other colliders and other command values do nothing.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class TutorialTrigger : ObstacleTrigger
    {
        public TutorialCommand command;

        protected override void OnTriggerEnter(Collider other)
        {
            if (other != PlayerController.player.interactableCollisionDetector._selfCollider)
                return;

			if(command == TutorialCommand.TUTORIAL_START)
			{
				GameEventManager.Events.tutorialStart();
			}
			else if(command == TutorialCommand.TUTORIAL_END)
			{
				GameEventManager.Events.tutorialEnd();
			}
			
        }
    }
}
