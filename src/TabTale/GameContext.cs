/*
 * Registers the game's Strange IoC bindings; the constructor stores the application instance and
 * immediately runs StartStrange, which calls the binding helpers in a fixed order. Most bindings
 * are singletons marked CrossContext, so other contexts receive the same instances. Signals bound
 * through commandBinder run their command each time they are dispatched. BindRateUs runs both
 * directly and from BindServices, but it uses ReBind, which replaces any earlier binding for the
 * key, so the second call does not conflict.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using TabTale.Analytics;
using TabTale.RunnerCore;
using TabTale.RunnerCore.HollywoodRush;

namespace TabTale
{
	public class GameContext : BaseContext
	{
		private IGameApplication _container;
		
		public GameContext(MonoBehaviour view) : base(view)
		{
			_container = GameApplication.Instance;
			StartStrange();
		}
		
		public void StartStrange()
		{	
			BindLifecycle ();
			BindConfigModels();
			BindServices();
			BindRateUs();
			BindSignals ();
			BindAnalytics();
			
			// Dispatching FirstWinInLevelSignal runs ReportMaxProgressCommand.
			commandBinder.Bind<FirstWinInLevelSignal>().To<ReportMaxProgressCommand>();
			
			injectionBinder.Bind<UnlockScreenCompletedSignal>().ToSingleton().CrossContext();
		}
		
		private void BindLifecycle()
		{
			// These lifecycle signals are not CrossContext, so they stay local to this context.
			injectionBinder.Bind<StartSignal>().ToSingleton();
			injectionBinder.Bind<OnDestroySignal>().ToSingleton();	
		}
		
		private void BindServices()
		{
			BindSocialNetworkService();
			BindRateUs();
			
			// ReBind replaces any analytics binding registered earlier, so this implementation
			// wins.
			injectionBinder.ReBind<IAnalyticsService>().To<AnalyticsService>().ToSingleton().CrossContext();
			// Maps the concrete type to the very instance the interface resolves to, so injecting
			// either type yields one shared object; it must come after the line above, or
			// GetInstance has no binding to resolve.
			injectionBinder.Bind<AnalyticsService>().ToValue(injectionBinder.GetInstance<IAnalyticsService>()).CrossContext();
			injectionBinder.Bind<DeltaDNAManagerEvents>().ToSingleton().CrossContext();
			injectionBinder.Bind<SignalBlackboardHax>().ToSingleton().CrossContext();
			injectionBinder.Bind<PopUpManager>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnlockService>().ToSingleton().CrossContext();
			injectionBinder.Bind<FameLevelUpService>().ToSingleton().CrossContext();
			// Dispatching PauseGameMusicSignal runs UPauseGameMusicCommand; this command binding
			// is local to this context.
			commandBinder.Bind<PauseGameMusicSignal>().To<UPauseGameMusicCommand>();
			injectionBinder.Bind<BackButtonManager>().ToSingleton().CrossContext();
			injectionBinder.Bind<AchievementStateModel>().ToSingleton().CrossContext();
			injectionBinder.Bind<SaveGameChecker>().ToSingleton().CrossContext();
			injectionBinder.Bind<InterstitialChecker>().ToSingleton().CrossContext();
			injectionBinder.Bind<GiftService>().ToSingleton().CrossContext();
			injectionBinder.Bind<PictureLoadingManager>().ToSingleton().CrossContext();
			
			// Unlike its neighbours, this binding has no ToSingleton, so each injection gets its
			// own AchievementTracker.
			injectionBinder.Bind<AchievementTracker>().To<AchievementTracker>().CrossContext();
			injectionBinder.Bind<AchievementManager>().ToSingleton().CrossContext();
			injectionBinder.Bind<InteractionManager>().ToSingleton().CrossContext();
		}
		
		private void BindConfigModels()
		{
			injectionBinder.Bind<InteractionConfigModel>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerControllerConfigModel>().ToSingleton().CrossContext();
			injectionBinder.Bind<FanBonusConfigModel>().ToSingleton().CrossContext();
			injectionBinder.Bind<CoreGameConfigModel>().ToSingleton().CrossContext();
			injectionBinder.Bind<GameConfigModel>().ToSingleton().CrossContext();
			injectionBinder.Bind<TrackSegmentConfigModel>().ToSingleton().CrossContext();
			injectionBinder.Bind<ScenerySetConfigModel>().ToSingleton().CrossContext();
			injectionBinder.Bind<LevelConfigModel>().ToSingleton().CrossContext();
			injectionBinder.Bind<MapConfigModel>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerStateModel>().ToSingleton().CrossContext();
			injectionBinder.Bind<TitleConfigModel>().ToSingleton().CrossContext();
		}
		
		private void BindSocialNetworkService()
		{
			injectionBinder.Bind<ISocialService>().To<LocalSocialService>().ToSingleton().CrossContext();
			injectionBinder.Bind<ISocialNetworkService>().To<LocalSocialNetworkService>().ToSingleton().CrossContext();
			injectionBinder.Bind<ISocialSync>().To<LocalSocialSync>().ToSingleton().CrossContext();
		}
		
		private void BindRateUs()
		{
			injectionBinder.ReBind<IRateUsService>().To<RateUsService>().ToSingleton().CrossContext();
		}
		
		private void BindSignals()
		{
			injectionBinder.Bind<FameLeveledUpSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<NoUnlocksOrFinishedAllUnlocks>().ToSingleton().CrossContext();
		}
		
		private void BindAnalytics()
		{
			injectionBinder.Bind<ReportSegmentsSignal>().ToSingleton().CrossContext();
			// The signal is already a cross-context singleton, so any class can inject and
			// dispatch it; this command binding makes each dispatch run ReportSegmentsCommand.
			commandBinder.Bind<ReportSegmentsSignal>().To<ReportSegmentsCommand>();
		}
	}
}
