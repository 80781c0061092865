namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// A collectable power-up. Type values are stored in level_config and sent as ints through
    /// powerupCollected/powerupExpired; NONE is 0 so that icon arrays are indexed by type - 1.
    /// </summary>
    public class Powerup : BasePowerup<Powerup.Type>
    {
        public enum Type
        {
            NONE = 0,
            BUBBLE,
            FAME_BOOST,
            SUPER_COSTUME,
            DOUBLE_STARS,
            MAGNET,
            SHOES,
            MYSTERY_BOX
        }

        /// <summary>
        /// The name shown for a type where an objective's text says "%p".
        /// </summary>
        public static string GetPowerupName(Type type)
        {
            switch (type)
            {
                case Type.BUBBLE: return "Bubblegum";
                case Type.FAME_BOOST: return "Fame Booster";
                case Type.SUPER_COSTUME: return "Super Costume";
                case Type.DOUBLE_STARS: return "Double Stars";
                case Type.MAGNET: return "Magnet";
                case Type.SHOES: return "Bouncy Shoes";
                case Type.MYSTERY_BOX: return "Mystery Box";
                default: return string.Empty;
            }
        }
    }
}
