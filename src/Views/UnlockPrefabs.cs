namespace TabTale.Views
{
    using UnityEngine;

    /// <summary>
    /// "UnlockPrefabs/&lt;name&gt;_Unlock": the previews the unlock screen and the first-launch pick show. Characters
    /// by their gameModelPrefabPath (and the collectible character a rare box gives, by its key) have a "Model"
    /// child with the animator and IdleBreaker the reveal plays; power-ups by item group id and the two currency
    /// rewards are a plain model.
    /// </summary>
    internal static class UnlockPrefabs
    {
        private static readonly string[] Characters = { "Girl", "Boy", "CheerGirl", "MerlinMonroe" };
        private static readonly string[] Models = { "DoubleCoinsUpgrade", "Magnet", "Supergirl", "BouncyShoes", "FameBooster", "GoldReward", "EdgarReward" };

        internal static void Register()
        {
            foreach (string name in Characters)
            {
                string path = name + "_Unlock";
                Resources.Register("UnlockPrefabs/" + path, () => Character(path));
            }
            foreach (string name in Models)
            {
                string path = name + "_Unlock";
                Resources.Register("UnlockPrefabs/" + path, () => Plain(path));
            }
        }

        private static GameObject Character(string name)
        {
            GameObject root = new GameObject(name);
            GameObject model = MapUi.Model("Model", root.transform);
            IdleBreaker breaker = model.AddComponent<IdleBreaker>();
            breaker.animator = model.AddComponent<Animator>();
            return root;
        }

        private static GameObject Plain(string name)
        {
            GameObject root = new GameObject(name);
            MapUi.Model("Model", root.transform);
            return root;
        }
    }
}
