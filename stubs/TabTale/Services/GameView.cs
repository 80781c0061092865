// Stand-in for the maker's framework view base (framework not available here): a Strange view whose injection is
// complete when base.Awake() returns, followed by OnRegister and AddListeners; RemoveListeners runs on destroy.
using strange.extensions.mediation.impl;

namespace TabTale
{
    /// <summary>
    /// Base of the game's views: injected on Awake (or on Start if no context existed yet), then registered.
    /// </summary>
    public class GameView : View
    {
        private bool registered;

        protected override void Awake()
        {
            registered = false;
            base.Awake();
            Register();
        }

        protected override void Start()
        {
            base.Start();
            Register();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (registered)
            {
                RemoveListeners();
            }
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnRegister()
        {
        }

        protected virtual void AddListeners()
        {
        }

        protected virtual void RemoveListeners()
        {
        }

        private void Register()
        {
            if (registered || !registeredWithContext)
            {
                return;
            }
            registered = true;
            OnRegister();
            AddListeners();
        }
    }
}
