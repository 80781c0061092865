/*
 * Runs the first-launch character choice screen. The static CreateCharSelectScreen loads and
 * instantiates the screen prefab and turns camera rendering off. The view's Start then stores
 * itself as the static instance and builds one 3D model and name label per default character.
 * Start also hides the map object, listens for model sync start and end, and enables the buttons
 * after a 0.75 routine yield. A click, when no sync is running, grants both characters and 1000
 * soft currency, puts the chosen one in use, logs the choice and disables every Selectable under
 * the view. CloseCharacterSelectScreen, reached from the background animation, destroys the screen
 * and loads level 1. A finished sync that finds a character already in use instead closes the
 * screen and shows the map again.
 */
using UnityEngine;  
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using DarkTonic.MasterAudio;
using TabTale;


namespace TabTale.RunnerCore.HollywoodRush
{

    public class InitialCharacterSelect : GameView
    {

        /// <summary>
        /// Set in Start; InitialCharacterBackgroundAnimation calls CloseCharacterSelectScreen
        /// through it.
        /// </summary>
        public static InitialCharacterSelect instance = null;
        /// <summary>
        /// Shared by CreateCharSelectScreen and CreateCharacterAtPosition, so it holds whichever
        /// prefab was loaded last.
        /// </summary>
        private static GameObject prefab;
        /// <summary>
        /// Root of the instantiated screen; ChooseDefaultCharacter finds the name labels under it,
        /// so CreateCharSelectScreen must have run before Start.
        /// </summary>
        private static GameObject CharSelectScreenObj;
        private GameObject Character3DObj;

        private string girlID = string.Empty;
        private static Text girlName;
        private string boyID = string.Empty;
        private static Text boyName;


        public RectTransform boyBtnRect;
        public RectTransform girlBtnRect;

        public Button boyBackGroundBtn;
        public Button girlBackGroundBtn;

        public GameObject anchorBoyPosition;
        public GameObject anchorGirlPosition;

        private ItemConfigData girlConfigData;
        private ItemConfigData boyConfigData;

        private List<ItemConfigData> allChar;

        #region Inject
        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }
        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }
        [Inject]
        public MatchStateModel matchState { get; set; }
        [Inject]
        public ISocialSync socialSync { get; set; }
        [Inject]
        public PlayerStateModel playerState { get; set; }
        [Inject]
        public ModelSyncStartSignal startModelSyncSignal { get; set; }
        [Inject]
        public ModelSyncCompletedSignal completeModalSyncSignal { get; set; }
        [Inject]
        public InventoryStateModel inventory { get; set; }
        [Inject]
        public CurrencyStateModel currencyState { get; set; }
        #endregion

        private GameObject map;

        protected override void Start()
        {
            base.Start();

            instance = this;

            ChooseDefaultCharacter();


            // Each listener removes itself after its first call.
            startModelSyncSignal.AddListener(SyncStarted);
            completeModalSyncSignal.AddListener(SyncCompleted);


            RoutineManager.Core.startRoutine(SmallButtonAnimation());

            // GameObject.Find returns null when no active object has this name, so the map is
            // optional.
            map = GameObject.Find("The Map Model");
            if (map != null)
            {
                map.SetActive(false);
            }
        }

        protected override void OnDestroy()
	    {
		    base.OnDestroy();

		    startModelSyncSignal.RemoveListener(SyncStarted);
            completeModalSyncSignal.RemoveListener(SyncCompleted);
	        // Turns camera rendering back on, matching the Deactivate in CreateCharSelectScreen.
	        CameraRenderManager.Activate();


	    }

        #region Animation
        public IEnumerable SmallButtonAnimation()
        {
            // The 0.75f yield is handed to RoutineManager before the buttons become clickable.
            yield return 0.75f;

            EnableButtonClick();
        }

        private void EnableButtonClick()
        {
            boyBtnRect.GetComponent<Button>().interactable = true;
            girlBtnRect.GetComponent<Button>().interactable = true;

            boyBackGroundBtn.interactable = true;
            girlBackGroundBtn.interactable = true;
        }

        #endregion

        #region Public methods
        public static void CreateCharSelectScreen()
        {
            // The as cast gives null if the loaded asset is not a GameObject.
            prefab = Resources.Load("InitialCharacterSelect/InitialCharacterSelect") as GameObject;

            CharSelectScreenObj = GameObject.Instantiate(prefab);

            CameraRenderManager.Deactivate();
        }
     
        public void ChooseDefaultCharacter()
        {
            allChar = itemConfigModel.GetAllConfigs();
            // Walks backwards so that removing item i shifts only items already visited;
            // allChar[i] therefore stays the same item while CreateCharacterAtPosition reads it by
            // index.
            for (int i = allChar.Count - 1; i >= 0; i--)
            {
                if (allChar[i].category != "char")
                {
                    allChar.Remove(allChar[i]);
                    continue;
                }

                // Only "char" items that have a defaultChar property are kept.
                GenericPropertyData defaultChar = allChar[i].properties.FirstOrDefault(r => r.id == "defaultChar");
                if (defaultChar == null)
                {
                    allChar.Remove(allChar[i]);
                    continue;
                }
                GenericPropertyData order = allChar[i].properties.FirstOrDefault(r => r.id == "order");
                // An even order fills the girl slot and an odd order the boy slot, so order 2 goes
                // to the girl and order 1 to the boy; a missing or non-integer order throws. With
                // two defaults of the same parity, both models are made and the earlier list
                // item's id is kept, because it is visited last.
                if (int.Parse(order.value) % 2 == 0)
                {
                    girlID = allChar[i].id;
                    girlConfigData = allChar[i];
                    CreateCharacterAtPosition(i, anchorGirlPosition.transform);
                    girlName = CharSelectScreenObj.transform.Find("Canvas/Characters/GirlPanel/BTNGirl(Orange)").Find("Text").GetComponentInChildren<Text>();
                    // Spaces become line breaks, so a two-word name shows on two lines.
                    girlName.text = allChar[i].name.Replace(" ", "\n");
                }
                else
                {
                    boyID = allChar[i].id;
                    boyConfigData = allChar[i];
                    CreateCharacterAtPosition(i, anchorBoyPosition.transform);
                    boyName = CharSelectScreenObj.transform.Find("Canvas/Characters/BoyPanel/BTNBoy(Orange)").Find("Text").GetComponentInChildren<Text>();
                    boyName.text = allChar[i].name.Replace(" ", "\n");
                }
            }
        }

        private void CreateCharacterAtPosition(int index, Transform anchorPosition)
        {
            prefab = null;
            AssetData modelAsset = allChar[index].assets.FirstOrDefault(r => r.id == "gameModelPrefabPath");
            // The path is "UnlockPrefabs/", then the asset's gameModelPrefabPath value, then
            // "_Unlock".
            prefab = Resources.Load("UnlockPrefabs/" + modelAsset.value + "_Unlock") as GameObject;

            Character3DObj = GameObject.Instantiate(prefab);
            Character3DObj.transform.parent = anchorPosition;
            Character3DObj.transform.localPosition = Vector3.zero;
            // The model is centred on the anchor and scaled by 900 on each axis.
            Character3DObj.transform.localScale = new Vector3(900, 900, 900);
        }
        #endregion

        #region Inject
        [Inject]
        public DeltaDNAManagerEvents deltaDNAManagerEvents { get; set; }
        #endregion

        #region Button handlers
        public void onGirlClickHandler()
        {
            // Selection is ignored while a model sync runs, and the controls stay enabled for a
            // later press.
            if (allowProgress){
                MasterAudio.PlaySound("menu_press");
                SetInInventoryPlayerChar(girlID);
                deltaDNAManagerEvents.InitialCharacterSelectEvent(girlConfigData.name);
                DisableAllSelectables();
            }
        }

        public void onBoyClickHandler()
        {
            if (allowProgress)
            {
                MasterAudio.PlaySound("menu_press");
                SetInInventoryPlayerChar(boyID);
                deltaDNAManagerEvents.InitialCharacterSelectEvent(boyConfigData.name);
                DisableAllSelectables();
            }
        }
        #endregion

        /// <summary>
        /// Filled on first use; Selectables added under the view afterwards are not included.
        /// </summary>
        private Selectable[] _allSelectables;

        private void DisableAllSelectables() {
            if (_allSelectables == null) {
                _allSelectables = GetComponentsInChildren<Selectable>();
            }

            for (int i = 0, count = _allSelectables.Length; i < count; i++) {
                var selectable = _allSelectables[i];
                selectable.interactable = false;
            }
        }

        /// <summary>
        /// Every call grants one of each default character, whichever was chosen, plus 1000 soft
        /// currency, and then sets the clicked one in use.
        /// </summary>
        private void SetInInventoryPlayerChar(string charID)
        {
            inventoryStateModel.IncreaseQuantity(girlID, 1);
            inventoryStateModel.IncreaseQuantity(boyID, 1);
            inventoryStateModel.SetItemInUse(charID);
            currencyState.IncreaseCurrency(Currency.Type.SOFT, 1000);
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so the rest of this method still runs: it
        /// clears the static references, starts the match in level 1 and loads the level.
        /// </summary>
        public void CloseCharacterSelectScreen()
        {
            Destroy(gameObject);

            prefab = null;
            CharSelectScreenObj = null;
            girlName = null;
            boyName = null;

            playerState.setLastStartedLevel(1);
            matchState.StartMatchInLevel("1");
            socialSync.RefreshRelationsScores("1");
            TabTale.LevelLoader.LoadLevel();
        }

        #region Private methods
        /// <summary>
        /// True until a model sync starts and true again once it completes; the click handlers
        /// check it.
        /// </summary>
        bool allowProgress = true;
        private void SyncStarted()
        {
            allowProgress = false;
            startModelSyncSignal.RemoveListener(SyncStarted);
            Debug.LogWarning("MODEL: start");
        }

        private void SyncCompleted()
        {
            allowProgress = true;
            completeModalSyncSignal.RemoveListener(SyncCompleted);
            Debug.LogWarning("MODEL: ended");

            List<ItemData> itensInUse = inventory.GetItemsInUse();
            // i holds the count and f the index; the first in-use item in the "char" category
            // means a character is already chosen.
            for (int i = itensInUse.Count, f = 0; f < i; f++)
            {
                if (itensInUse[f].category == "char")
                {
                    prefab = null;
                    CharSelectScreenObj = null;
                    girlName = null;
                    boyName = null;
                    // Unlike CloseCharacterSelectScreen, this path loads no level and shows the
                    // hidden map again.
                    Destroy(gameObject);
                    if (map != null)
                    {
                        map.SetActive(true);
                    }
                    break;
                }
            }
        }
        #endregion
    }

}
