/*
 * Declares two empty Signal subclasses, each dispatched without arguments as its own injectable
 * type.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;


namespace TabTale.RunnerCore.HollywoodRush
{
	public class UnlockScreenCompletedSignal : Signal
	{
	}
	public class NoUnlocksOrFinishedAllUnlocks: Signal
	{

	}
}
