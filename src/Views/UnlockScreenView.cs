/*
 * Builds the unlock screen's object tree in code and hands each piece to the UnlockScreen
 * component on the root, which uses it from then on. All content hangs under one hidden "Screen"
 * child: art, particles and holders first, then a canvas with the pictures, the six anchors, the
 * header, the labels and the footer buttons. The header starts at the position of anchor 2 and the
 * footer at the position of anchor 0. Nothing here animates or reacts; the only wiring is the
 * button callbacks into UnlockScreen.
 */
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

            // Parenting with worldPositionStays false keeps the local position, rotation and scale
            // as made, instead of recomputing them against the root.
            Transform content = MapUi.Hide(new GameObject("Screen")).transform;
            content.SetParent(root.transform, false);
            screen.screen = content;
            screen.background = MapUi.SpriteArt("Background", content);
            screen.stripes = MapUi.SpriteArt("Stripes", content);
            screen.starBurst = MapUi.Particles("StarBurst", content).GetComponent<ParticleSystem>();
            screen.starBling = MapUi.Particles("StarBling", content).GetComponent<ParticleSystem>();
            screen.previewHolder = new GameObject("PreviewHolder").transform;
            screen.previewHolder.SetParent(content, false);

            Transform gifts = new GameObject("GiftHolder").transform;
            gifts.SetParent(content, false);
            screen.giftHolder = gifts;
            // Both boxes are built hidden under GiftHolder, each with a new Animator that gets no
            // controller here; this builder never shows either box.
            screen.mysteryBoxAnimator = MapUi.Hide(MapUi.Model("MysteryBox", gifts)).AddComponent<Animator>();
            screen.rareBoxAnimator = MapUi.Hide(MapUi.Model("RareMysteryBox", gifts)).AddComponent<Animator>();

            RectTransform canvas = MapUi.Canvas("Canvas", content);
            screen.glow = MapUi.Picture("Glow", canvas, "unlock_glow");
            screen.gradient = MapUi.Picture("Gradient", canvas, "unlock_gradient");
            screen.star = MapUi.Picture("Star", canvas, "unlock_star");

            screen.anchors = new RectTransform[6];
            // The header starts on places[2] (y 1300) and the footer on places[0] (y -1300). Each
            // anchor gets the same point but zero size, so it only marks a position.
            Vector2[] places = { new Vector2(0f, -1300f), new Vector2(0f, -700f), new Vector2(0f, 1300f), new Vector2(0f, 700f), new Vector2(0f, -1500f), new Vector2(0f, -400f) };
            for (int i = 0; i < places.Length; i++)
            {
                screen.anchors[i] = MapUi.Rect("Anchor" + i, canvas, places[i], Vector2.zero);
            }

            screen.header = MapUi.Rect("Header", canvas, places[2], new Vector2(1080f, 200f));
            screen.headline = MapUi.Label("Headline", screen.header, string.Empty);
            screen.name = MapUi.Label("RewardName", canvas, string.Empty);
            screen.giftTapLabel = MapUi.Label("TapToOpen", canvas, "Tap to open!").transform;

            RectTransform footer = MapUi.Rect("Footer", canvas, places[0], new Vector2(1080f, 300f));
            screen.footer = footer;
            // One close action serves Cool, Later and No thanks. The handler is named as a string,
            // so the compiler won't catch a rename of OnButtonCloseUnlock in UnlockScreen.
            UnityEngine.Events.UnityAction close = MapUi.Private(screen, "OnButtonCloseUnlock");
            screen.BTNCool = MapUi.Button("CoolButton", footer, "Cool!", close, art: "button").transform;
            screen.BTNLater = MapUi.Button("LaterButton", footer, "Later", close, art: "button").transform;
            Transform videoPanel = MapUi.Rect("VideoDoublePanel", footer, Vector2.zero, new Vector2(1080f, 300f));
            screen.videoDoublePanel = videoPanel;
            // The video button calls UnlockScreen's public handler directly. Its panel covers the
            // same 1080 by 300 area as the footer that also holds Cool and Later.
            screen.videoCoolBTN = MapUi.Button("VideoDoubleButton", videoPanel, "Double it! (video)", screen.OnButtonDoubleRewardTap, art: "button");
            // No thanks is not kept in a field, so the screen can reach it only through its panel.
            MapUi.Button("NoThanksButton", videoPanel, "No thanks", close, art: "button");
            return root;
        }
    }
}
