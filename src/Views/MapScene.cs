namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// The map scene "Map", the first the game loads: GameRoot first (it makes the game), the map camera, the 3D map
    /// (MapWorld), its canvas (MapGui), the start-level screen (MapStartLevel), the shop (ShopView), and the scene's
    /// managers: rate-us, the daily reward check and the first-launch character check. Also registers the
    /// Resources prefabs the map loads: the character previews, the credits, the sync dialog and the level-2 tutorial.
    /// </summary>
    public static class MapScene
    {
        public static void Register()
        {
            SceneManager.RegisterScene("Map", Build);
            CharacterSelectionPrefabs.Register();
            Resources.Register("Credits/CreditsPanel", CreditsPanelPrefab.Build);
            Resources.Register("UpdatingGameProgress", UpdatingGameProgressPrefab.Build);
            Resources.Register("StartLevelScreen/StartLevelTutorial", StartLevelTutorialPrefab.Build);
        }

        private static void Build()
        {
            new GameObject("GameRoot").AddComponent<GameRoot>();
            Camera camera = MapWorld.BuildCamera();
            CameraRenderManager.CameraSubscribe(camera, CameraRenderManager.Type.MAP_MAIN);
            MapManager map = MapWorld.Build(camera);
            MapGui.Build(map.GetComponent<MapGuiControl>(), map);
            MapStartLevel.Build(map);
            map.shop = ShopView.Build();
            new GameObject("RateUsManager").AddComponent<RateUsManager>();
            new GameObject("DailyRewardCheck").AddComponent<DailyRewardPanel>();
            new GameObject("DefaultCharacterCheck").AddComponent<CheckIsThereDefaultCharacter>();
        }
    }
}
