/*
 * Owns the tutorial panel's lifecycle. It hides the panel on load, opens it and wires its command
 * handlers when the tutorial starts, arms the closing banner when the tutorial ends, and invokes
 * the panel's updater every frame.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class TutorialUI : MonoBehaviour
    {
        VoidDelegate updater;

        [Header("Tutorial Panel")]
        public TutorialPanel tutorialPanel;

        void Awake()
        {
            // Seeds the delegate so Update can call it before any handler is added.
            tutorialPanel.updater = CoreEventManager.IdleVoid;
            tutorialPanel.Hide ();
            GameEventManager.Events.tutorialStart += OnTutorialStart;
            GameEventManager.Events.tutorialEnd += OnTutorialEnd;
        }

        void OnTutorialStart()
        {
            transform.root.gameObject.SetActive(true);
            tutorialPanel.Initialize();
            tutorialPanel.Show();
            // Removing then adding keeps one subscription per handler across repeated tutorial
            // starts.
            GameEventManager.Events.tutorialCommandFilter -= tutorialPanel.ShowTip;
            GameEventManager.Events.tutorialCommandFilter += tutorialPanel.ShowTip;
            CoreEventManager.Events.commandIssued -= tutorialPanel.HideOnDone;
            CoreEventManager.Events.commandIssued += tutorialPanel.HideOnDone;
        }

        void OnTutorialEnd()
        {
            tutorialPanel.StartWaitBanner(tutorialPanel.introText);
        }

        void Update()
        {
            tutorialPanel.updater();
        }
    }
}
