namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// "UnlockScreen/UnlockScreen": the reveal of a character, a power-up, bonus currency, a gift or a box. "Screen"
    /// is hidden until an unlock animates it; the header, footer and reward name slide between the six anchors
    /// (off-screen, on-screen pairs). The box opens on a tap anywhere (a mouse release), as does closing a character
    /// reveal; "Cool", "Later" and "No thanks" close the screen, "VideoDoubleButton" offers the video.
    /// </summary>
    internal static class UnlockScreenView
    {
        internal static GameObject Build()
        {
            GameObject root = new GameObject("UnlockScreen");
            UnlockScreen screen = root.AddComponent<UnlockScreen>();

            Transform content = MetaUi.Hide(new GameObject("Screen")).transform;
            content.SetParent(root.transform, false);
            screen.screen = content;
            screen.background = MetaUi.SpriteArt("Background", content);
            screen.stripes = MetaUi.SpriteArt("Stripes", content);
            screen.starBurst = MetaUi.Particles("StarBurst", content);
            screen.starBling = MetaUi.Particles("StarBling", content);
            screen.previewHolder = new GameObject("PreviewHolder").transform;
            screen.previewHolder.SetParent(content, false);

            Transform gifts = new GameObject("GiftHolder").transform;
            gifts.SetParent(content, false);
            screen.giftHolder = gifts;
            screen.mysteryBoxAnimator = MetaUi.Hide(MetaUi.Model("MysteryBox", gifts)).AddComponent<Animator>();
            screen.rareBoxAnimator = MetaUi.Hide(MetaUi.Model("RareMysteryBox", gifts)).AddComponent<Animator>();

            RectTransform canvas = MetaUi.Canvas("Canvas", content);
            screen.glow = MetaUi.Picture("Glow", canvas, "unlock_glow");
            screen.gradient = MetaUi.Picture("Gradient", canvas, "unlock_gradient");
            screen.star = MetaUi.Picture("Star", canvas, "unlock_star");

            screen.anchors = new RectTransform[6];
            Vector2[] places = { new Vector2(0f, -1300f), new Vector2(0f, -700f), new Vector2(0f, 1300f), new Vector2(0f, 700f), new Vector2(0f, -1500f), new Vector2(0f, -400f) };
            for (int i = 0; i < places.Length; i++)
            {
                screen.anchors[i] = MetaUi.Rect("Anchor" + i, canvas, places[i], Vector2.zero);
            }

            screen.header = MetaUi.Rect("Header", canvas, places[2], new Vector2(1080f, 200f));
            screen.headline = MetaUi.Label("Headline", screen.header, string.Empty);
            screen.name = MetaUi.Label("RewardName", canvas, string.Empty);
            screen.giftTapLabel = MetaUi.Label("TapToOpen", canvas, "Tap to open!").transform;

            RectTransform footer = MetaUi.Rect("Footer", canvas, places[0], new Vector2(1080f, 300f));
            screen.footer = footer;
            UnityEngine.Events.UnityAction close = MetaUi.Private(screen, "OnButtonCloseUnlock");
            screen.BTNCool = MetaUi.Button("CoolButton", footer, "Cool!", close).transform;
            screen.BTNLater = MetaUi.Button("LaterButton", footer, "Later", close).transform;
            Transform videoPanel = MetaUi.Rect("VideoDoublePanel", footer, Vector2.zero, new Vector2(1080f, 300f));
            screen.videoDoublePanel = videoPanel;
            screen.videoCoolBTN = MetaUi.Button("VideoDoubleButton", videoPanel, "Double it! (video)", screen.OnButtonDoubleRewardTap);
            MetaUi.Button("NoThanksButton", videoPanel, "No thanks", close);
            return root;
        }
    }
}
