/*
 * A trigger volume that hides its editor visual on Awake and, when entered, raises
 * levelTipTriggered with its tipIndex.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class LevelTipTrigger : BaseTrigger
	{
		public int tipIndex = 0;
		public GameObject editorVisual;
		
		protected override void Awake()
		{
			editorVisual.SetActive(false);
		}
		
		protected override void OnTriggerEnter(Collider other)
		{
			GameEventManager.Events.levelTipTriggered(this.tipIndex);
		}
	}
}
