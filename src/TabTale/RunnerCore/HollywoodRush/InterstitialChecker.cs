/*
 * Decides whether an interstitial may be shown. The level threshold and session spacing come from
 * general parameters at injection time, and a play-session counter is kept for the spacing test.
 */
namespace TabTale.RunnerCore.HollywoodRush
{
	public class InterstitialChecker
	{
		[Inject] public GeneralParameterConfigModel generalParameters { get; set; }
		[Inject] public DeltaDNAManagerEvents dnaManager { get; set; }
		[Inject] public PlayerStateModel playerStateModel { get; set; }

		private int _count;
		private int _levelRequirements;
		private int _sessionsBetweenAds = 1;
		
		public InterstitialChecker ()
		{
		}

		[PostConstruct]
		public void Init()
		{
			_count = 0;
			_levelRequirements = generalParameters.GetInt("interstitialsAfterLevel", 0);
			_sessionsBetweenAds = generalParameters.GetInt("runtimeSessionsBetweenInterstitials", 1);
		}

		public void IncreasePlaySessionCount()
		{
			_count ++;
		}

		public void ResetPlaySessionCount()
		{
			_count = 0;
		}

		public bool ShouldDisplayInterstitial()
		{
			int lastFinished = playerStateModel.IndexOfLastLevelFinish();
			// Both tests must pass. With runtimeSessionsBetweenInterstitials = 3, the counter
			// allows a show at 0, 3, 6 and so on. A reset returns it to 0, which passes again.
			if(lastFinished >= _levelRequirements && _count % _sessionsBetweenAds == 0)
				return true;

			return false;
		}
	}
}
