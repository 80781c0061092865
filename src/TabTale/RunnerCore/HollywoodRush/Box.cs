namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// A mystery box on the track; collecting it adds a NormalMysteryBox or PremiumMysteryBox to
    /// the inventory ("MysteryBox" and "MysteryBoxRare" prefabs).
    /// </summary>
    public class Box : Pickup
    {
        public enum BoxType
        {
            Normal,
            Premium
        }

        public BoxType type = BoxType.Normal;
    }
}
