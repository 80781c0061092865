namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// The version strings the settings screen and the analytics events show.
    /// </summary>
    public static class BuildVersion
    {
        public const string versionNumber = "1.0.0";
        public const string displayVersion = "v" + versionNumber;
    }
}
