namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;

    /// <summary>
    /// The run's opening, which Track instantiates on register: "Scenery/Intro_Scene" (tutorial level, a timed intro
    /// the back key may skip) or "Scenery/Short_Intro" (a short wait); each raises runStart when it ends.
    /// </summary>
    public static class IntroPrefabs
    {
        public static void Register()
        {
            Resources.Register("Scenery/Intro_Scene", () => new GameObject("Intro_Scene").AddComponent<AnimationEventTrigger>().gameObject);
            Resources.Register("Scenery/Short_Intro", () => new GameObject("Short_Intro").AddComponent<ShortIntro>().gameObject);
        }
    }
}
