/*
 * Decides after a level finish whether to show the rate-us panel. Awake publishes the static
 * instance and reads five level numbers from general configuration. OpenRateUsPanel compares the
 * finished level with each of them, unless LevelLoader reports that the player has opted out, and
 * instantiates the panel prefab on every match.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class RateUsManager : GameView
    {
        public static RateUsManager instance = null;

        [Inject]
        public IRateUsService rateUsService { get; set; }
        [Inject]
        public RateUsStateModel rateUsState { get; set; }

        [Inject]
        public GeneralParameterConfigModel generalParametersConfigModel { get; set; }
        
        [Inject]
        public DeltaDNAManagerEvents eventLog { get; set; }
        [Inject]
        public FirstWinInLevelSignal winLevelSignal { get; set; }

        private int lastLevelFinish;
        private int spawnPoint_1;
        private int spawnPoint_2;
        private int spawnPoint_3;
        private int spawnPoint_4;
        private int spawnPoint_5;
        private GameObject prefabOfRs;
        private GameObject RateUsScreenObj;

        protected override void Awake()
        {
             
            // The static instance is set before base.Awake runs.
            instance = this;

            base.Awake();

            // An unset spawn point defaults to 0. OpenRateUsPanel ignores values below 1, so a 0
            // point never matches.
            spawnPoint_1 = generalParametersConfigModel.GetInt("RateUsSpawnPoint_1", 0);
            spawnPoint_2 = generalParametersConfigModel.GetInt("RateUsSpawnPoint_2", 0);
            spawnPoint_3 = generalParametersConfigModel.GetInt("RateUsSpawnPoint_3", 0);
            spawnPoint_4 = generalParametersConfigModel.GetInt("RateUsSpawnPoint_4", 0);
            spawnPoint_5 = generalParametersConfigModel.GetInt("RateUsSpawnPoint_5", 0);

        }

        protected override void Start()
        {
             
            base.Start();
        }

        /// <summary>
        /// Each of the five points is checked on its own. If levels 5, 10 and 10 are configured,
        /// finishing level 10 creates two panels and finishing level 5 creates one.
        /// </summary>
        public void OpenRateUsPanel(int value)
        {
            lastLevelFinish = value;


            if (lastLevelFinish >= 1)
            {
                if(LevelLoader.Loader.neverShowRateUs == 0)
                { 
                    if (lastLevelFinish == spawnPoint_1)
                    {
                        CreateRateUsObj();
                    }
                    if (lastLevelFinish == spawnPoint_2)
                    {
                        CreateRateUsObj();
                    }
                    if (lastLevelFinish == spawnPoint_3)
                    {
                        CreateRateUsObj();
                    }
                    if (lastLevelFinish == spawnPoint_4)
                    {
                        CreateRateUsObj();
                    }
                    if (lastLevelFinish == spawnPoint_5)
                    {
                        CreateRateUsObj();
                    }
                }
            }

        }

        /// <summary>
        /// Logs an impression, then loads the prefab from Resources and instantiates it on every
        /// call. The fields keep only the most recent panel.
        /// </summary>
        private void CreateRateUsObj()
        {
            eventLog.RateGameImpressionEvent();

            prefabOfRs = Resources.Load("RateUs/RateUsPanel") as GameObject;
            RateUsScreenObj = GameObject.Instantiate(prefabOfRs);
            RateUsScreenObj.name = "RateUsPanel";
        }



        protected override void OnDestroy()
        {
             
            base.OnDestroy();
        }

    }
}
