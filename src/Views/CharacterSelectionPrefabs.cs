namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;

    /// <summary>
    /// "CharacterData/&lt;path&gt;_Selection": the start-level screen's character preview, one a model path that
    /// item_config names ("gameModelPrefabPath": Girl, Boy, CheerGirl). The root's CharacterData points at the
    /// preview model, whose MysteryLook lists the body renderers.
    /// </summary>
    internal static class CharacterSelectionPrefabs
    {
        private static readonly string[] Paths = { "Girl", "Boy", "CheerGirl" };

        internal static void Register()
        {
            foreach (string path in Paths)
            {
                string model = path;
                Resources.Register("CharacterData/" + model + "_Selection", () => Build(model));
            }
        }

        private static GameObject Build(string model)
        {
            GameObject root = new GameObject(model + "_Selection");
            CharacterData data = root.AddComponent<CharacterData>();
            GameObject preview = MapUi.Node(model + "_Preview", root.transform);
            MysteryLook look = preview.AddComponent<MysteryLook>();
            GameObject body = MapUi.Model(model + "_Body", preview.transform);
            look.bodyRenderers = new Renderer[] { body.GetComponent<MeshRenderer>() };
            look.mysteryMat = new Material(Shader.Find("Mobile/Diffuse")) { name = "mystery" };
            data.previewModel = preview.transform;
            return root;
        }
    }
}
