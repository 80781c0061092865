// Stand-in for the maker's ads layer (framework and ad networks not available here): rewarded videos are reported
// shown, watched to the end and closed; interstitials shown and closed.
using System.Collections;
using strange.extensions.signal.impl;
using TabTale.Publishing;

namespace TabTale.Publishing
{
    /// <summary>
    /// Whether an ad location currently covers the game.
    /// </summary>
    public interface ILocationManager
    {
        bool IsViewVisible();
    }

    /// <summary>
    /// The outcome of showing an ad location.
    /// </summary>
    public class LocationResult
    {
    }

    /// <summary>
    /// Rewarded video availability.
    /// </summary>
    public interface IRewardedAds
    {
        bool IsAdReady();
    }
}

namespace TabTale
{
    /// <summary>Asks for a rewarded video; the payload is the reward it would grant.</summary>
    public class RequestRewardedAdsSignal : Signal<GameElementData>
    {
    }

    /// <summary>The video's outcome (watched to the end or not), echoing the reward.</summary>
    public class RewardedAdResultSignal : Signal<bool, GameElementData>
    {
    }

    /// <summary>Asks for an interstitial.</summary>
    public class RequestInterstitialSignal : Signal
    {
    }

    /// <summary>The interstitial closed or failed.</summary>
    public class InterstitialDoneSignal : Signal<LocationResult>
    {
    }

    /// <summary>True mutes the game's audio while an ad plays, false restores it.</summary>
    public class PauseGameMusicSignal : Signal<bool>
    {
    }

    /// <summary>
    /// Answers ad requests: a rewarded video at once (music paused and resumed around it, then the result "watched");
    /// an interstitial covers the game until the next frame, then reports done.
    /// </summary>
    public class AdsService : IRewardedAds, ILocationManager
    {
        [Inject]
        public RequestRewardedAdsSignal requestRewardedAdsSignal { get; set; }

        [Inject]
        public RewardedAdResultSignal rewardedAdResultSignal { get; set; }

        [Inject]
        public RequestInterstitialSignal requestInterstitialSignal { get; set; }

        [Inject]
        public InterstitialDoneSignal interstitialDoneSignal { get; set; }

        [Inject]
        public PauseGameMusicSignal pauseGameMusicSignal { get; set; }

        private bool interstitialShowing;

        /// <summary>Starts answering requests.</summary>
        public void Listen()
        {
            requestRewardedAdsSignal.AddListener(ShowRewardedAd);
            requestInterstitialSignal.AddListener(ShowInterstitial);
        }

        public bool IsAdReady()
        {
            return true;
        }

        public bool IsViewVisible()
        {
            return interstitialShowing;
        }

        private void ShowRewardedAd(GameElementData reward)
        {
            pauseGameMusicSignal.Dispatch(true);
            pauseGameMusicSignal.Dispatch(false);
            rewardedAdResultSignal.Dispatch(true, reward);
        }

        /// <summary>The close comes a frame later, so every listener of the request has seen it first.</summary>
        private void ShowInterstitial()
        {
            interstitialShowing = true;
            pauseGameMusicSignal.Dispatch(true);
            RoutineManager.Core.startRoutine(CloseInterstitial());
        }

        private IEnumerable CloseInterstitial()
        {
            interstitialShowing = false;
            pauseGameMusicSignal.Dispatch(false);
            interstitialDoneSignal.Dispatch(new LocationResult());
            yield break;
        }
    }
}
