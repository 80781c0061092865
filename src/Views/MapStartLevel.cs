namespace TabTale.Views
{
    using System;
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;

    /// <summary>
    /// The start-level screen (StartLevelScreen on an active "StartLevelScreen" root, so it is injected at load; its
    /// "StartLevelHolder" is hidden until a level is tapped). The holder keeps the preview stage (camera, character
    /// holder, one background a zone) and "StartLevelCanvas": the level's name and zone, its objective and icon, the
    /// three star amounts and fills (a "StarNDone" check shows a full star), the level friends board, "PlayButton"
    /// and "StartLevelBackButton".
    /// </summary>
    internal static class MapStartLevel
    {
        internal static StartLevelScreen Build(MapManager map)
        {
            GameObject root = new GameObject("StartLevelScreen");
            StartLevelScreen screen = root.AddComponent<StartLevelScreen>();
            screen.mapLevelsManager = map.GetComponent<MapLevelsManager>();
            GameObject holder = MapUi.Node("StartLevelHolder", root.transform);
            screen.holder = holder.transform;

            GameObject stage = MapUi.Node("PreviewStage", holder.transform);
            screen.sceneCamera = MapUi.Node("PreviewCamera", stage.transform).AddComponent<Camera>();
            screen.characterHolder = MapUi.Node("CharacterHolder", stage.transform).transform;
            string[] zones = Enum.GetNames(typeof(TrackSegmentZone));
            screen.Zones = new Transform[zones.Length];
            for (int i = 0; i < zones.Length; i++)
            {
                screen.Zones[i] = MapUi.Model("Background_" + zones[i], stage.transform).transform;
            }

            RectTransform canvas = MapUi.Canvas("StartLevelCanvas", holder.transform);
            screen.uiCanvas = canvas.gameObject;
            screen.UICam = MapUi.Node("StartLevelUICamera", canvas).AddComponent<Camera>();
            canvas.GetComponent<Canvas>().worldCamera = screen.UICam;
            screen.MissionHeadline = MapUi.Label("LevelTitle", canvas, string.Empty);
            screen.ObjectiveIcon = MapUi.Picture("ObjectiveIcon", canvas);
            screen.ObjectiveDescriptionLabel = MapUi.Label("ObjectiveText", canvas, string.Empty);
            screen.ObjectiveStarAmount = new UnityEngine.UI.Text[3];
            screen.stars = new StarPanel[3];
            for (int i = 0; i < 3; i++)
            {
                screen.stars[i] = Star("Star" + (i + 1), canvas, out screen.ObjectiveStarAmount[i]);
            }
            int powerups = Enum.GetNames(typeof(Powerup.Type)).Length;
            screen.ObjectiveIcons = MapUi.Arts("objective_icon_", Enum.GetNames(typeof(ObjectiveDescription.Type)).Length);
            screen.ObjectivePowerupIcons = MapUi.Arts("objective_powerup_", powerups);
            screen.ObjectivePowerupWithCoinsIcons = MapUi.Arts("objective_powerup_coins_", powerups);

            RectTransform play = (RectTransform)MapUi.Button("PlayButton", canvas, "Play", screen.onButtonPlayTap).transform;
            LeaderboardsExpandScript expand;
            map.LeaderboardsObject = MapBoards.BuildLevelBoard(canvas, play, out expand);
            screen.FacebookLeaderboards = expand.gameObject;
            play.SetAsLastSibling();
            MapUi.Button("StartLevelBackButton", canvas, "Back", screen.onButtonBackTap);

            holder.SetActive(false);
            map.startLevelScreen = screen;
            return screen;
        }

        /// <summary>
        /// A star of the objective panel: its amount, the mask whose width shows the fill (145 full) and the check.
        /// </summary>
        internal static StarPanel Star(string name, Transform parent, out UnityEngine.UI.Text amount)
        {
            RectTransform star = MapUi.Rect(name, parent, Vector2.zero, new Vector2(145f, 145f));
            StarPanel panel = new StarPanel();
            panel.starMask = MapUi.Picture(name + "Fill", star).rectTransform;
            panel.starMask.sizeDelta = new Vector2(0f, 145f);
            panel.nike = MapUi.Label(name + "Done", star, "star reached").rectTransform;
            panel.nike.gameObject.SetActive(false);
            amount = MapUi.Label(name + "Amount", star, string.Empty);
            return panel;
        }
    }
}
