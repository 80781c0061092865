/*
 * Tracks interstitial ad state from injected signals: a request sets REQUESTED_AD, the done signal
 * swaps it for CLOSED_AD, and IsAdShowing is true only between the two. A completed model sync
 * raises the static TTShop.shopNeedsUpdate flag, not this class's own shopNeedsUpdate field.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using System;
using EnumExtensions;
using TabTale.Publishing;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class SignalBlackboardHax
	{
		[Flags]
		public enum State : int
		{
			NONE = 0,
			REQUESTED_AD = 1,
			CLOSED_AD = 2
		}

		[Inject]
		public RequestInterstitialSignal requestInterstitialSignal { get; set; }	
		
		[Inject]
		public InterstitialDoneSignal interstitialDoneSignal { get; set; }	
		
		[Inject]
		public ModelSyncCompletedSignal modelSyncCompletedSignal { get; set; }

		public State state;

		public bool shopNeedsUpdate;

		/// <summary>
		/// Listeners are attached here because the injected signals are set only after
		/// construction.
		/// </summary>
		[PostConstruct]
		public void Init()
		{
			requestInterstitialSignal.AddListener(RequestAd);
			interstitialDoneSignal.AddListener(CloseAd);
			modelSyncCompletedSignal.AddListener(SyncCompleted);
		}

		private void RequestAd()
		{
			state = state.Remove(State.CLOSED_AD);
			state = state.Add(State.REQUESTED_AD);
		}

		private void CloseAd(LocationResult result)
		{
			state = state.Remove(State.REQUESTED_AD);
			state = state.Add(State.CLOSED_AD);
		}

		private void SyncCompleted()
		{
			TTShop.shopNeedsUpdate = true;
		}

		public bool IsAdShowing()
		{
			if(state.Has(State.REQUESTED_AD))
				return true;

			return false;
		}
	}
}
