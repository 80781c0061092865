namespace TabTale.Views
{
    using System.Collections.Generic;
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// The map's two friends boards: the top-score board of the friends panel (TopScoreLeaderboardView) and the
    /// level board of the start-level screen (MapPlayerLeaderboardView, in the panel that LeaderboardsExpandScript
    /// grows and shrinks: tap or drag "LeaderboardHeader"). Both fill their content from a hidden row template
    /// (FBFriendListElement) and pad with twelve fake-friend avatars; each has its Facebook connect button.
    /// </summary>
    internal static class MapBoards
    {
        internal static TopScoreLeaderboardView BuildTopScore(Transform panel, MapGuiControl gui)
        {
            RectTransform root = MapUi.Rect("TopScoreBoard", panel, Vector2.zero, new Vector2(900f, 1000f));
            TopScoreLeaderboardView board = root.gameObject.AddComponent<TopScoreLeaderboardView>();
            board.panel = root.gameObject;
            board.parent = MapUi.Rect("TopScoreContent", root, Vector2.zero, new Vector2(900f, 1000f)).gameObject;
            board.prefab = Row("TopScoreRow", Templates(root));
            board.fakeFriendsAvatars = Avatars();
            board.fbConnectButton = ConnectButton("FriendsConnect", root, gui);
            board.fbInviteFriendsButton = MapUi.Label("InviteFriendsText", root, "Invite your friends!").gameObject;
            return board;
        }

        /// <summary>
        /// The expandable panel ("FacebookLeaderboards") holding the level board; the play button moves with it.
        /// </summary>
        internal static MapPlayerLeaderboardView BuildLevelBoard(Transform canvas, RectTransform playButton, out LeaderboardsExpandScript expand)
        {
            RectTransform panel = MapUi.Rect("FacebookLeaderboards", canvas, new Vector2(0f, -500f), new Vector2(1000f, LeaderboardsExpandScript.MIN_LEADERBOARD_SIZE));
            expand = panel.gameObject.AddComponent<LeaderboardsExpandScript>();
            expand.LeaderboardsRect = panel.gameObject;
            expand.ButtonPlay = playButton.gameObject;
            RectTransform header = MapUi.Rect("LeaderboardHeader", panel, Vector2.zero, new Vector2(1000f, 120f));
            EventTrigger trigger = header.gameObject.AddComponent<EventTrigger>();
            Trigger(trigger, EventTriggerType.PointerClick, expand.HeaderClicked);
            Trigger(trigger, EventTriggerType.Drag, expand.DragActive);
            Trigger(trigger, EventTriggerType.EndDrag, expand.EndDrag);
            MapUi.Label("LeaderboardHeaderLabel", header, "Friends on this level");
            expand.Arrow = MapUi.Picture("LeaderboardArrow", header).gameObject;

            RectTransform root = MapUi.Rect("LevelBoard", panel, Vector2.zero, new Vector2(1000f, 600f));
            MapPlayerLeaderboardView board = root.gameObject.AddComponent<MapPlayerLeaderboardView>();
            LevelBoardList(board, panel.gameObject, root, "LevelBoard", Templates(root), "LevelBoardConnect", panel);
            return board;
        }

        /// <summary>
        /// A level board's list in its panel: the scrolling content of view (prefix + "Content"), the row template
        /// (prefix + "Row") under templates, the avatars and the connect button.
        /// </summary>
        internal static void LevelBoardList(MapPlayerLeaderboardView board, GameObject panel, RectTransform view, string prefix, Transform templates, string connectName, Transform connectParent)
        {
            ScrollRect scroll = view.gameObject.AddComponent<ScrollRect>();
            RectTransform content = MapUi.Rect(prefix + "Content", view, Vector2.zero, view.sizeDelta);
            scroll.content = content;
            scroll.horizontal = false;
            board.scrollRect = scroll;
            board.parent = content.gameObject;
            board.panel = panel;
            board.prefab = Row(prefix + "Row", templates);
            board.fbEmptyUserImage = MapUi.Art("fb_empty_user");
            board.fakeFriendsAvatars = Avatars();
            board.fbConnectButton = ConnectButton(connectName, connectParent, null);
        }

        private static void Trigger(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> call)
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = type;
            entry.callback.AddListener(call);
            trigger.triggers.Add(entry);
        }

        private static Transform Templates(Transform parent)
        {
            GameObject templates = MapUi.Node("BoardTemplates", parent);
            templates.SetActive(false);
            return templates.transform;
        }

        /// <summary>
        /// A board row: background, rank, avatar, name, score and the reward button the boards hide.
        /// </summary>
        private static GameObject Row(string name, Transform templates)
        {
            RectTransform row = MapUi.Rect(name, templates, Vector2.zero, new Vector2(1000f, 143f));
            FBFriendListElement element = row.gameObject.AddComponent<FBFriendListElement>();
            element.background = row.gameObject.AddComponent<Image>();
            element.rank = MapUi.Label("Rank", row, "1");
            element.avatar = MapUi.Picture("Avatar", row);
            element.name = MapUi.Label("Name", row, string.Empty);
            element.score = MapUi.Label("Score", row, "0");
            element.rewardButton = MapUi.Button("RewardButton", row, "Reward");
            return row.gameObject;
        }

        private static List<Sprite> Avatars()
        {
            return new List<Sprite>(MapUi.Arts("fake_friend_", 12));
        }

        /// <summary>
        /// The connect button, shown while not logged in (FacebookLeaderboardButton).
        /// </summary>
        private static GameObject ConnectButton(string name, Transform parent, MapGuiControl gui)
        {
            RectTransform root = MapUi.Rect(name, parent, Vector2.zero, new Vector2(400f, 120f));
            FacebookLeaderboardButton connect = root.gameObject.AddComponent<FacebookLeaderboardButton>();
            connect.mapGuiControl = gui;
            MapUi.Button(name + "Button", root, "Connect with Facebook", connect.ButtonConnect);
            return root.gameObject;
        }
    }
}
