namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// "StartLevelScreen/StartLevelTutorial": the one-time overlay on the level-2 start screen (TutorialStartLevel).
    /// Both panels wait hidden: the hand panel ("TutorialHandPanel") shows first and a press anywhere (any tap in
    /// the host) swaps it for the copy of the objective panel with its own "TutorialPlayButton", which the start
    /// screen wires to play the level.
    /// </summary>
    internal static class StartLevelTutorialPrefab
    {
        internal static GameObject Build()
        {
            GameObject root = new GameObject("StartLevelTutorial");
            TutorialStartLevel tutorial = root.AddComponent<TutorialStartLevel>();
            RectTransform canvas = MapUi.Canvas("TutorialCanvas", root.transform);
            tutorial.canvas = canvas.GetComponent<Canvas>();

            RectTransform hands = MapUi.Rect("TutorialHandPanel", canvas, Vector2.zero, new Vector2(1080f, 1920f));
            MapUi.Label("TutorialHint", hands, "Every level has an objective: reach it to earn stars! Tap anywhere to continue");
            tutorial.handPos = MapUi.Rect("TutorialHandTarget", hands, new Vector2(0f, -300f), Vector2.zero);
            tutorial.handPointer = MapUi.Picture("TutorialHand", hands).transform;
            hands.gameObject.SetActive(false);
            tutorial.panel = hands;

            RectTransform objective = MapUi.Rect("TutorialObjectivePanel", canvas, Vector2.zero, new Vector2(1080f, 1920f));
            tutorial.ObjectiveIcon = MapUi.Picture("TutorialObjectiveIcon", objective);
            tutorial.ObjectiveDescriptionLabel = MapUi.Label("TutorialObjectiveText", objective, string.Empty);
            tutorial.ObjectiveStarAmount = new Text[3];
            tutorial.stars = new StarPanel[3];
            for (int i = 0; i < 3; i++)
            {
                tutorial.stars[i] = MapStartLevel.Star("TutorialStar" + (i + 1), objective, out tutorial.ObjectiveStarAmount[i]);
            }
            tutorial.play = MapUi.Button("TutorialPlayButton", objective, "Play");
            objective.gameObject.SetActive(false);
            tutorial.panel2 = objective;
            return root;
        }
    }
}
