using TabTale.RunnerCore.HollywoodRush;

namespace TabTale.RunnerCore
{
    /// <summary>
    /// The game's config model (the "game_config" row) under the name the runner core asks for: CoreRuntime reads its
    /// revive, score, chase and gravity values.
    /// </summary>
    public class CoreGameConfigModel : GameConfigModel
    {
    }
}
