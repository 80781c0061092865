// Stand-in for the maker's base context (framework not available here): binds the framework's own models, services
// and signals that the game injects and its GameContext does not bind, starts the ads service and the launch sync.
using RewardCore;
using strange.extensions.context.impl;
using TabTale.Publishing;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// Framework bindings, all cross-context singletons, made when the context starts (inside the constructor, before
    /// a subclass binds its own). Keys the GameContext binds itself are left to it.
    /// </summary>
    public class BaseContext : MVCSContext
    {
        public BaseContext(MonoBehaviour view) : base(view)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();
            BindData();
            BindServices();
            BindSignals();
        }

        /// <summary>
        /// The ads service must listen from the start, as ad requests come as signals only. The models sync once at
        /// launch.
        /// </summary>
        protected override void postBindings()
        {
            base.postBindings();
            AdsService ads = injectionBinder.GetInstance<AdsService>();
            ads.Listen();
            injectionBinder.Bind<IRewardedAds>().ToValue(ads).CrossContext();
            injectionBinder.Bind<ILocationManager>().ToValue(ads).CrossContext();
            injectionBinder.GetInstance<ModelSyncService>().Sync();
        }

        private void BindData()
        {
            injectionBinder.Bind<GeneralParameterConfigModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<LeaderboardConfigModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<ItemConfigModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<ItemGroupConfigModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<IAPConfigModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<RewardConfigModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<RewardItemConfigModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<CollectibleConfigModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<InventoryStateModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<CurrencyStateModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<MatchStateModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<LevelStateModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<ProgressStateModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<SettingsStateModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<RewardStateModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<RateUsStateModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<SocialStateModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<RelationshipStateModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<RelationshipScoreStateModel>().ToSingleton().CrossContext();
        }

        private void BindServices()
        {
            injectionBinder.Bind<RewardService>().ToSingleton().CrossContext();
            injectionBinder.Bind<RestrictionVerifier>().ToSingleton().CrossContext();
            injectionBinder.Bind<IStoreManager>().To<StoreManager>().ToSingleton().CrossContext();
            injectionBinder.Bind<IBillingService>().To<BillingService>().ToSingleton().CrossContext();
            injectionBinder.Bind<ITTStoreResolver>().To<StoreResolver>().ToSingleton().CrossContext();
            injectionBinder.Bind<AdsService>().ToSingleton().CrossContext();
            injectionBinder.Bind<RemoteImageService>().ToSingleton().CrossContext();
            injectionBinder.Bind<NetworkCheck>().ToSingleton().CrossContext();
            injectionBinder.Bind<ModelSyncService>().ToSingleton().CrossContext();
            injectionBinder.Bind<ServerTime>().ToSingleton().CrossContext();
            injectionBinder.Bind<TickerService>().ToSingleton().CrossContext();
            injectionBinder.Bind<IRoutineRunner>().To<RoutineRunner>().ToSingleton().CrossContext();
        }

        private void BindSignals()
        {
            injectionBinder.Bind<MatchEndSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<MysteryBoxOpenedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<OpenMysteryBoxSignal>().ToSingleton().CrossContext();
            commandBinder.Bind<OpenMysteryBoxSignal>().To<OpenMysteryBoxCommand>();
            injectionBinder.Bind<CollectGameElementsSignal>().ToSingleton().CrossContext();
            commandBinder.Bind<CollectGameElementsSignal>().To<CollectGameElementsCommand>();
            injectionBinder.Bind<RequestRewardedAdsSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<RewardedAdResultSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<RequestInterstitialSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<InterstitialDoneSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<PauseGameMusicSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<RequestShowAchievementsSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<RequestShowLeaderboardSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SocialNetworkLoginCompletedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<RelationshipsScoresUpdateSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<RelationshipsUpdateSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<ModelSyncStartSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<ModelSyncCompletedSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<TimerLoopCompleteSignal>().ToSingleton().CrossContext();
        }
    }
}
