/*
 * Shows a panel that offers to double a reward by watching an ad. The static Open stores the
 * reward and instantiates the prefab, and the new instance reads that stored reward in Start to
 * pick an icon and the doubled amount. Awake registers a back-button handler, and closing removes
 * it. Watching dispatches an ad request with a result listener attached and then closes; OnDestroy
 * removes the listener. Declining only closes.
 */
using DarkTonic.MasterAudio;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush

{
    public class DoubleRewardPanel : GameView
    {

        [Inject]
        public RequestRewardedAdsSignal requestRewardedAdsSignal { get; set; }

        [Inject]
        public RewardedAdResultSignal rewardedAdResultSignal { get; set; }

        [Inject]
        public DeltaDNAManagerEvents eventReward { get; set; }

        [Inject]
        public BackButtonManager backButtonManager { get; set; }

        string dailyRewardConfigID = "dailyReward";

        /// <summary>
        ///  pannel
        /// </summary>
        private static GameObject prefabOfDoubleR = null;
        private static GameObject DoubleRewardScreenObj = null;

        GameObject doubleCoinsIcone;
        GameObject doubleOskarIcone;
        Text priceText;
        /// <summary>
        /// Static so that the instance created by Open can read the reward it was given; each Open
        /// overwrites it.
        /// </summary>
        static GameElementData rewardForDouble;



        protected override void Awake()
        {
           base.Awake();
           backButtonManager.AddBackButtonHandler(HandleBackButton);
        }


        void Start()
        {
            SetButonState();
            SetDoublePanel();
        }

        /// <summary>
        /// Looks up child objects by path under Canvas, hides both icons and sets a fixed price
        /// text, so SetDoublePanel must run after it, as Start orders the calls.
        /// </summary>
        void SetButonState()
        {
            doubleCoinsIcone = this.gameObject.transform.FindChild("Canvas/BigCoinIcon").gameObject;
            doubleCoinsIcone.SetActive(false);

            doubleOskarIcone = this.gameObject.transform.FindChild("Canvas/BigOscarIcon").gameObject;
            doubleOskarIcone.SetActive(false);

            priceText = this.gameObject.transform.FindChild("Canvas/RewardPrice").GetComponent<Text>();
            priceText.text = "1000";
        }

        bool HandleBackButton()
        {
            CloseDoubleRewardPanel();
            return true;
        }


        static public void Open(GameElementData presentReward)
        {
            rewardForDouble = presentReward;
            prefabOfDoubleR = Resources.Load("DailyReward/DoubleRewardPanel") as GameObject;
            DoubleRewardScreenObj = Instantiate(prefabOfDoubleR);
            DoubleRewardScreenObj.name = "DoubleRewardPanel";
        }

        void SetDoublePanel()
        {

            // Virtual rewards show twice their value, so 150 SOFT shows "300" with the coin icon.
            // Item rewards clear the text and leave both icons hidden. A virtual reward with any
            // other key keeps the default text.
            if (rewardForDouble.type == GameElementType.Virtual)
            {
                if (rewardForDouble.key == "SOFT")
                {
                    priceText.text = "" + rewardForDouble.value * 2;
                    SetCoinReward();
                }

                else if (rewardForDouble.key == "HARD")
                {
                    priceText.text = "" + rewardForDouble.value * 2;
                    SetOscarReward();
                }
            }
            else if (rewardForDouble.type == GameElementType.Item)
            {
                priceText.text = "";
            }
        }

        void SetCoinReward()
        {
            doubleCoinsIcone.SetActive(true);
            doubleOskarIcone.SetActive(false);
        }

        void SetOscarReward()
        {
            doubleCoinsIcone.SetActive(false);
            doubleOskarIcone.SetActive(true);
        }

        /// <summary>
        /// Destroys, after 0.2 seconds, the panel object created by the most recent Open.
        /// </summary>
        void CloseDoubleRewardPanel()
        {
            MasterAudio.PlaySound("menu_back");
            backButtonManager.RemoveBackButtonHandler(HandleBackButton);
            Destroy(DoubleRewardScreenObj, 0.2f);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the listener that OnVideoWatchClickButton attached, once this object is
            // destroyed.
            rewardedAdResultSignal.RemoveListener(CollectDoubleReward);
        }

        public void OnVideoWatchClickButton()
        {
            
            MasterAudio.PlaySound("menu_press");

            // Attached before the dispatch, so it is in place for the result.
            rewardedAdResultSignal.AddListener(CollectDoubleReward);

            requestRewardedAdsSignal.Dispatch(rewardForDouble);

            CloseDoubleRewardPanel();
        }

        void CollectDoubleReward(bool watch, GameElementData reward)
        {
        }

        public void OnNoClickButton()
        {
            CloseDoubleRewardPanel();
        }
    }
}
