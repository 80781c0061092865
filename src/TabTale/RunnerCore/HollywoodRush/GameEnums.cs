namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// How the runner died, in the order of the animator's "deathSelector" blend.
    /// </summary>
    public enum DeathType
    {
        NONE,
        NORMAL,
        SLIDE,
        SPLAT,
        CHASERS_CATCH
    }

    public enum TutorialCommand
    {
        TUTORIAL_START,
        TUTORIAL_END
    }

    /// <summary>
    /// The track's zones, in the order of the start screen's zone list.
    /// </summary>
    public enum TrackSegmentZone
    {
        TUTORIAL,
        STREET,
        MONSTER_CITY,
        PROMENADE,
        STUDIO
    }

    public enum TrackSegmentType
    {
        START,
        NORMAL,
        SPIKE,
        RELIEF
    }

    /// <summary>
    /// The shop's upgrade categories, named as in the item data.
    /// </summary>
    public enum UpgradeItemCategories
    {
        DOUBLE_COINS,
        MAGNET,
        SUPERGIRL,
        BOUNCY_SHOES,
        FAME_BOOSTER
    }

    public enum ItemCategories
    {
        STORE,
        FREE
    }

    /// <summary>
    /// A segment's fixed spawn marker: COMMON takes a power-up from the level's weights, the others name their own.
    /// </summary>
    public static class AbsoluteMarker
    {
        public enum SpawnItem
        {
            COMMON,
            BUBBLE,
            FAME_BOOST,
            SUPER_COSTUME,
            DOUBLE_STARS,
            MAGNET,
            SHOES
        }

        public static string GetItemId(SpawnItem item)
        {
            switch (item)
            {
                case SpawnItem.BUBBLE: return "POW_Candy";
                case SpawnItem.FAME_BOOST: return "POW_Fame";
                case SpawnItem.SUPER_COSTUME: return "POW_Super";
                case SpawnItem.DOUBLE_STARS: return "POW_Double";
                case SpawnItem.MAGNET: return "POW_Magnet";
                case SpawnItem.SHOES: return "POW_Shoes";
                default: return "";
            }
        }
    }
}
