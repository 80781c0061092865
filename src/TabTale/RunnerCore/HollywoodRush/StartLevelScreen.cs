/*
 * Shows the pre-level screen for a chosen level. ShowScreen loads the level's config and saved
 * progress, places a preview of the in-use character, writes the objective text, icon and star
 * thresholds, fills the three star bars and shows the matching zone background. The play button
 * records the level and starts its match and load, while back hides the screen and destroys the
 * preview. Start sets up a looping camera sway and, when TutorialCheck passes, instantiates a
 * tutorial overlay whose play button runs the same play handler.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using TabTale;

namespace TabTale.RunnerCore.HollywoodRush {
    public class StartLevelScreen : GameView
    {
        public MapLevelsManager mapLevelsManager;
        [Header("General")]
        public Transform holder;
        public Camera sceneCamera;
        public Transform characterModel;
        public Transform characterHolder;
        [Header("UI")]
        public GameObject uiCanvas;
        public Camera UICam;

        /// <summary>
        /// Text slots for the one-, two- and three-star objective amounts, in that order.
        /// </summary>
        public Text[] ObjectiveStarAmount = new Text[3];
        public Text MissionHeadline;
        public Text ObjectiveDescriptionLabel;
        public Image ObjectiveIcon;

        /// <summary>
        /// Exactly three panels are expected, since UpdateStarProgressBar addresses indices 1 and 2
        /// directly.
        /// </summary>
        [Header("ProgressStars")]
        public StarPanel[] stars = new StarPanel[3];

        public GameObject FacebookLeaderboards;
        
        /// <summary>
        /// ObjectiveIcons is indexed by objective type minus one; the two powerup arrays are
        /// indexed by powerup type minus one.
        /// </summary>
        [Header("Objective Icons")]
        public Sprite[] ObjectiveIcons = new Sprite[7];
        public Sprite[] ObjectivePowerupIcons = new Sprite[7];
        public Sprite[] ObjectivePowerupWithCoinsIcons = new Sprite[7];
        
        /// <summary>
        /// Indexed by TrackSegmentZone value, so each zone's background must sit at its enum's
        /// number.
        /// </summary>
        [Header("Level Zone Backgrounds")]
        public Transform[] Zones = new Transform[2];
        [Header("Tutorial")]
        public string tutorialPanelPath = "StartLevelScreen/StartLevelTutorial";
        private TutorialStartLevel tutorialScript;

        private string selectedLevelId = string.Empty;

        /// <summary>
        /// Static, so it is readable without an instance: false until ShowScreen runs, and false
        /// again after HideScreen.
        /// </summary>
        public static bool screenActive = false;

        [Inject]
        public LevelConfigModel levelConfigModel { get; set; }

        [Inject]
        public InventoryStateModel invetoryStateModel { get; set; }

        [Inject]
        public MatchStateModel matchStateModel { get; set; }

        [Inject]
        public LevelStateModel levelStateModel { get; set; }

        [Inject]
        public ISocialSync socialSync { get; set; }

        [Inject]
        public PlayerStateModel playerState { get; set; }

        [Inject]
        public BackButtonManager backButtonManager { get; set; }

        protected override void Start ()
        {
            base.Start ();
            // The sway loops indefinitely from here on, through every ShowScreen and HideScreen.
            cameraStillTween();
            screenActive = false;
            // At Start no level is selected yet, so the selectedLevelId test inside TutorialCheck
            // always passes here.
            if (TutorialCheck())
            {
                //initiliaze the start level tutorial
                UnityEngine.Object tutorialPrefab = UnityEngine.Resources.Load(tutorialPanelPath);
                GameObject tutorialScreen = (GameObject)UnityEngine.Object.Instantiate(tutorialPrefab);
                tutorialScript = tutorialScreen.GetComponent<TutorialStartLevel>();
                tutorialScript.canvas.worldCamera = UICam;
                // Listeners run in the order they were added, so the tutorial step event fires
                // before onButtonPlayTap starts the level.
                tutorialScript.play.onClick.AddListener(TutorialOnButtonPlay);
                tutorialScript.play.onClick.AddListener(onButtonPlayTap);

                //copy the start level objective panel into the tutorial screen
                tutorialScript.CopyObjectivePanel(ObjectiveDescriptionLabel, ObjectiveIcon, ObjectiveStarAmount, stars);
            }
        }
        private void TutorialOnButtonPlay()
        {
            //play button pressed on the start level tut
            tutorialScript.dnaEvents.TutorialStepCompleteEvent("StartLevelStep2");
        }
        private void Update()
        {
            // Pressing C logs, as errors, whether TutorialCheck would currently pass.
            if(UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.C))
            {
                if(TutorialCheck())
                {
                    UnityEngine.Debug.LogError("Tutorial should play");
                }
                else
                {
                    UnityEngine.Debug.LogError("no need for tutorial");
                }
            }
        }
        public bool TutorialCheck()
        {
            //check to see if we should play the tutorial or not and set condition
            LevelStateData levelOne = levelStateModel.GetLevel("1");
            LevelStateData levelTwo = levelStateModel.GetLevel("2");
            
            // True only for a player with progress on level 1, none on level 2, not opening level
            // 1, and without finishedTutorialLevelTwo set. ShowScreen sets that flag, so later
            // checks fail.
            if(levelOne.progress.Count > 0 && levelTwo.progress.Count == 0 && selectedLevelId != "1" && !playerState.finishedTutorialLevelTwo)
            {
                //someone finished level 1 but not level 2, show the level 2 start level screen
                //start the basic tutorial
                return true;
            }
            return false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Unregisters the handler that ShowScreen added, in case the screen is destroyed while
            // shown.
            backButtonManager.RemoveBackButtonHandler(HandleBackButton);
        }

        public void ShowScreen (string levelId)
        {
            socialSync.RefreshRelationsScores(levelId);

            backButtonManager.AddBackButtonHandler(HandleBackButton);
            FacebookLeaderboards.GetComponent<LeaderboardsExpandScript>().CheckSize();
            screenActive = true;
            uiCanvas.transform.SetParent(null);
            uiCanvas.transform.SetParent(holder.transform);
            holder.gameObject.SetActive(true);

            // Stored so that onButtonPlayTap and TutorialCheck work on this level.
            selectedLevelId = levelId;
            LevelConfigData levelData = levelConfigModel.GetConfig(levelId);
            ObjectiveDescription objectiveDesc = levelData.objective;
            LevelStateData stateData = levelStateModel.GetLevel(levelId);

            // Each call builds a new preview from GetCharacter; HideScreen destroys it.
            characterModel = GetCharacter();
            characterModel.parent = characterHolder;
            characterModel.localPosition = Vector3.zero;
            characterModel.localEulerAngles = Vector3.zero;

            characterModel.gameObject.layer = 28;

            MysteryLook mysteryLook = characterModel.gameObject.GetComponent<MysteryLook>();

            for(int i = 0, count = mysteryLook.bodyRenderers.Length; i < count; i++)
                mysteryLook.bodyRenderers[i].gameObject.layer = 28;

            // foreach over a Transform visits only direct children, so deeper renderers are
            // reached through mysteryLook.bodyRenderers.
            foreach (Transform child in characterModel)
			{    
				child.gameObject.layer = 28;
			}

            // For example, level id 5 in the STUDIO zone reads "Level 5 - Studios".
            MissionHeadline.text = "Level " + levelData.id + GetNormalZoneName(levelData.startingZone);
			
			if(objectiveDesc != null)
            {
                GameElementData progressData = levelStateModel.GetLevelProgress(levelId, Objective.ProgressType.OBJECTIVE_PROGRESS);
           
				// Without saved progress, the bars are cleared and no thresholds are used.
				if(progressData != null)
                    UpdateStarProgressBar(progressData.value, objectiveDesc, levelId);
                else
                    UpdateStarProgressBar(0, null, levelId);
				
                //updated objective examples
                string labelText = objectiveDesc.description;

                // The split pieces around the token are joined with threeStarAmount; for example,
                // "Collect %n coins" with 500 becomes "Collect 500 coins".
                if(labelText.Contains("%n"))
                {
                    var parts = System.Text.RegularExpressions.Regex.Split(labelText, "%n");
                    var amount = objectiveDesc.threeStarAmount;
                    labelText = parts[0] + amount + parts[1];
                }
				
				// "%p" is replaced the same way, with the powerup's display name from
				// Powerup.GetPowerupName.
				if(labelText.Contains("%p"))
                {
                    var parts = System.Text.RegularExpressions.Regex.Split(labelText, "%p");
                    labelText = parts[0] + Powerup.GetPowerupName(objectiveDesc.powerupType) + parts[1];
                }

                ObjectiveDescriptionLabel.text = labelText;

                // The default icon slot is the objective type minus one, so a type valued 3 uses
                // ObjectiveIcons[2]. The two powerup objective types are redirected to their icon
                // type values, which pick a per-powerup sprite instead.
                int iconIndex = ((int)objectiveDesc.type) - 1;

                if (objectiveDesc.type == ObjectiveDescription.Type.COLLECT_COINS_USING_POWERUP)
                {
                    iconIndex = ((int)Objective.IconType.ET_COLLECT_COINS_WITH_POWERUP);
                }
				if(objectiveDesc.type == ObjectiveDescription.Type.USE_POWERUP)
				{
					iconIndex = ((int)Objective.IconType.ET_POWERUP);
				}


                // Here powerup type minus one indexes the array, so powerup types are expected to
                // start at 1.
                if(iconIndex == ((int)Objective.IconType.ET_POWERUP))
                {
                    ObjectiveIcon.sprite = ObjectivePowerupIcons[((int)objectiveDesc.powerupType) - 1];
                }
                else if(iconIndex == ((int)Objective.IconType.ET_COLLECT_COINS_WITH_POWERUP))
                {
                    ObjectiveIcon.sprite = ObjectivePowerupWithCoinsIcons[((int)objectiveDesc.powerupType) - 1];
                }
                else
                {
                    ObjectiveIcon.sprite = ObjectiveIcons[iconIndex];
                }

                ObjectiveStarAmount[0].text = objectiveDesc.oneStarAmount.ToString();                
                ObjectiveStarAmount[1].text = objectiveDesc.twoStarAmount.ToString();                
                ObjectiveStarAmount[2].text = objectiveDesc.threeStarAmount.ToString();                
            }

            else
            {
                UnityEngine.Debug.Log("nema obdzektiva");
            }
			
			// Tutorial levels show the street zone background alone.
			if(levelData.startingZone == TrackSegmentZone.TUTORIAL)
			{
					for(int i = 0; i < Zones.Length; i++)
						Zones[i].gameObject.SetActive(false);
					Zones[(int)TrackSegmentZone.STREET].gameObject.SetActive(true);
			}
			else
			{
				// Any other zone activates only the background whose index equals its enum value.
				for(int i = 0; i < Zones.Length; i++)
				{
					if(i == (int)levelData.startingZone)
						Zones[i].gameObject.SetActive(true);
					else
						Zones[i].gameObject.SetActive(false);
				}
			}

            // Shows the overlay created in Start. Setting finishedTutorialLevelTwo makes later
            // TutorialCheck calls fail, and the objective panel is copied again now that it holds
            // this level's data.
            if(TutorialCheck())
            {
                tutorialScript.ShowTutorialScreen();
                playerState.finishedTutorialLevelTwo = true;
                tutorialScript.dnaEvents.TutorialStepCompleteEvent("ArrowLevel2");
                tutorialScript.CopyObjectivePanel(ObjectiveDescriptionLabel, ObjectiveIcon, ObjectiveStarAmount, stars);
            }
        }

        /// <summary>
        /// Returns the suffix appended to the headline; zones without a case yield an empty string.
        /// </summary>
        public string GetNormalZoneName (TrackSegmentZone zone)
        {
            switch (zone)
            {
            case TrackSegmentZone.STREET:
            case TrackSegmentZone.TUTORIAL:
                return " - City";
            case TrackSegmentZone.MONSTER_CITY:
                return " - Monster City";
            case TrackSegmentZone.PROMENADE:
				return " - Promenade";
			case TrackSegmentZone.STUDIO:
				return " - Studios";                
            default:
                break;
            }
            return String.Empty;
        }

        /// <summary>
        /// Fills the three star bars from progress against the objective's thresholds, also
        /// honouring stars already earned. Bars fill in order: with thresholds 100, 200 and 300,
        /// progress 150 and no stars earned, bar 0 is full, bar 1 is (150-100)/(200-100)=0.5 and
        /// bar 2 is empty.
        /// </summary>
        public void UpdateStarProgressBar (int currentProgress = 0, ObjectiveDescription objectiveDesc = null, string levelId = "")
        {
            int levelStars = 0;
            if (levelId != null)
            {
                levelStars = playerState.GetLevelStars(levelId);
            }

            int starCount = stars.Length;

            // A null objective stops after clearing. Zero progress continues past this point, so
            // stars earned earlier can still fill the bars below.
            if(currentProgress == 0 || objectiveDesc == null)
            {
                for (int i = 0; i < starCount; i++)
                {
                    stars[i].Fill(0);
                }

                if(objectiveDesc == null)
                    return;
            }
            
            // Branches are checked in order, so earned stars outrank lower progress. With three
            // stars earned, every bar is full. With two, bars 0 and 1 are full and bar 2 is empty,
            // unless progress reaches the two-star amount, where bar 2 fills partially.
            if(currentProgress >= objectiveDesc.threeStarAmount)
            {
                for (int i = 0; i < starCount; i++)
                {
                    stars[i].Fill(1);
                }
            }            
            else if(levelStars > 2)
            {
                // we got a three star already so cheat a bit
                for (int i = 0; i < starCount; i++)
                {
                    stars[i].Fill(1);
                }
            }
            else if(currentProgress >= objectiveDesc.twoStarAmount)
            {
                for (int i = 0; i < starCount - 1; i++)
                {
                    stars[i].Fill(1);
                }
                // Partial third bar: thresholds 200 and 300 with progress 250 give 0.5.
                stars[2].Fill((float)(currentProgress - objectiveDesc.twoStarAmount)/(float)(objectiveDesc.threeStarAmount - objectiveDesc.twoStarAmount));
            }
            else if(levelStars > 1)
            {
                // we got a two star already so cheat a bit
                for (int i = 0; i < starCount - 1; i++)
                {
                    stars[i].Fill(1);
                }
                stars[2].Fill(0);
            }
            else if(currentProgress >= objectiveDesc.oneStarAmount)
            {
                for (int i = 0; i < starCount - 2; i++)
                {
                    stars[i].Fill(1);
                }
                stars[1].Fill((float)(currentProgress - objectiveDesc.oneStarAmount)/(float)(objectiveDesc.twoStarAmount - objectiveDesc.oneStarAmount));
                stars[2].Fill(0);
            }
            else
            {
                // Below one star only bar 0 fills; progress 25 against a 100 threshold gives 0.25.
                // A player with one star earned still lands here.
                stars[0].Fill((float)currentProgress/(float)objectiveDesc.oneStarAmount);
                stars[1].Fill(0);
                stars[2].Fill(0);
            }
        }

        public void HideScreen ()
        {
            screenActive = false;
            uiCanvas.transform.SetParent (holder.transform);
            holder.gameObject.SetActive(false);
          
            if(characterModel != null)
            {
                GameObject.Destroy(characterModel.gameObject);
            }
          
        }

        public void onButtonPlayTap ()
        {
            // Does nothing until ShowScreen has selected a level. Otherwise it hides the UI and
            // character, records the level's index from mapLevelsManager as the last started
            // level, starts the match and then calls LevelLoader.LoadLevel.
            if (selectedLevelId != string.Empty)
            {
				uiCanvas.SetActive(false);
				playerState.setLastStartedLevel(mapLevelsManager.levelIndex(selectedLevelId));
				characterHolder.gameObject.SetActive(false);
				matchStateModel.StartMatchInLevel(selectedLevelId);
				LevelLoader.LoadLevel();
            }

        }

        public void onButtonBackTap ()
        {            
            backButtonManager.RemoveBackButtonHandler(HandleBackButton);
            HideScreen();
        }

        /// <summary>
        /// Hides the screen and returns true to BackButtonManager.
        /// </summary>
        public bool HandleBackButton ()
        {
            HideScreen();
            return true;
        }

        /// <summary>
        /// Picks the preview model: the first in-use item with a "gameModelPrefabPath" asset,
        /// otherwise the first config carrying a "defaultChar" property. A path p loads
        /// "CharacterData/p_Selection". Only that instance's previewModel is kept, detached and
        /// rescaled to 1; the rest is destroyed.
        /// </summary>
        public Transform GetCharacter ()
        {
            var itemsInUse = invetoryStateModel.GetItemsInUse();
            string charPrefabPath = string.Empty;

            for (int i = 0, count = itemsInUse.Count; i < count; i++ )
            {
                ItemData itemData = itemsInUse[i];
                AssetData model = invetoryStateModel.itemConfigModel.GetAsset(itemData.itemConfigId, "gameModelPrefabPath");

                if (model != null)
                {
                    charPrefabPath = model.value;
                    break;
                }
            }

            if (charPrefabPath == string.Empty)
            {
                var items = invetoryStateModel.itemConfigModel.GetAllConfigs();
                foreach (var item in items)
                {
                    for (int i = 0, count = item.properties.Count; i < count; i++ )
                    {
                        var prop = item.properties[i];
                        if (prop.id == "defaultChar")
                        {
                            // The defaultChar config is expected to have a gameModelPrefabPath
                            // asset, because .value is read directly.
                            charPrefabPath = invetoryStateModel.itemConfigModel.GetAsset(item.id, "gameModelPrefabPath").value;
                            break;
                        }
                    }

                    if (charPrefabPath != string.Empty)
                        break;
                }
            }

            UnityEngine.Object characterDataPrefab = UnityEngine.Resources.Load("CharacterData/" + charPrefabPath + "_Selection");
            CharacterData characterData = ((GameObject)GameObject.Instantiate(characterDataPrefab)).GetComponent<CharacterData>();
            Transform previewModel = characterData.previewModel;
            // Detaching first keeps the preview alive when the CharacterData object is destroyed
            // on the next line.
            previewModel.parent = null;
            GameObject.Destroy(characterData.gameObject);
            previewModel.localScale = Vector3.one;

            return previewModel;
        }

        /// <summary>
        /// Places the camera at x -0.1 with a 1 degree yaw, then tweens to x 0.1 and -3 degrees
        /// over 7 seconds and back, repeating forever (iterations -1 with PingPong).
        /// </summary>
        public void cameraStillTween ()
        {
            sceneCamera.transform.localPosition = new Vector3(-0.1f, 0, -15f);
            sceneCamera.transform.localRotation = Quaternion.Euler(new Vector3(0, 1, 0));
            Go.to(sceneCamera.transform, 7f, new GoTweenConfig()
                                    .localPosition(new Vector3(0.1f, 0, -15f))
                                    .localRotation(Quaternion.Euler(new Vector3(0, -3, 0)))
                                    .setEaseType(GoEaseType.SineInOut)
                                    .setIterations(-1, GoLoopType.PingPong)
                                    );
        }

    }

    [System.Serializable]
    public class StarPanel
    {
        public RectTransform starMask;

        public RectTransform nike;

        public StarPanel()
        {
        }

        /// <summary>
        /// Sets the star mask width to 145 times the fraction, so 0.5 gives 72.5. nike is shown
        /// only when the fraction is 1 or more.
        /// </summary>
        public void Fill(float percentage)
        {   
            starMask.SetWidth(145f * percentage);
            
            if(percentage >= 1f)
            {
                nike.gameObject.SetActive(true);
            }
            else
            {
                nike.gameObject.SetActive(false);
            }
        }
    }
}
