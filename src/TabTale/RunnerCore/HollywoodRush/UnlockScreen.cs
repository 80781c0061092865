/*
 * Shows a full-screen reveal for an unlocked character, powerup, currency reward or gift box, and
 * for gifts offers a rewarded video that doubles the reward. Each Unlock entry point calls Clear
 * to tear down the previous preview, routines and tween, loads a prefab from Resources, and starts
 * a RoutineManager coroutine that animates stripes, star and particles before sliding the header,
 * footer and name label in. The state field gates taps in Update: GIFT opens the box through
 * OpenGift, which pulls the reward from the giveGift delegate, builds its preview and plays
 * OpenGiftRoutine, while CHARACTER closes the screen. Closing, by tap or Android back, re-enables
 * camera rendering, destroys the object, asks UnlockService to unlock items and dispatches
 * UnlockScreenCompletedSignal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using TabTale.Publishing;

namespace TabTale.RunnerCore.HollywoodRush
{		
	//View
	public class UnlockScreen : GameView
	{
        /// <summary>
        /// Invoked once in OpenGift after the gift content is generated; callers add to it through
        /// the onClaimed argument of the gift and box entry points.
        /// </summary>
        private VoidDelegate claimedReward;

        [Header("Style")]
        public SpriteRenderer background;
        public SpriteRenderer stripes;
        public Image glow;
        public Image gradient;
        /// <summary>
        /// Colours applied by SetPurpleStyle for the rare mystery box; Clear does not restore the
        /// default colours.
        /// </summary>
        public static Color purpleBackColor = new Color(0.694f, 0.404f, 1f);
        public static Color purpleStripesColor = new Color(0.431f, 0.227f, 0.855f);
        public static Color purpleGlowColor = new Color(1f, 1f, 0.683f);
        public static Color purpleGradientColor = new Color(0.945f,0.603f,1f,0.478f);

        /// <summary>
        /// Set in Create before the prefab is instantiated and cleared in OnDestroy, so it is true
        /// while an instance made through Create exists.
        /// </summary>
        public static bool screenActive = false;

        [Header("Utility")]
        public Transform screen;
        public ParticleSystem starBurst;
        public ParticleSystem starBling;
        public Image star;
        /// <summary>
        /// Drives Update: NONE ignores input, GIFT opens the box on release, CHARACTER closes on
        /// release; GIFT_VIDEO_DOUBLE is set before the gift animation and also ignores taps until
        /// AnimateGiftRoutine switches to GIFT.
        /// </summary>
        public State state = State.NONE;
        /// <summary>
        /// Parent for every preview prefab and gift content instance, which are placed at its local
        /// origin.
        /// </summary>
        public Transform previewHolder;
        public GameObject previewModel;
        /// <summary>
        /// Item-specific reveal hooked in by UnlockCharacter, UnlockPowerup or UnlockBonusCurrency
        /// after Clear has nulled it, and called once at the start of AnimateRoutine.
        /// </summary>
        public VoidDelegate unlockSpecificAnim;
        /// <summary>
        /// Runs the item-specific reveal alongside animateRoutineNode; each Animate method destroys
        /// the previous node before starting a new one.
        /// </summary>
        public Routine        animateUnlockableRoutineNode;
        private delegate IEnumerable ShowAnimation();
        [Header("Character")]
        public Animator animator;

        [Header("UI")]
        public RectTransform header;
        public RectTransform footer;
        public Text headline;
        public Text name;
        public Transform BTNCool;
        public Transform BTNLater;
        /// <summary>
        /// ResetUI reads the even entries (0, 2, 4) as start positions and AnimateUI the odd
        /// entries (1, 3, 5) as targets, for footer, header and name in that order.
        /// </summary>
        public RectTransform[] anchors = new RectTransform[2];
        public UnityEngine.UI.Button videoCoolBTN;
        public Transform videoDoublePanel;
        public Transform giftTapLabel;

        [Header("Gift")]
        public Transform giftHolder;
        public Animator boxAnimator;
        public GameObject giftContent;
        /// <summary>
        /// Supplies the reward when the gift is opened; OpenGift stores its result in giftData.
        /// </summary>
        private GameElementDataDelegate giveGift;

        [Header("MysteryBox")]
        public Animator mysteryBoxAnimator;

        [Header("RareBox")]
        public Animator rareBoxAnimator;

        /// <summary>
        /// Selects whether opening sends the Mystery Box analytics event and which analytics path
        /// the doubled reward takes.
        /// </summary>
        private bool isMysteryBox = false;

        /// <summary>
        /// The main sequence routine: AnimateRoutine, AnimateGiftRoutine or OpenGiftRoutine,
        /// replaced whenever a new one starts.
        /// </summary>
        private Routine animateRoutineNode;
        /// <summary>
        /// Holds the looping stripes tween so it can be destroyed before a new loop starts or in
        /// Clear.
        /// </summary>
        private GoTween tween;

        /// <summary>
        /// Loads the screen prefab from Resources and returns its UnlockScreen component; the
        /// Inject properties are left to whatever injects the instance.
        /// </summary>
        public static UnlockScreen Create()
        {
            var prefab = Resources.Load("UnlockScreen/UnlockScreen") as GameObject;

            screenActive = true;
            return GameObject.Instantiate(prefab).GetComponent<UnlockScreen>();
        }
        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }

        [Inject]
        public ItemGroupConfigModel itemGroupConfigModel { get; set; }

        [Inject]
        public BackButtonManager backButtonManager { get; set; }

        [Inject]
        public RequestRewardedAdsSignal requestRewardedAdsSignal { get ; set; }

        [Inject]
        public IRewardedAds rewardedAds { get; set; }

        [Inject]
        public RewardedAdResultSignal rewardedAdResultSignal { get; set; }

        [Inject]
        public UnlockScreenCompletedSignal unlockScreenCompletedSignal { get; set; }

        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

        [Inject]
        public DeltaDNAManagerEvents deltaDNAManagerEvents { get; set; }

        [Inject]
        public UnlockService unlockService { get; set; }

        protected override void Start()
        {
            base.Start();
            // Registered here and removed in OnDestroy, so back presses reach this screen only
            // while it lives.
            backButtonManager.AddBackButtonHandler(OnButtonBackAndroid);
        }

        public bool OnButtonBackAndroid()
        {
            OnButtonCloseUnlock();
            // Returning true reports the back press as handled after closing the screen.
            return true;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            screenActive = false;
            backButtonManager.RemoveBackButtonHandler(OnButtonBackAndroid);

            // The listener is added in OnButtonDoubleRewardTap; removing it here covers a destroy
            // before the ad result arrives.
            rewardedAdResultSignal.RemoveListener(OnRewardVideoSignal);
        }

        [Inject]
        public AchievementManager achievementManager{ get; set; }

        void Update()
        {
            if(state == State.NONE)return;

            // Setting state to NONE first means a second release in the same session cannot open
            // the gift again or count the achievements twice.
            if (Input.GetMouseButtonUp(0) && state == State.GIFT)
            {
                state = State.NONE;
                achievementManager.IncreaseProgress("christmas_comes_early", 1);
                achievementManager.IncreaseProgress("goodie_bags", 1);
                achievementManager.IncreaseProgress("throw_it_in_the_pile", 1);
                OpenGift();
            }
            // CHARACTER is only reached at the end of AnimateCharacterRoutine, so taps during the
            // reveal do not close the screen.
            if (Input.GetMouseButtonUp(0) && state == State.CHARACTER)
            {
                OnButtonCloseUnlock();
            }
        }

        /// <summary>
        /// Resets the screen for reuse by another Unlock call: UI positions, hidden buttons,
        /// preview, animator, item animation hook, tap label, all three routines and the stripes
        /// tween. It leaves state, giveGift, claimedReward and colours untouched, which is why the
        /// gift entry points may set those before calling it.
        /// </summary>
        private void Clear()
        {
            ResetUI();
            SetTypeUI(State.NONE);
            if (this.previewModel != null)
            {
                Destroy(this.previewModel);
            }
            this.animator = null;
            unlockSpecificAnim = null;
            giftTapLabel.gameObject.SetActive(false);
            if (this.animateRoutineNode != null)
            {
                RoutineManager.Core.destroyRoutine(this.animateRoutineNode);
            }
            if (this.animateUnlockableRoutineNode != null)
            {
                RoutineManager.Core.destroyRoutine(this.animateUnlockableRoutineNode);
            }
            if (this.countRoutine != null)
            {
                RoutineManager.Core.destroyRoutine(this.countRoutine);
            }
            if (this.tween != null) tween.destroy();
        }
        /// <summary>
        /// Reveals a character: reads the prefab name from the item's gameModelPrefabPath asset,
        /// loads UnlockPrefabs/&lt;name&gt;_Unlock, and keeps the preview hidden until
        /// AnimateCharacterRoutine shows it.
        /// </summary>
        public void UnlockCharacter(string itemConfigId)
        {	
            Clear();
            //get the definition of the item to unlock
            var def = itemConfigModel.GetItem(itemConfigId);

            //get the asset(model) of the item
            var modelID = def.assets.FirstOrDefault(x => x.id == "gameModelPrefabPath");
            // The asset value names the model; for a value of Hero the loaded prefab would be
            // UnlockPrefabs/Hero_Unlock.
            var model = modelID.value;

            //find the matching preview prefab of the item
            var prefab = Resources.Load("UnlockPrefabs/"+model+"_Unlock") as GameObject;
            //make new object and configure it
            this.previewModel = GameObject.Instantiate(prefab);
            this.previewModel.transform.SetParent(previewHolder);
            this.previewModel.transform.localScale = Vector3.one;
            this.previewModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
            this.previewModel.transform.localPosition = Vector3.zero;
            //find and attach the animator
            foreach (Transform child in this.previewModel.transform)
            {
                // Only direct children are searched, and the first with an Animator wins;
                // AnimateCharacterRoutine needs this Animator and an IdleBreaker on the same
                // object.
                animator = child.GetComponent<Animator>();  
                if(animator!= null)break;
            }
            this.previewModel.SetActive(false);

            //start the animation
            unlockSpecificAnim += AnimateCharacter;
            Animate();

            //set UI layout
            SetTypeUI(State.CHARACTER);
            headline.text = "Character unlocked!";
            name.text = def.name;
            var description = def.properties.FirstOrDefault(x => x.id == "description");  
        }
        /// <summary>
        /// Reveals a powerup: the group id itself names the prefab, while the group definition
        /// supplies the displayed name.
        /// </summary>
        public void UnlockPowerup(string itemGroupConfigID)
        {	
            Clear();
            //get the id of the item to unlock
            var id = itemGroupConfigID;
            var def = itemGroupConfigModel.GetGroup(itemGroupConfigID);

            //find the matching preview prefab of the item
            var prefab = Resources.Load("UnlockPrefabs/"+id+"_Unlock") as GameObject;
            //make new object and configure it
            this.previewModel = GameObject.Instantiate(prefab);
            this.previewModel.transform.SetParent(previewHolder);
            this.previewModel.transform.localScale = Vector3.one;
            this.previewModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
            this.previewModel.transform.localPosition = Vector3.zero;
            this.previewModel.SetActive(false);

            //start the animation
            unlockSpecificAnim += AnimatePowerup;
            Animate();

            //set UI layout
            SetTypeUI(State.POWERUP);
            headline.text = "Powerup unlocked!";
            name.text = def.name;
            var description = def.properties.FirstOrDefault(x => x.id == "description");  
            MasterAudio.PlaySound("gift_reveal_small");
        }
        /// <summary>
        /// Reveals a currency reward: HARD uses the Edgar prefab and every other currency type the
        /// gold prefab, with the powerup reveal animation.
        /// </summary>
        public void UnlockBonusCurrency(Currency.Type type, int amount)
        {
            Clear();
            //get the id of the item to unlock
            string itemConfigID = "GoldReward_Unlock";
            if (type == Currency.Type.HARD) itemConfigID = "EdgarReward_Unlock";

            //find the matching preview prefab of the item
            var prefab = Resources.Load("UnlockPrefabs/" + itemConfigID) as GameObject;
            //make new object and configure it
            this.previewModel = GameObject.Instantiate(prefab);
            this.previewModel.transform.SetParent(previewHolder);
            this.previewModel.transform.localScale = Vector3.one;
            this.previewModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
            this.previewModel.transform.localPosition = Vector3.zero;
            this.previewModel.SetActive(false);

            //start the animation
            unlockSpecificAnim += AnimatePowerup;
            Animate();

            //set UI layout
            SetTypeUI(State.REWARD);
            headline.text = "Reward!";
            // Label is "+", the comma-formatted amount, a space, then the currency name chosen by
            // type and amount.
            name.text = "+" + FormatUtility.GetCommaFormatedPrice(amount) + " " + FormatUtility.GetCurrencyName(type, amount);
        }
        /// <summary>
        /// Sets up the gift box path: the reward is not drawn until the player taps and OpenGift
        /// calls giveGift.
        /// </summary>
        public void UnlockGift(GameElementDataDelegate whichGift, VoidDelegate onClaimed = null)
        {
            isMysteryBox = false;
            // The regular gift uses the same box animator as the mystery box.
            boxAnimator = mysteryBoxAnimator;
            // Delegates are added with +=, so any delegate added by an earlier call on the same
            // instance is still attached.
            giveGift += whichGift;
            if(onClaimed != null){
                this.claimedReward += onClaimed;
            }

            Clear();
            headline.text = "Gift!";
            state = State.GIFT_VIDEO_DOUBLE;
            AnimateGift();
        }

        public void UnlockMysteryBox(GameElementDataDelegate whichGift, VoidDelegate onClaimed = null)
        {
            isMysteryBox = true;
            boxAnimator = mysteryBoxAnimator;
            giveGift += whichGift;
            if (onClaimed != null)
            {
                this.claimedReward += onClaimed;
            }

            Clear();
            headline.text = "Gift!";
            state = State.GIFT_VIDEO_DOUBLE;
            AnimateGift();
        }

        private GameElementData giftData;

        /// <summary>
        /// Builds the revealed gift from giftData, so OpenGift must set giftData first. Currency
        /// uses the Edgar prefab for HARD and gold otherwise, items use their own prefab unless
        /// they are currency items, and State rewards use &lt;key&gt;_Unlock with a bare "+amount"
        /// label. The text parts are kept in fields for CountDoubleRoutine.
        /// </summary>
        public void GenerateGiftContent()
        {
            GameElementData content = giftData;
            GameElementType type = content.type;
            string itemConfigID = string.Empty;

            switch (type)
            {
                case GameElementType.Currency:
                    // Enum.Parse throws when the key does not match a Currency.Type name.
                    Currency.Type currencyType = (Currency.Type)Enum.Parse(typeof(Currency.Type), content.key);
                    if (currencyType == Currency.Type.HARD) itemConfigID = "EdgarReward_Unlock";
                    else itemConfigID = "GoldReward_Unlock";
                    textPrefix = "+";
                    // The trailing space separates amount from suffix; for State rewards the
                    // suffix is empty, so the label ends with that space.
                    textAmount = FormatUtility.GetCommaFormatedPrice(content.value) + " ";
                    textSuffix = FormatUtility.GetCurrencyName(currencyType, content.value);
                    name.text = textPrefix + textAmount + textSuffix;
                    break;

                case GameElementType.Item:
                    var itemdef = itemConfigModel.GetItem(content.key);
                    // Only currency items set the label here, other items only their prefab, named
                    // after the key as for state rewards. The displayed amount comes from the item
                    // definition's quantity, not from content.value.
                    if (itemdef.itemType == ItemType.Currency)
                    {
                        currencyType = (Currency.Type)Enum.Parse(typeof(Currency.Type), itemdef.itemTypeKey);
                        if (currencyType == Currency.Type.HARD) itemConfigID = "EdgarReward_Unlock";
                        else itemConfigID = "GoldReward_Unlock";
                        textPrefix = "+";
                        textAmount = FormatUtility.GetCommaFormatedPrice(itemdef.quantity) + " ";
                        textSuffix = FormatUtility.GetCurrencyName(currencyType, itemdef.quantity);
                        name.text = textPrefix + textAmount + textSuffix;
                    }
                    else itemConfigID = content.key + "_Unlock";
                    break;

                case GameElementType.State:
                    itemConfigID = content.key + "_Unlock";
                    textPrefix = "+";
                    textAmount = FormatUtility.GetCommaFormatedPrice(content.value) + " ";
                    textSuffix = string.Empty;
                    name.text = textPrefix + textAmount + textSuffix;
                    break;
            }

            //find the matching preview prefab of the item
            var prefab = Resources.Load("UnlockPrefabs/" + itemConfigID) as GameObject;
            //make new object and configure it
            this.giftContent = GameObject.Instantiate(prefab);
            this.giftContent.transform.SetParent(previewHolder);
            // Starts at zero scale and hidden; OpenGiftRoutine activates it and scales it to one.
            this.giftContent.transform.localScale = Vector3.zero;
            this.giftContent.transform.localRotation = Quaternion.Euler(Vector3.zero);
            this.giftContent.transform.localPosition = Vector3.zero;
            this.giftContent.SetActive(false);
        }

        /// <summary>
        /// Reports the drawn gift to DeltaDNA as a Mystery Box reward: currency as EDGAR or COIN
        /// virtual currency, State rewards as a transaction item, and non-currency items send
        /// nothing. All amounts come from giftData.value.
        /// </summary>
        private void SendRewardCollectedEvent(bool doubled = false)
        {
            GameElementData content = giftData;
            GameElementType type = content.type;

            switch (type)
            {
                case GameElementType.Currency:
                    Currency.Type currencyType = (Currency.Type)Enum.Parse(typeof(Currency.Type), content.key);
                    if (currencyType == Currency.Type.HARD)
                        deltaDNAManagerEvents.RewardCollectedEvent("Mystery Box", null, new VirtualCurrencyData[]{new VirtualCurrencyData(giftData.value, "EDGAR", "GRIND")}, doubled);
                    else
                        deltaDNAManagerEvents.RewardCollectedEvent("Mystery Box", null, new VirtualCurrencyData[]{new VirtualCurrencyData(giftData.value, "COIN", "GRIND")}, doubled);
                    break;

                case GameElementType.Item:
                    var itemdef = itemConfigModel.GetItem(content.key);
                    if (itemdef.itemType == ItemType.Currency)
                    {
                        currencyType = (Currency.Type)Enum.Parse(typeof(Currency.Type), itemdef.itemTypeKey);
                        if (currencyType == Currency.Type.HARD)
                            deltaDNAManagerEvents.RewardCollectedEvent("Mystery Box", null, new VirtualCurrencyData[] {new VirtualCurrencyData(giftData.value, "EDGAR", "GRIND" )}, doubled);
                        else
                            deltaDNAManagerEvents.RewardCollectedEvent("Mystery Box", null, new VirtualCurrencyData[] {new VirtualCurrencyData(giftData.value, "COIN", "GRIND" )}, doubled);
                    }
                    break;

                case GameElementType.State:
                    deltaDNAManagerEvents.RewardCollectedEvent("Mystery Box", new TransactionItemData[] {new TransactionItemData(giftData.value, giftData.key, "GRIND")}, null, doubled);
                    break;
            }
        }

        /// <summary>
        /// Same as the mystery box path but uses the rare box animator and the purple colours,
        /// applied before Clear, which leaves colours untouched.
        /// </summary>
        public void UnlockRareMysteryBox(GameElementDataDelegate whichGift, VoidDelegate onClaimed = null)
        {
            isMysteryBox = true;
            boxAnimator = rareBoxAnimator;
            SetPurpleStyle();
            giveGift += whichGift;
            if(onClaimed != null){
                this.claimedReward += onClaimed;
            }

            Clear();
            headline.text = "Rare Mystery Box!";
            state = State.GIFT_VIDEO_DOUBLE;
            AnimateGift();
        }
            
        #region Animate

        /// <summary>
        /// Restarts the shared reveal sequence used by character, powerup and currency unlocks.
        /// </summary>
        private void Animate()
        {
            if (this.animateRoutineNode != null)
            {
                RoutineManager.Core.destroyRoutine(this.animateRoutineNode);
            }
            this.animateRoutineNode = RoutineManager.Core.startRoutine(this.AnimateRoutine());
        }
        private IEnumerable AnimateRoutine()
        {
            // Camera rendering stays off until OnButtonCloseUnlock reactivates it.
            CameraRenderManager.Deactivate();
            
            //setup elements
            screen.gameObject.SetActive(true);

            if (tween != null) this.tween.destroy();
            starBling.gameObject.SetActive(false);
            starBurst.gameObject.SetActive(false);
            // Stripes start at scale 2.5 and transparent so the opening tweens grow them to 3.5
            // and fade them in.
            stripes.transform.localScale = Vector3.one * 2.5f;
            Color stripesColor = stripes.color;
            stripesColor.a = 0;
            stripes.color = stripesColor;
            star.transform.localScale = Vector3.zero;

            //animate elements
            Go.to(stripes.transform,1.5f, new GoTweenConfig().scale(Vector3.one * 3.5f).setEaseType(GoEaseType.BackOut));
            stripesColor.a = 1;
            Go.to(stripes,1f, new GoTweenConfig().colorProp("color",stripesColor).setEaseType(GoEaseType.SineOut));
            // Starts the item reveal at the same time as the stripes.
            if (unlockSpecificAnim != null)
            {
                unlockSpecificAnim();
            }

            yield return 0.5f;

            this.starBurst.gameObject.SetActive(true);
            this.starBurst.Clear();
            this.starBurst.Play();

            yield return 0.15f;

            Go.to(star.transform, 0.45f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.BackOut));
            yield return 0.5f;

            this.starBling.gameObject.SetActive(true);
            this.starBling.Clear();
            this.starBling.Play();
            yield return 0.35f;

            // The yields before this point (0.5, 0.15, 0.5, 0.35) add up to 1.5, the length of the
            // opening scale tween, so the endless ping-pong between 3.5 and 2.5 starts from the
            // finished size.
            tween = Go.to (stripes.transform, 2f, new GoTweenConfig().scale (Vector3.one * 2.5f).setIterations (-1, GoLoopType.PingPong));
            AnimateUI();
        }

        public void AnimateGift()
        {
            if(this.animateRoutineNode != null)
            {
                RoutineManager.Core.destroyRoutine(this.animateRoutineNode);
            }
            this.animateRoutineNode = RoutineManager.Core.startRoutine(AnimateGiftRoutine());
        }
        /// <summary>
        /// Shows the closed box: stripes and box grow in, then after the 0.3 yield the tap label
        /// appears and state becomes GIFT, which lets Update open the box. The routine then loops
        /// forever replaying the start sound every 1.933 until OpenGift or Clear destroys it.
        /// </summary>
        public IEnumerable AnimateGiftRoutine()
        {
            CameraRenderManager.Deactivate();
            //setup elements
            screen.gameObject.SetActive(true);

            if (tween != null) tween.destroy();

            MasterAudio.PlaySound("gift_menu_start");

            starBling.gameObject.SetActive(false);
            starBurst.gameObject.SetActive(false);
            // The star is hidden here and shown again only by OpenGiftRoutine.
            star.gameObject.SetActive(false);
            stripes.transform.localScale = Vector3.one * 2.5f;
            Color stripesColor = stripes.color;
            stripesColor.a = 0;
            stripes.color = stripesColor;

            //animate elements
            Go.to(stripes.transform,1.5f, new GoTweenConfig().scale(Vector3.one * 3.5f).setEaseType(GoEaseType.BackOut));
            stripesColor.a = 1;
            Go.to(stripes,1f, new GoTweenConfig().colorProp("color",stripesColor).setEaseType(GoEaseType.SineOut));
            boxAnimator.gameObject.SetActive(true);
            // The box holder grows from zero to 0.75, not to full scale.
            giftHolder.localScale = Vector3.zero;
            yield return 0.3f;
            Go.to(giftHolder, 0.8f, new GoTweenConfig().scale(Vector3.one * 0.75f).setEaseType(GoEaseType.BackOut));
            giftTapLabel.gameObject.SetActive(true);
            state = State.GIFT;

            yield return 1.2f;
            tween = Go.to (stripes.transform, 2f, new GoTweenConfig().scale (Vector3.one * 2.5f).setIterations (-1, GoLoopType.PingPong));
            yield return 0.725f;
            while(true)
            {
                MasterAudio.PlaySound("gift_menu_start");
                yield return 1.933f;
            }
        }

        /// <summary>
        /// Order matters: giftData must be drawn before the analytics event and GenerateGiftContent
        /// read it, and destroying the running gift routine stops its looping sound before the open
        /// sequence starts.
        /// </summary>
        public void OpenGift()
        {
            giftData = giveGift();
            if (isMysteryBox)
            {
                SendRewardCollectedEvent(false);
            }

            GenerateGiftContent();
            if (claimedReward != null)
            {
                claimedReward();
            }

            if(this.animateRoutineNode != null)
            {
                RoutineManager.Core.destroyRoutine(this.animateRoutineNode);
            }
            this.animateRoutineNode = RoutineManager.Core.startRoutine(OpenGiftRoutine());
        }

        /// <summary>
        /// Plays the box opening: triggers the Open animation, swaps the stripe loop for a wider
        /// one up to 4.5, bursts the star, then grows the gift content in and shows the buttons.
        /// </summary>
        public IEnumerable OpenGiftRoutine()
        {
            boxAnimator.SetTrigger("Open");
            giftTapLabel.gameObject.SetActive(false);
            MasterAudio.PlaySound("gift_open");

            if (tween != null) tween.destroy();
            tween = Go.to (stripes.transform, 2f, new GoTweenConfig().scale (Vector3.one * 4.5f).setIterations (-1, GoLoopType.PingPong));

            yield return 0.2f;
            starBurst.gameObject.SetActive(true);
            starBurst.Clear();
            starBurst.Play();

            yield return 0.15f;
            star.transform.localScale = Vector3.zero;
            star.gameObject.SetActive(true);
            Go.to(star.transform, 0.45f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.BackOut));
            yield return 0.2f;
            MasterAudio.PlaySound("gift_reveal_big");
            yield return 0.3f;
            giftContent.gameObject.SetActive(true);
            giftContent.transform.localScale = Vector3.zero;
            Go.to(giftContent.transform, 0.5f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.BackOut));
            // The double-reward panel appears only when an ad is ready at this moment; otherwise
            // the plain Cool button is shown.
            if (rewardedAds.IsAdReady())
            {
                SetTypeUI(State.GIFT_VIDEO_DOUBLE);
            } else
            {
                SetTypeUI(State.GIFT);
            }
            AnimateUI();
            starBling.gameObject.SetActive(true);
            starBling.Clear();
            starBling.Play();
            // The header is hidden here, after AnimateUI has started sliding it.
            header.gameObject.SetActive(false);

            yield return 1f;

            // The box is hidden once the reveal has played, leaving the gift content on screen.
            boxAnimator.gameObject.SetActive(false);
        }

        private void AnimateCharacter()
        {
            if(this.animateUnlockableRoutineNode != null)
            {
                RoutineManager.Core.destroyRoutine(this.animateUnlockableRoutineNode);
            }
            // Started from AnimateRoutine through unlockSpecificAnim.
            this.animateUnlockableRoutineNode = RoutineManager.Core.startRoutine(this.AnimateCharacterRoutine());
        }
        private IEnumerable AnimateCharacterRoutine()
        {
            MasterAudio.PlaySound("character_unlock_tap");

            previewModel.SetActive(true);
            previewModel.transform.localScale = Vector3.zero;
            Go.to(previewModel.transform, 0.6f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.SineOut));

            animator.SetTrigger("Run");
            // The int overload of Random.Range excludes its upper bound, so RunID is 0, 1, 2 or 3.
            animator.SetFloat("RunID", UnityEngine.Random.Range(0, 4));

            yield return 0.2f;
            
            IdleBreaker breakerScript = animator.gameObject.GetComponent<IdleBreaker>();
            breakerScript.PlayShowoffAnimation();

            MasterAudio.PlaySound("character_unlocked");

            yield return 1.4f;
            // The yields 0.2 and 1.4 give a total of 1.6 before taps can close the screen.
            state = State.CHARACTER;

        }
        /// <summary>
        /// Shared by powerup and currency unlocks.
        /// </summary>
        private void AnimatePowerup()
        {
            if(this.animateUnlockableRoutineNode != null)
            {
                RoutineManager.Core.destroyRoutine(this.animateUnlockableRoutineNode);
            }
            this.animateUnlockableRoutineNode = RoutineManager.Core.startRoutine(this.AnimatePowerupRoutine());
        }
        private IEnumerable AnimatePowerupRoutine()
        {
            yield return 0.2f;
            previewModel.SetActive(true);
            previewModel.transform.localScale = Vector3.zero;
            // Scales from zero to one after the 0.2 yield, so the preview pops in slightly after
            // the stripes begin.
            Go.to(previewModel.transform, 0.6f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.BackOut));
        }

        #endregion

        public enum State
        {
            NONE,
            CHARACTER,
            POWERUP,
            GIFT,
            REWARD,
            GIFT_VIDEO_DOUBLE,
        };
        /// <summary>
        /// Hides the name, both buttons and the video panel, then shows the set for the given type;
        /// NONE leaves all four hidden. POWERUP, GIFT and REWARD share name plus Cool, CHARACTER
        /// uses name plus Later, and GIFT_VIDEO_DOUBLE uses name plus the video panel.
        /// </summary>
        private void SetTypeUI(State type)
        {
            this.name.gameObject.SetActive(false);
            this.BTNCool.gameObject.SetActive(false);
            this.BTNLater.gameObject.SetActive(false);
            this.videoDoublePanel.gameObject.SetActive(false);
            if (type == State.CHARACTER)
            {
                this.BTNLater.gameObject.SetActive(true);
                this.name.gameObject.SetActive(true);
            }
            else if (type == State.POWERUP)
            {
                this.name.gameObject.SetActive(true);
                this.BTNCool.gameObject.SetActive(true);
            }
            else if (type == State.GIFT)
            {
                this.name.gameObject.SetActive(true);
                this.BTNCool.gameObject.SetActive(true);
            }
            else if (type == State.REWARD)
            {
                this.name.gameObject.SetActive(true);
                this.BTNCool.gameObject.SetActive(true);
            }
            else if (type == State.GIFT_VIDEO_DOUBLE)
            {
                this.name.gameObject.SetActive(true);
                this.videoDoublePanel.gameObject.SetActive(true);
            }
        }
        private void AnimateUI()
        {
            // The footer and name are delayed 0.4 and 0.6 so the three parts arrive in sequence
            // after the header.
            Go.to(footer,0.3f, new GoTweenConfig().localPosition(anchors[1].localPosition).setEaseType(GoEaseType.BackOut).setDelay(0.4f));
            Go.to(header,0.3f, new GoTweenConfig().localPosition(anchors[3].localPosition).setEaseType(GoEaseType.SineOut));
            Go.to(name.rectTransform,0.5f, new GoTweenConfig().localPosition(anchors[5].localPosition).setEaseType(GoEaseType.BackOut).setDelay(0.6f));
        }
        /// <summary>
        /// Snaps header, footer and name back to their start anchors so the next AnimateUI slides
        /// them in again.
        /// </summary>
        private void ResetUI()
        {
            footer.localPosition = anchors[0].localPosition;
            header.localPosition = anchors[2].localPosition;
            name.rectTransform.localPosition = anchors[4].localPosition;
        }

        /// <summary>
        /// Amount of the watched-video reward, set in OnRewardVideoSignal before CountDoubleRoutine
        /// starts.
        /// </summary>
        public int defaultGedValue;

        /// <summary>
        /// Counts the label up from the normal amount to twice it over 0.7 of accumulated
        /// Time.deltaTime, then sets the exact double. Items use their configured quantity as the
        /// normal amount. With 100, at counter 0.35 t is 0.5 and the label shows 150; it ends at
        /// 200. During the count the amount is printed without comma formatting.
        /// </summary>
        public IEnumerable CountDoubleRoutine(GameElementData reward)
        {
            reward.value = defaultGedValue;
            int currentAmount = 0;
            int normalAmount = reward.value;
            if(reward.type == GameElementType.Item)
            {
                var icd = itemConfigModel.GetItem(reward.key);
                normalAmount = icd.quantity;          
            }
            float countTime = 0.7f;
            float counter = 0;
            while (counter <= countTime)
            {
                float t = counter / countTime;
                currentAmount = normalAmount + (int)(normalAmount * t);
                textAmount = currentAmount + " ";
                name.text = textPrefix + textAmount + textSuffix;
                yield return null;
                counter += Time.deltaTime;
            }
            currentAmount = normalAmount * 2;
            name.text = textPrefix + currentAmount + " " + textSuffix;
        }

        /// <summary>
        /// Label parts written by GenerateGiftContent and reused by CountDoubleRoutine, so the
        /// counted label keeps the gift's prefix and currency name.
        /// </summary>
        private string textPrefix = "+";
        private string textAmount = "0";
        private string textSuffix = string.Empty;

        /// <summary>
        /// Destroyed in Clear and before each restart so two counts never write the label at once.
        /// </summary>
        private Routine countRoutine;

        //do a quick reskin to get a purple mystery box
        public void SetPurpleStyle()
        {
            background.color = purpleBackColor;
            stripes.color = purpleStripesColor;
            gradient.color = purpleGradientColor;
            glow.color = purpleGlowColor;
        }

        #region GIFTS

        /// <summary>
        /// Disabling the button blocks repeat requests while the ad is pending; the listener is
        /// removed again in OnRewardVideoSignal whatever the result.
        /// </summary>
        public void OnButtonDoubleRewardTap()
        {
            videoCoolBTN.interactable = false;
            rewardedAdResultSignal.AddListener(OnRewardVideoSignal);
            requestRewardedAdsSignal.Dispatch(giftData);
        }

        [Inject]
        public CollectGameElementsSignal collectGameElementsSignal { get; set;}

        [Inject]
        public InterstitialChecker interstitialChecker { get; set; } 

        /// <summary>
        /// On a watched video, logs the doubled reward, resets the interstitial play session count,
        /// pays the reward again through CollectGameElementsSignal and counts the label up. Watched
        /// or not, the listener is removed and the layout falls back to the plain Cool button.
        /// </summary>
        public void OnRewardVideoSignal(bool watched, GameElementData reward)
        {
            if (watched)
            {
                defaultGedValue = reward.value;
                //send deltadna event
                if (isMysteryBox)
                {
                    SendRewardCollectedEvent(true);
                }
                else
                {
                    // Outside the mystery box path the reward key is parsed as a currency name;
                    // Enum.Parse throws if it is not one.
                    Currency.Type currencyType = (Currency.Type)Enum.Parse(typeof(Currency.Type), reward.key);
                    if (currencyType == Currency.Type.HARD)
                    {
                        deltaDNAManagerEvents.RewardCollectedEvent("Gift", null, new VirtualCurrencyData[] {new VirtualCurrencyData(giftData.value, "EDGAR", "GRIND")}, true);
                    }
                    else
                    {
                        deltaDNAManagerEvents.RewardCollectedEvent("Gift", null, new VirtualCurrencyData[] {new VirtualCurrencyData(giftData.value, "COIN", "GRIND")}, true);
                    }
                }

                interstitialChecker.ResetPlaySessionCount();

                // The watched video pays the reward, a mystery box's or a gift's, once more.
                List<GameElementData> list = new List<GameElementData>();
                list.Add(reward);
                collectGameElementsSignal.Dispatch(list);

                if (countRoutine != null)
                {
                    RoutineManager.Core.destroyRoutine(countRoutine);
                }

                countRoutine = RoutineManager.Core.startRoutine(CountDoubleRoutine(reward));
            }

            rewardedAdResultSignal.RemoveListener(OnRewardVideoSignal);
            SetTypeUI(State.GIFT);
            
        }

        #endregion

        /// <summary>
        /// Reactivates camera rendering turned off by the animation routines, tears down routines
        /// and preview, destroys the screen, then runs UnlockService.UnlockItems and signals
        /// completion.
        /// </summary>
        private void OnButtonCloseUnlock()
        {
            CameraRenderManager.Activate();
            Clear();
            Destroy(this.gameObject);
            MasterAudio.PlaySound("menu_back");
            this.unlockService.UnlockItems();
            this.unlockScreenCompletedSignal.Dispatch();
        }
	}
}
