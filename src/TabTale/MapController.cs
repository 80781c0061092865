/*
 * Game view receiving a social sync service and match state by injection, with a level-press
 * handler that takes a level string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale
{
	public class MapController : GameView
	{
		[Inject]
		public ISocialSync socialSync { get; set;}
		[Inject]
		public MatchStateModel matchStateModel { get; set; }
		
		public void OnLevelPress(string level)
		{
		}
	}
	
}
