using strange.extensions.context.impl;

namespace TabTale
{
    /// <summary>
    /// The start: the context view whose Awake makes the GameContext. The first one is kept across scene loads; one
    /// that a reloaded scene brings along destroys its object before making a context. It must sit on its own root
    /// object, as that object outlives every scene.
    /// </summary>
    public class GameRoot : ContextView
    {
        private static GameRoot root;

        private void Awake()
        {
            if (root != null)
            {
                Destroy(gameObject);
                return;
            }
            root = this;
            DontDestroyOnLoad(gameObject);
            GameContext context = new GameContext(this);
            // Nothing asks for the save-game checker, which shows the progress dialog while the models sync.
            context.injectionBinder.GetInstance<SaveGameChecker>();
        }

        protected override void OnDestroy()
        {
            if (ReferenceEquals(root, this))
            {
                root = null;
            }
            base.OnDestroy();
        }
    }
}
