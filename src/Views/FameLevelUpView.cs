/*
 * Builds the fame level-up screen in code and wires every part into one FameLevelUpScreen on the
 * root. The rays, glow, star model under its rotator, particles and canvas all hang under a
 * content root that is hidden before it is parented. The reward row template sits directly under
 * the root, outside that content, and is hidden and handed over as listItemPrefab. From and To are
 * zero-size markers that the screen receives as fromRect and toRect.
 */
namespace TabTale.Views
{
    using UnityEngine;

    /// <summary>
    /// "Fame/FameLevelUpScreen": the star, rays and glow, the title, level and flavour, the reward rows (copies of
    /// the hidden "FameListItem" row) and the tap-to-continue button. "ScreenRoot" is hidden until Show.
    /// </summary>
    internal static class FameLevelUpView
    {
        internal static GameObject Build()
        {
            GameObject root = new GameObject("FameLevelUpScreen");
            FameLevelUpScreen screen = root.AddComponent<FameLevelUpScreen>();
            // Keyframes with zero tangents give a smooth rise from 0 to 1 at the midpoint and back
            // to 0. For example, the value is 0.5 at t=0.25 and again at t=0.75.
            screen.rotEaseType = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
            screen.iconFame = MapUi.Art("icon_fame");
            screen.iconCoin = MapUi.Art("icon_coin");
            screen.iconEdgar = MapUi.Art("icon_edgar");

            // Hide returns the object it is given, so the content root is hidden before any child
            // is added under it.
            Transform content = MapUi.Hide(new GameObject("ScreenRoot")).transform;
            content.SetParent(root.transform, false);
            screen.screenRoot = content;
            screen.rays = MapUi.SpriteArt("Rays", content);
            screen.glow = MapUi.SpriteArt("Glow", content);
            screen.starRotator = new GameObject("StarRotator").transform;
            screen.starRotator.SetParent(content, false);
            screen.starModel = MapUi.Model("StarModel", screen.starRotator).transform;
            // Three separate particle objects form starSfx, in this order.
            screen.starSfx = new[] { MapUi.Particles("StarSfx1", content).GetComponent<ParticleSystem>(), MapUi.Particles("StarSfx2", content).GetComponent<ParticleSystem>(), MapUi.Particles("StarSfx3", content).GetComponent<ParticleSystem>() };
            screen.starsBling = MapUi.Particles("StarsBling", content).GetComponent<ParticleSystem>();

            RectTransform canvas = MapUi.Canvas("Canvas", content);
            // From sits 1200 below To, and both have zero size, so only their positions matter.
            screen.fromRect = MapUi.Rect("From", canvas, new Vector2(0f, -1200f), Vector2.zero);
            screen.toRect = MapUi.Rect("To", canvas, Vector2.zero, Vector2.zero);
            RectTransform info = MapUi.Rect("InfoPanel", canvas, Vector2.zero, new Vector2(900f, 900f));
            screen.infoPanel = info;
            MapUi.Label("FameLevelUpTitle", info, "Fame level up!");
            screen.fameLevel = MapUi.Label("FameLevel", info, string.Empty);
            screen.fameName = MapUi.Label("FameTitle", info, string.Empty);
            screen.description = MapUi.Label("FameDescription", info, string.Empty);
            screen.scrollViewContentRoot = MapUi.Rect("Rewards", info, new Vector2(0f, -300f), new Vector2(800f, 300f));
            screen.BTNTapToContinue = MapUi.Button("FameContinueButton", canvas, "Tap to continue", art: "button");

            // The row template is parented to the root rather than the canvas and holds an icon
            // and an amount label.
            RectTransform row = MapUi.Rect("FameListItem", root.transform, Vector2.zero, new Vector2(800f, 100f));
            FameListItem item = row.gameObject.AddComponent<FameListItem>();
            item.contentIcon = MapUi.Picture("RewardIcon", row, "icon_fame");
            item.rewardText = MapUi.Label("RewardAmount", row, string.Empty);
            screen.listItemPrefab = MapUi.Hide(row.gameObject);
            return root;
        }
    }
}
