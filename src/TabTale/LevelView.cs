/*
 * Game view holding a level id and references to a player-image container and a slot object.
 */
using UnityEngine;

namespace TabTale
{
	public class LevelView : GameView
	{
		public string levelId;
		public GameObject playerImages;
		public GameObject imageSlot;
	}
}
