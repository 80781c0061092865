namespace TabTale.Views
{
    using TabTale.RunnerCore;
    using UnityEngine;

    /// <summary>
    /// The pieces a segment is built of: road tiles ("TrackTiles/"), roadside props ("Scenery/"), pooled and freed
    /// by object name, and the coin arc ("Specials/Arc"), which lays its coins as its own children.
    /// </summary>
    public static class TrackPrefabs
    {
        public static void Register()
        {
            RegisterPiece("TrackTiles/", "Tile_Street");
            RegisterPiece("TrackTiles/", "Tile_MonsterCity");
            RegisterPiece("Scenery/", "Street_Building");
            RegisterPiece("Scenery/", "Street_Lamp");
            RegisterPiece("Scenery/", "MonsterCity_Tower");
            Resources.Register("Specials/Arc", () => new GameObject("Arc").AddComponent<Arc>().gameObject);
        }

        private static void RegisterPiece(string folder, string name)
        {
            Resources.Register(folder + name, () =>
            {
                GameObject piece = new GameObject(name);
                piece.AddComponent<MeshRenderer>().sharedMaterial = RunPrefabs.Paint(name);
                return piece;
            });
        }
    }
}
