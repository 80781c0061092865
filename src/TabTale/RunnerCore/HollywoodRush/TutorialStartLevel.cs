/*
 * Runs the start-of-level tutorial overlay: a looping hand tween over a copy of the objective
 * panel, closed when the player presses after a short delay. ShowTutorialScreen and
 * CloseTutorialScreen swap panel and panel2 and report the two tutorial steps to analytics, while
 * Update gates input through canTap and counter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class TutorialStartLevel : GameView
	{
		public Canvas canvas;
		public Transform panel;		//holds panel with hands
		public Transform panel2;	// holds original panel to lock input
		public Button play;   
		public Transform handPos;
		public Transform handPointer;
		private GoTween tween;
		private bool canTap;


		[Inject]
		public DeltaDNAManagerEvents dnaEvents                { get; set; }

		[Header("Objective Panel")]
		public Text ObjectiveDescriptionLabel;
		public Image ObjectiveIcon;
		public Text[] ObjectiveStarAmount = new Text[3];
		public StarPanel[] stars = new StarPanel[3];

		/// <summary>
		/// Copies text, icon, star amounts, and each star's mask width and check mark from the
		/// source panel. The amount loop runs over this panel's array and the star loop over the
		/// source's, so the array read or written by index must be at least as long.
		/// </summary>
		public void CopyObjectivePanel(Text objectiveDescriptionLabel, Image objectiveIcon, Text[] objectiveStarAmount, StarPanel[] sourceStars)
		{
			ObjectiveDescriptionLabel.text = objectiveDescriptionLabel.text;
			ObjectiveIcon.sprite = objectiveIcon.sprite;
			// Loop through each star amount text and set the text info from the others. 
			for (int i = 0; i < ObjectiveStarAmount.Length; i++) {
				ObjectiveStarAmount [i].text = objectiveStarAmount [i].text;
			}
			// Loop through each star and set its object and mask width to match
			for (int i = sourceStars.Length, j = 0; j < i; j ++) {
				stars[j].starMask.SetWidth(sourceStars[j].starMask.GetWidth());
				stars[j].nike.gameObject.SetActive(sourceStars[j].nike.gameObject.activeSelf);
			}
		}

		float counter = 0;
		Vector3 locPos;
		protected override void Start()
		{
			base.Start ();
			// Start position of the hand, restored each time the screen is shown so a new tween
			// does not begin mid-swing.
			locPos = handPointer.localPosition;
		}

		public void ShowTutorialScreen()
		{
			dnaEvents.TutorialStepStartEvent("StartLevelStep1");
			handPointer.localPosition = locPos;
			panel.gameObject.SetActive (true);
			panel2.gameObject.SetActive (false);
			if(tween != null)
			{
				tween.destroy();
			}
			// Loops forever (-1 iterations), ping-ponging between the start position and handPos
			// with 1.5 seconds per leg.
			tween = Go.to(handPointer, 1.5f, new GoTweenConfig().localPosition(handPos.localPosition, false).setEaseType(GoEaseType.SineInOut).setIterations(-1,GoLoopType.PingPong));
			counter = 0;
			canTap = true;
		}

		void Update()
		{
			if(canTap == false)
				return;
			// Input is ignored for the first 0.5 seconds of scaled time after the screen opens;
			// after that, a held primary button closes the screen.
			if (counter <= 0.5f) {
				counter += Time.deltaTime;
			} else {
				if (Input.GetMouseButton (0)) {
					dnaEvents.TutorialStepCompleteEvent("StartLevelStep1");
					CloseTutorialScreen ();
				}
			}
		}

		public void CloseTutorialScreen()
		{
			canTap = false;
			if(tween != null)
			{
				tween.destroy();
				tween = null;
			}
			panel.gameObject.SetActive (false);
			panel2.gameObject.SetActive (true);
			dnaEvents.TutorialStepStartEvent("StartLevelStep2");
		}
	}
}
