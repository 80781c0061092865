/*
 * Command that mutes or unmutes all MasterAudio sound depending on the injected mute flag.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale
{
	public class UPauseGameMusicCommand : Command {

		[Inject]
		public bool mute { get; set; }

		
		public override void Execute()
		{
			CoreLogger.LogDebug("PauseGameMusicCommand: Attempting to show Interstitial switching sound ");
			if (mute) {
				MasterAudio.MuteEverything ();
			} else {
				MasterAudio.UnmuteEverything ();
			}
		}
	}
}
