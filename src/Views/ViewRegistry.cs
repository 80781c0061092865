namespace TabTale.Views
{
    using UnityEngine;

    /// <summary>
    /// What Unity's build settings and Resources folders held: the scenes, in build order (the first one starts the
    /// game), and the prefabs the code loads by path.
    /// </summary>
    public static class ViewRegistry
    {
        [RuntimeInitializeOnLoadMethod]
        private static void RegisterAll()
        {
            MapScene.Register();
            GameScene.Register();
            RunPrefabs.Register();
            MetaViews.Register();
        }
    }
}
