using strange.extensions.context.impl;
using TabTale;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FrameworkTests : TestGame
    {
        [Fact]
        public void MapConfigModelReadsTheMapTable()
        {
            var map = new MapConfigModel();

            Assert.Equal(10, map.gateAfterEveryXLevels);
            Assert.Equal(20, map.starsRequiredToUnlockEachGate[1]);
            Assert.Equal("7", map.GetLevelName(7));
        }

        [Fact]
        public void AViewCreatedUnderAContextViewIsInjectedFromItsContext()
        {
            var root = new GameObject("Context");
            var context = new BaseContext(root.AddComponent<ContextView>());
            var child = new GameObject("Currencies");
            child.transform.SetParent(root.transform);

            var view = child.AddComponent<CurrencyPanels>();

            Assert.Same(context.injectionBinder.GetInstance<CurrencyStateModel>(), view.currencyStateModel);
        }
    }
}
