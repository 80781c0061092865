namespace TabTale.Views
{
    using UnityEngine;

    /// <summary>
    /// The menus' Resources prefabs: unlock screen and its previews, daily reward, double reward, fame level-up,
    /// rate-us, prize list and the first-launch character pick. The shop and the map's gift button are scene
    /// objects, built by ShopView and MapGiftView for the map.
    /// </summary>
    public static class MetaViews
    {
        public static void Register()
        {
            Resources.Register("UnlockScreen/UnlockScreen", UnlockScreenView.Build);
            UnlockPrefabs.Register();
            Resources.Register("DailyReward/DailyRewardPanel", DailyRewardPanelView.Build);
            Resources.Register("DailyReward/DoubleRewardPanel", DoubleRewardPanelView.Build);
            Resources.Register("Fame/FameLevelUpScreen", FameLevelUpView.Build);
            Resources.Register("RateUs/RateUsPanel", RateUsPanelView.Build);
            Resources.Register("PrizeList/ViewPrizes", PrizeListView.Build);
            Resources.Register("InitialCharacterSelect/InitialCharacterSelect", InitialCharacterSelectView.Build);
        }
    }
}
