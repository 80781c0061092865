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
            screen.rotEaseType = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
            screen.iconFame = MetaUi.Art("icon_fame");
            screen.iconCoin = MetaUi.Art("icon_coin");
            screen.iconEdgar = MetaUi.Art("icon_edgar");

            Transform content = MetaUi.Hide(new GameObject("ScreenRoot")).transform;
            content.SetParent(root.transform, false);
            screen.screenRoot = content;
            screen.rays = MetaUi.SpriteArt("Rays", content);
            screen.glow = MetaUi.SpriteArt("Glow", content);
            screen.starRotator = new GameObject("StarRotator").transform;
            screen.starRotator.SetParent(content, false);
            screen.starModel = MetaUi.Model("StarModel", screen.starRotator).transform;
            screen.starSfx = new[] { MetaUi.Particles("StarSfx1", content), MetaUi.Particles("StarSfx2", content), MetaUi.Particles("StarSfx3", content) };
            screen.starsBling = MetaUi.Particles("StarsBling", content);

            RectTransform canvas = MetaUi.Canvas("Canvas", content);
            screen.fromRect = MetaUi.Rect("From", canvas, new Vector2(0f, -1200f), Vector2.zero);
            screen.toRect = MetaUi.Rect("To", canvas, Vector2.zero, Vector2.zero);
            RectTransform info = MetaUi.Rect("InfoPanel", canvas, Vector2.zero, new Vector2(900f, 900f));
            screen.infoPanel = info;
            MetaUi.Label("FameLevelUpTitle", info, "Fame level up!");
            screen.fameLevel = MetaUi.Label("FameLevel", info, string.Empty);
            screen.fameName = MetaUi.Label("FameTitle", info, string.Empty);
            screen.description = MetaUi.Label("FameDescription", info, string.Empty);
            screen.scrollViewContentRoot = MetaUi.Rect("Rewards", info, new Vector2(0f, -300f), new Vector2(800f, 300f));
            screen.BTNTapToContinue = MetaUi.Button("FameContinueButton", canvas, "Tap to continue");

            RectTransform row = MetaUi.Rect("FameListItem", root.transform, Vector2.zero, new Vector2(800f, 100f));
            FameListItem item = row.gameObject.AddComponent<FameListItem>();
            item.contentIcon = MetaUi.Picture("RewardIcon", row, "icon_fame");
            item.rewardText = MetaUi.Label("RewardAmount", row, string.Empty);
            screen.listItemPrefab = MetaUi.Hide(row.gameObject);
            return root;
        }
    }
}
