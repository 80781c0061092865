/*
 * Checks that GameRuntime and TTShop views added after a GameRoot have every property marked with
 * InjectAttribute filled. Inherited attributes count, and the failure message names each property
 * left null.
 */
using System.Linq;
using System.Reflection;
using TabTale;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : TestGame
    {
        [Fact]
        public void ViewsBesideGameRootGetEveryInjectionFromGameContext()
        {
            // The GameRoot exists before either view is added, and the test relies on that order.
            new GameObject("GameRoot").AddComponent<GameRoot>();

            GameView[] views = { new GameObject("Runtime").AddComponent<GameRuntime>(), new GameObject("Shop").AddComponent<TTShop>() };

            foreach (GameView view in views)
            {
                foreach (PropertyInfo property in view.GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .Where(p => p.IsDefined(typeof(InjectAttribute), true)))
                {
                    Assert.True(property.GetValue(view) != null, view.GetType().Name + "." + property.Name + " was not injected");
                }
            }
        }
    }
}
