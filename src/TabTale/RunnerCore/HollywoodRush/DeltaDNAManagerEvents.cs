/*
 * Builds named analytics events for the game and passes each one to the injected analytics
 * service. Every public method follows the same path: clear the shared eventParams dictionary,
 * fill it with the call's arguments, balances read from currencystate and usually a user level
 * from playerStateModel, write a console line, then call LogEvent with the event name. Transaction
 * and reward methods also fill reusable nested dictionaries that describe what was received and
 * spent, and attach them under eventParams. All methods write into the same field instances, so
 * one call must finish before the next starts, and each call overwrites what the previous one
 * built.
 */
using UnityEngine;
using TabTale.Analytics;
using System.Collections.Generic;
using System.Collections;

namespace TabTale.RunnerCore.HollywoodRush
{
	/// <summary>
	/// Each public method sends exactly one event. Nothing here decides when an event happens, so
	/// the caller chooses the moment and passes in the run or purchase details.
	/// </summary>
	public class DeltaDNAManagerEvents
	{
		/// <summary>
		/// Top-level payload shared by every event method. Each method clears it first, so keys
		/// from the previous event never carry over into the next. It is the only object passed to
		/// LogEvent as the payload.
		/// </summary>
		IDictionary<string, object> eventParams = new Dictionary<string, object>();
		/// <summary>
		/// Holds rewardName and rewardProducts for the reward section. RewardCollectedEvent clears
		/// and reuses it, while FameLevelUp replaces it with a new instance. After a fame event
		/// this field therefore points at a different object than before.
		/// </summary>
		Dictionary<string, object> rewardParams = new Dictionary<string, object>();
		/// <summary>
		/// Products section of a collected reward. Only RewardCollectedEvent fills it, with an
		/// items array, a virtualCurrencies list, both or neither, depending on which inputs are
		/// non-null.
		/// </summary>
		Dictionary<string, object> rewardProductsParams = new Dictionary<string, object>();
		/// <summary>
		/// One-slot array that carries a single received item in the shape items[0]["item"] =
		/// itemParams. Slot 0 is replaced by a new dictionary on each use, which keeps the later
		/// Add call from meeting an existing "item" key.
		/// </summary>
		Dictionary<string, object>[] itemsParams = new Dictionary<string, object>[1];
		/// <summary>
		/// Amount, name and type of the single received item. TransactionEvent,
		/// RealMoneyItemTransactionEvenet, RealMoneyCurrencyPackTransactionEvent and FameLevelUp
		/// each clear and refill it.
		/// </summary>
		Dictionary<string, object> itemParams = new Dictionary<string, object>();
		Dictionary<string, object> realCurrencyParams = new Dictionary<string, object>();
		/// <summary>
		/// One-slot array for a received virtual currency, in the shape [0]["virtualCurrency"] =
		/// virtualCurrencieParams. RealMoneyTransactionEvent, RealMoneyCurrencyPackTransactionEvent
		/// and FameLevelUp use it, and each puts a fresh dictionary in slot 0 first.
		/// </summary>
		Dictionary<string, object>[] virtualCurrenciesParams = new Dictionary<string, object>[1];
		/// <summary>
		/// Amount, mapped name and type of the received virtual currency. It is cleared before each
		/// refill, so no key from an earlier event remains.
		/// </summary>
		Dictionary<string, object> virtualCurrencieParams = new Dictionary<string, object>();
		/// <summary>
		/// Received-products section. The transaction methods clear it before filling it.
		/// FameLevelUp writes both of its keys without clearing, and that gives the same result
		/// because items and virtualCurrencies are the only keys any method stores here.
		/// </summary>
		Dictionary<string, object> productsReceivedParams = new Dictionary<string, object>();
		/// <summary>
		/// Spent-products section. TransactionEvent puts virtualCurrencies in it, and the three
		/// real-money methods put realCurrency in it.
		/// </summary>
		Dictionary<string, object> productsSpentParams = new Dictionary<string, object>();

		Dictionary<string, object>[] itemsParams2 = new Dictionary<string, object>[1];
		Dictionary<string, object> itemParams2 = new Dictionary<string, object>();
		/// <summary>
		/// Amount and ISO symbol of real money spent. The three real-money transaction methods
		/// share it, and each clears it first.
		/// </summary>
		Dictionary<string, object> realCurrencyParams2 = new Dictionary<string, object>();
		/// <summary>
		/// Second one-slot currency array, used only for the spent side in TransactionEvent. A
		/// spent currency therefore never shares an instance with the received-currency array
		/// above.
		/// </summary>
		Dictionary<string, object>[] virtualCurrenciesParams2 = new Dictionary<string, object>[1];
		/// <summary>
		/// Amount, mapped name and type of the currency spent in TransactionEvent. It is cleared
		/// and refilled there on every call.
		/// </summary>
		Dictionary<string, object> virtualCurrencieParams2 = new Dictionary<string, object>();


		/// <summary>
		/// Receives every finished payload through LogEvent. Init also sets its Targets value.
		/// </summary>
		[Inject]
		public IAnalyticsService analyticsService
		{
			get;
			set;
		}

		/// <summary>
		/// Read for coinBalance (SOFT) and statueBalance (HARD) at the moment each event is built.
		/// The balances sent are the ones current at call time.
		/// </summary>
		[Inject]
		public CurrencyStateModel currencystate
		{
			get;
			set;
		}

		[Inject]
		public LevelStateModel levelStateModel
		{
			get;
			set;
		}

		[Inject]
		public MapConfigModel mapConfigModel
		{
			get;
			set;
		}

		/// <summary>
		/// Source of userLevel in most events, through IndexOfLastLevelFinish. GameStartedEvent,
		/// NewPlayeEvent and ClientDeviceEvent use fixed numbers instead, and
		/// AppsFlyerAttributionEvent sends no userLevel.
		/// </summary>
		[Inject]
		public PlayerStateModel playerStateModel
		{
			get;
			set;
		}
	
		/// <summary>
		/// Marked PostConstruct, so it runs once the injected properties are set. It uses
		/// analyticsService, which would still be null if it ran before injection.
		/// </summary>
		[PostConstruct]
		public void Init ()
		{
			Debug.LogWarning ("INIT DDNA");	
			// Targets is set to 4 only here. No other method here changes it, so every event below
			// is logged under that setting.
			analyticsService.Targets = 4L;
			// This clear only covers state before the first event, because every event method
			// clears again at its start.
			eventParams.Clear ();				
		}

		#region Analytics Events

		/// <summary>
		/// Sends gameStarted with the two live balances and clientVersion. Every other key gets a
		/// fixed value: literal strings, userLevel 2, platform 1985 and userXP 0.
		/// </summary>
		public void GameStartedEvent ()
		{
			eventParams.Clear ();
			eventParams ["androidRegistrationID"] = "testValue";
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			// GetCurrency(...).value is read once per currency type in each event. SOFT feeds
			// coinBalance and HARD feeds statueBalance in every method that sends balances.
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["dataVersion"] = "testValue";
			eventParams ["pushNotificationToken"] = "testValue";
			eventParams ["serverVersion"] = "testValue";
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = 2;
			eventParams ["userLocale"] = "testValue";
			eventParams ["userScore"] = "testValue";
			eventParams ["platform"] = 1985;
			eventParams ["userXP"] = 0;
		
			// The third LogEvent argument is true only for this event. Every other method passes
			// false.
			analyticsService.LogEvent ("gameStarted", eventParams, true);
		}

		/// <summary>
		/// Records the start of a mission attempt. The star thresholds, objectives, mission id and
		/// name go in as passed. baseMultiplier is a string and is sent unchanged.
		/// </summary>
		public void MissionStartedEvent (
			string characterChosen,
			bool isTutorial,
			string levelObjectivePrimary,
			string levelObjectiveSecondary,
			int levelObjectiveStarOne,
			int levelObjectiveStarTwo,
			int levelObjectiveStarThree,
			int initialLevelNumberOfStars,
			string missionID,
			string missionName,
			string baseMultiplier)
		{
			eventParams.Clear ();
			eventParams ["characterChosen"] = characterChosen;
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["isTutorial"] = isTutorial;
			eventParams ["levelObjectivePrimary"] = levelObjectivePrimary;
			eventParams ["levelObjectiveSecondary"] = levelObjectiveSecondary;
			eventParams ["levelObjectiveStarOne"] = levelObjectiveStarOne;
			eventParams ["levelObjectiveStarThree"] = levelObjectiveStarThree;
			eventParams ["levelObjectiveStarTwo"] = levelObjectiveStarTwo;
			// The parameter and the key have different names: initialLevelNumberOfStars is sent as
			// levelStars.
			eventParams ["levelStars"] = initialLevelNumberOfStars;
			eventParams ["missionID"] = missionID;
			eventParams ["missionName"] = missionName;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			// userLevel is whatever IndexOfLastLevelFinish returns at call time, not a value the
			// caller passes in.
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;
			eventParams ["baseMultiplier"] = baseMultiplier;
		
			// Console output only. The payload sent below is eventParams, not this string, so
			// changes here do not affect analytics.
			Debug.LogWarning ("missionStarted DDNA params : " +
			"characterChosen " + characterChosen + "  " +
			"isTutorial " + isTutorial + "  " +
			"levelObjectivePrimary " + levelObjectivePrimary + "  " +
			"levelObjectiveSecondary " + levelObjectiveSecondary + "  " +
			"levelObjectiveStarOne " + levelObjectiveStarOne + "  " +
			"levelObjectiveStarTwo " + levelObjectiveStarTwo + "  " +
			"levelObjectiveStarThree" + levelObjectiveStarThree + "  " +
			"initialLevelNumberOfStars" + initialLevelNumberOfStars + "  " +
			"missionID" + missionID  + "  " +
			"missionName" + missionName
			);

			analyticsService.LogEvent ("missionStarted", eventParams, false);
		}
	
		/// <summary>
		/// Records a finished mission, with run results added to the mission-start fields. Several
		/// arguments are renamed: numberOfRevivesInThisAttempt becomes revive, lengthOfPlayerRun
		/// becomes score, edgardCollectedInThisRun becomes statuesCollected and
		/// numberStarsWonInThisAttempt becomes levelStarsWon.
		/// </summary>
		public void MissionCompletedEvent
		(
			string characterChosen,
			int coinsCollectedInThisRun,
			bool isTutorial,
			string levelObjectivePrimary,
			string levelObjectiveSecondary,
			int levelObjectiveStarOne,
			int levelObjectiveStarTwo,
			int levelObjectiveStarThree,
			int initialLevelNumberOfStars,
			int numberStarsWonInThisAttempt,
			string missionID,
			string missionName,
			int numberOfRevivesInThisAttempt,
			int virtualCurrencyAmount,
			string virtualCurrencyName,
			string virtualCurrencyType,
			bool watchedRV,
			int lengthOfPlayerRun,
			int edgardCollectedInThisRun,
			int objectiveScore,
			string deathSegment,
			string baseMultiplier
		)
		{
			eventParams.Clear ();
			eventParams ["characterChosen"] = characterChosen;
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["coinsCollected"] = coinsCollectedInThisRun;
			eventParams ["isTutorial"] = isTutorial;
			eventParams ["levelObjectivePrimary"] = levelObjectivePrimary;
			eventParams ["levelObjectiveSecondary"] = levelObjectiveSecondary;
			eventParams ["levelObjectiveStarOne"] = levelObjectiveStarOne;
			eventParams ["levelObjectiveStarThree"] = levelObjectiveStarThree;
			eventParams ["levelObjectiveStarTwo"] = levelObjectiveStarTwo;
			eventParams ["levelStars"] = initialLevelNumberOfStars;
			eventParams ["levelStarsWon"] = numberStarsWonInThisAttempt;
			eventParams ["missionID"] = missionID;
			eventParams ["missionName"] = missionName;
			eventParams ["revive"] = numberOfRevivesInThisAttempt;
			eventParams ["objectiveScore"] = objectiveScore;
			// watchedRV is sent as its ToString text, "True" or "False". isTutorial above is
			// stored as a bool instead.
			eventParams ["rvRevive"] = watchedRV.ToString ();
			eventParams ["score"] = lengthOfPlayerRun;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["statuesCollected"] = edgardCollectedInThisRun;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;
			eventParams ["deathSegment"] = deathSegment;
			eventParams ["baseMultiplier"] = baseMultiplier;
			// The format string uses indexes 0 to 20, matching the 21 arguments after it in order.
			// A new field needs both a new {n} and an argument in the same position, and a
			// placeholder without a matching argument throws FormatException.
			Debug.LogWarningFormat(
				"missionCompleted DDNA params : " +
				"characterChosen = {0}," +
				"coinsCollectedInThisRun = {1}," +
				"isTutorial = {2}," +
				"levelObjectivePrimary = {3}," +
				"levelObjectiveSecondary = {4}," +
				"levelObjectiveStarOne = {5}," +
				"levelObjectiveStarTwo = {6}," +
				"levelObjectiveStarThree = {7}," +
				"initialLevelNumberOfStars = {8}," +
				"numberStarsWonInThisAttempt = {9}," +
				"missionID = {10}," +
				"missionName = {11}," +
				"numberOfRevivesInThisAttempt = {12}, " +
				"virtualCurrencyAmount = {13}," +
				"virtualCurrencyName = {14}," +
				"virtualCurrencyType = {15}," +
				"watchedRV = {16}," +
				"lengthOfPlayerRun = {17}," +
				"edgardCollectedInThisRun = {18}, " +
				"objectiveScore = {19}, " +
				"deathSegment = {20}",
				characterChosen,
				coinsCollectedInThisRun,
				isTutorial,
				levelObjectivePrimary,
				levelObjectiveSecondary,
				levelObjectiveStarOne,
				levelObjectiveStarTwo,
				levelObjectiveStarThree,
				initialLevelNumberOfStars,
				numberStarsWonInThisAttempt,
				missionID,
				missionName,
				numberOfRevivesInThisAttempt,
				virtualCurrencyAmount,
				virtualCurrencyName,
				virtualCurrencyType,
				watchedRV,
				lengthOfPlayerRun,
				edgardCollectedInThisRun,
				objectiveScore,
				deathSegment
			);

			analyticsService.LogEvent ("missionCompleted", eventParams, false);
		}

		/// <summary>
		/// Same payload as MissionCompletedEvent without levelStarsWon, plus terminationReason,
		/// which is stored as the string the caller passes.
		/// </summary>
		public void MissionFailedEvent 
		( 
			string characterChosen,
			int coinsCollectedInThisRun,
			bool isTutorial,
			string levelObjectivePrimary,
			string levelObjectiveSecondary,
			int levelObjectiveStarOne,
			int levelObjectiveStarTwo,
			int levelObjectiveStarThree,
			int initialLevelNumberOfStars,
			string missionID,
			string missionName,
			int numberOfRevivesInThisAttempt,
			bool watchedRV,
			int lengthOfPlayerRun,
			int edgardCollectedInThisRun,
			string terminationReason,
			int objectiveScore,
			string deathSegment,
			string baseMultiplier
		)
		{
			eventParams.Clear ();
			eventParams ["characterChosen"] = characterChosen;
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["coinsCollected"] = coinsCollectedInThisRun;
			eventParams ["isTutorial"] = isTutorial;
			eventParams ["levelObjectivePrimary"] = levelObjectivePrimary;
			eventParams ["levelObjectiveSecondary"] = levelObjectiveSecondary;
			eventParams ["levelObjectiveStarOne"] = levelObjectiveStarOne;
			eventParams ["levelObjectiveStarThree"] = levelObjectiveStarThree;
			eventParams ["levelObjectiveStarTwo"] = levelObjectiveStarTwo;
			eventParams ["levelStars"] = initialLevelNumberOfStars;
			eventParams ["missionID"] = missionID;
			eventParams ["missionName"] = missionName;
			eventParams ["revive"] = numberOfRevivesInThisAttempt;
			// As in the completed event, rvRevive is the string form of watchedRV, not a bool.
			eventParams ["rvRevive"] = watchedRV.ToString ();
			eventParams ["score"] = lengthOfPlayerRun;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["statuesCollected"] = edgardCollectedInThisRun;
			eventParams ["terminationReason"] = terminationReason;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;
			eventParams ["objectiveScore"] = objectiveScore;
			eventParams ["deathSegment"] = deathSegment;
			eventParams ["baseMultiplier"] = baseMultiplier;
			Debug.LogWarning ("missionFailed DDNA params : " +
			"characterChosen = " + characterChosen +
			"  coinsCollectedInThisRun = " + coinsCollectedInThisRun +
			"  isTutorial = " + isTutorial +
			"  levelObjectivePrimary = " + levelObjectivePrimary +
			"  levelObjectiveSecondary = " + levelObjectiveSecondary +
			"  levelObjectiveStarOne = " + levelObjectiveStarOne +
			"  levelObjectiveStarTwo = " + levelObjectiveStarTwo +
			"  levelObjectiveStarThree = " + levelObjectiveStarThree +
			"  initialLevelNumberOfStars = " + initialLevelNumberOfStars +
			"  missionID = " + missionID  +
			"  missionName = " + missionName +
			"  numberOfRevivesInThisAttempt = " + numberOfRevivesInThisAttempt +
			"  watchedRV = " + watchedRV +
			"  lengthOfPlayerRun = " + lengthOfPlayerRun +
			"  edgardCollectedInThisRun = " + edgardCollectedInThisRun +
			"  terminationReason = " + terminationReason +
			"  objectiveScore = " + objectiveScore + 
			" deathSegment = " + deathSegment
			);

			analyticsService.LogEvent ("missionFailed", eventParams, false);
		}
	
		/// <summary>
		/// Like MissionFailedEvent without coinsCollected and deathSegment. userScore is 1 here,
		/// while the completed and failed events send 0.
		/// </summary>
		public void MissionAbandonedEvent
		(
			string characterChosen,
			bool isTutorial,
			string levelObjectivePrimary,
			string levelObjectiveSecondary,
			int levelObjectiveStarOne,
			int levelObjectiveStarTwo,
			int levelObjectiveStarThree,
			int initialLevelNumberOfStars,
			string missionID,
			string missionName,
			int numberOfRevivesInThisAttempt,
			bool watchedRV,
			int lengthOfPlayerRun,
			int edgardCollectedInThisRun,
			string terminationReason,
			int objectiveScore,
			string baseMultiplier
		)
		{
			eventParams.Clear ();
			eventParams ["characterChosen"] = characterChosen;
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["isTutorial"] = isTutorial;
			eventParams ["levelObjectivePrimary"] = levelObjectivePrimary;
			eventParams ["levelObjectiveSecondary"] = levelObjectiveSecondary;
			eventParams ["levelObjectiveStarOne"] = levelObjectiveStarOne;
			eventParams ["levelObjectiveStarThree"] = levelObjectiveStarThree;
			eventParams ["levelObjectiveStarTwo"] = levelObjectiveStarTwo;
			eventParams ["levelStars"] = initialLevelNumberOfStars;
			eventParams ["missionID"] = missionID;
			eventParams ["missionName"] = missionName;
			eventParams ["revive"] = numberOfRevivesInThisAttempt;
			eventParams ["rvRevive"] = watchedRV.ToString ();
			eventParams ["score"] = lengthOfPlayerRun;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["statuesCollected"] = edgardCollectedInThisRun;
			eventParams ["terminationReason"] = terminationReason;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 1;
			eventParams ["userXP"] = 0;
			eventParams ["objectiveScore"] = objectiveScore;
			eventParams ["baseMultiplier"] = baseMultiplier;
			Debug.LogWarning ("missionAbandoned DDNA params : " +
			"characterChosen = " + characterChosen +
			"  isTutorial = " + isTutorial +
			"  levelObjectivePrimary = " + levelObjectivePrimary +
			"  levelObjectiveSecondary = " + levelObjectiveSecondary +
			"  levelObjectiveStarOne = " + levelObjectiveStarOne +
			"  levelObjectiveStarTwo = " + levelObjectiveStarTwo +
			"  levelObjectiveStarThree = " + levelObjectiveStarThree +
			"  initialLevelNumberOfStars = " + initialLevelNumberOfStars +
			"  missionID = " + missionID  +
			"  missionName = " + missionName +
			"  numberOfRevivesInThisAttempt = " + numberOfRevivesInThisAttempt +
			"  watchedRV = " + watchedRV +
			"  lengthOfPlayerRun = " + lengthOfPlayerRun +
			"  edgardCollectedInThisRun = " + edgardCollectedInThisRun +
			"  terminationReason = " + terminationReason +
			"  objectiveScore = " + objectiveScore
			);
		
			analyticsService.LogEvent ("missionAbandoned", eventParams, false);
		}
	
		/// <summary>
		/// Sends newPlayer built almost entirely from fixed values. Only clientVersion and the two
		/// balances come from live state, and userLevel and userScore are fixed at 1 instead of
		/// being read from playerStateModel.
		/// </summary>
		public void NewPlayeEvent ()
		{
			eventParams.Clear ();
			eventParams ["acquisitionChannel"] = "testValue";
			eventParams ["birthYear"] = 2000;
			eventParams ["campaign"] = "testValue";
			eventParams ["campaignInstance"] = "testValue";
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["email"] = "testValue";
			eventParams ["gender"] = "testValue";
			eventParams ["ipAddress"] = "testValue";
			eventParams ["referrer"] = "testValue";
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["uniqueTracking"] = "testValue";
			eventParams ["userCountry"] = "testValue";
			eventParams ["userLevel"] = 1;
			eventParams ["userScore"] = 1;
			eventParams ["userXP"] = 0;
		
			analyticsService.LogEvent ("newPlayer", eventParams, false);
		}
	
		/// <summary>
		/// Same pattern as NewPlayeEvent: the device fields are literal strings, browserVersion is
		/// the integer 2000, and only clientVersion and the balances are live.
		/// </summary>
		public void ClientDeviceEvent ()
		{
			eventParams.Clear ();
			eventParams ["browserName"] = "testValue";
			eventParams ["browserVersion"] = 2000;
			eventParams ["clientVersion"] =  BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["deviceName"] = "testValue";
			eventParams ["deviceType"] = "testValue";
			eventParams ["hardwareVersion"] = "testValue";
			eventParams ["manufacturer"] = "testValue";
			eventParams ["operatingSystem"] = "testValue";
			eventParams ["operatingSystemVersion"] = "testValue";
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["timezoneOffset"] = "testValue";
			eventParams ["userLanguage"] = "testValue";
			eventParams ["userLevel"] = 1;
			eventParams ["userScore"] = 1;
			eventParams ["userXP"] = 0;
		
			analyticsService.LogEvent ("clientDevice", eventParams, false);
		}
	
		/// <summary>
		/// Sends gameEnded with just the common fields: version, both balances, the current
		/// userLevel, and zero score and XP.
		/// </summary>
		public void GameEndedEvent ()
		{
			Debug.LogWarning ("END DDNA");
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;
		
			analyticsService.LogEvent ("gameEnded", eventParams, false);
		}

		#region Trasactions

		/// <summary>
		/// Records a purchase paid with virtual currency. The received side is one item under
		/// productsReceived.items[0].item, and the spent side is one currency under
		/// productsSpent.virtualCurrencies[0].virtualCurrency. Both nested structures are field
		/// instances that other transaction methods reuse, so their contents change when the next
		/// transaction event is built.
		/// </summary>
		public void TransactionEvent(string idItem,
		                             int reciveItemAmount, string reciveItemName, string reciveItemType,
		                             int spentCurrencyAmount, string spentCurrencyName, string spentCurrencyType,
		                             string whatAreWeBuying, string transactionType)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["productID"] = idItem;
			// Clearing drops any virtualCurrencies key that an earlier real-money call left here,
			// so this event carries only items on the received side.
			productsReceivedParams.Clear ();
			// A new dictionary goes into slot 0 before Add. Reusing the old one would throw
			// ArgumentException on the second call, because it would already hold the key "item".
			itemsParams[0] = new Dictionary<string, object>();
			itemParams.Clear ();
			itemParams ["itemAmount"] = reciveItemAmount;
			itemParams ["itemName"] = reciveItemName;
			itemParams ["itemType"] = reciveItemType;
			itemsParams[0].Add("item", itemParams);
			// productsReceived.items holds the array itself, so the payload carries the one-slot
			// array whose slot 0 was just replaced.
			productsReceivedParams ["items"] = itemsParams;
			eventParams ["productsReceived"] = productsReceivedParams;
			
			// Clearing removes a realCurrency key left by a real-money event, so only
			// virtualCurrencies describes what was spent.
			productsSpentParams.Clear ();
			virtualCurrenciesParams2[0] = new Dictionary<string, object>();
			virtualCurrencieParams2.Clear ();
			virtualCurrencieParams2 ["virtualCurrencyAmount"] = spentCurrencyAmount;
			// Name mapping: only the exact string "SOFT" becomes "COIN". Any other value becomes
			// "EDGAR", including "HARD", a different case such as "soft", or null. The type
			// argument is passed through unchanged.
			virtualCurrencieParams2 ["virtualCurrencyName"] = (spentCurrencyName == "SOFT" ? "COIN" : "EDGAR");
			virtualCurrencieParams2 ["virtualCurrencyType"] = spentCurrencyType;

			virtualCurrenciesParams2[0].Add("virtualCurrency", virtualCurrencieParams2);
			productsSpentParams ["virtualCurrencies"] = virtualCurrenciesParams2;
			eventParams ["productsSpent"] = productsSpentParams;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["transactionName"] = whatAreWeBuying;
			eventParams ["transactionType"] = transactionType;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();		
			eventParams ["userScore"] = 1;
			eventParams ["userXP"] = 0;

			// The logged name uses the same mapping as the payload, so the console shows COIN or
			// EDGAR rather than the raw argument.
			Debug.LogWarning ("transaction DDNA params : idItem = " + idItem +
			" reciveItemAmount = " + reciveItemAmount +
			" reciveItemName = " + reciveItemName +
			" reciveItemType = " + reciveItemType +
			" spentCurrencyAmount = " + spentCurrencyAmount +
			" spentCurrencyName = " + (spentCurrencyName == "SOFT" ? "COIN" : "EDGAR") +
			" spentCurrencyType = " + spentCurrencyType +
			" whatAreWeBuying = " + whatAreWeBuying +
			" transactionType = " + transactionType
			);

			analyticsService.LogEvent ("transaction", eventParams, false);		
		}

		/// <summary>
		/// Records an item bought with real money. The received side matches TransactionEvent. The
		/// spent side is a single realCurrency entry with amount and ISO symbol, and the receipt
		/// and a store-specific id are added at the top level.
		/// </summary>
		public void RealMoneyItemTransactionEvenet(string idItem, 
		                                           int reciveItemAmount, string reciveItemName, string reciveItemType,
		                                           int realMoneyAmount, string realMoneyIsoSymbol, string whatAreWeBuying, 
		                                           string transactionType, string transactionReceipt,string transacionId)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["productID"] = idItem;
			productsReceivedParams.Clear ();
			itemsParams[0] = new Dictionary<string, object>();
			itemParams.Clear ();
			itemParams ["itemAmount"] = reciveItemAmount;
			itemParams ["itemName"] = reciveItemName;
			itemParams ["itemType"] = reciveItemType;
			itemsParams[0].Add("item", itemParams);
			productsReceivedParams ["items"] = itemsParams;
			eventParams ["productsReceived"] = productsReceivedParams;
			
			productsSpentParams.Clear ();
			realCurrencyParams2.Clear ();
			// realMoneyAmount is sent as the integer the caller passes, with no conversion here.
			realCurrencyParams2 ["realCurrencyAmount"] = realMoneyAmount;
			realCurrencyParams2 ["realCurrencyType"] = realMoneyIsoSymbol;
			productsSpentParams ["realCurrency"] = realCurrencyParams2;
			eventParams ["productsSpent"] = productsSpentParams;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["transactionName"] = whatAreWeBuying;
			eventParams ["transactionType"] = transactionType;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();		
			eventParams ["userScore"] = 1;
			eventParams ["userXP"] = 0;		
			eventParams ["transactionReceipt"] = transactionReceipt;
			// The store label follows the running platform. On Android it sends GOOGLE and stores
			// transacionId under transactionReceiptSignature. On every other platform, the editor
			// included, it sends APPLE and stores it under transactionID, so a payload has only
			// one of those two keys.
			if (Application.platform == RuntimePlatform.Android) 
			{
				eventParams ["transactionServer"] = "GOOGLE";
				eventParams ["transactionReceiptSignature"] = transacionId;
			}
			else 
			{
				eventParams ["transactionServer"] = "APPLE";
				eventParams ["transactionID"] = transacionId;
			}
			
			Debug.LogWarning ("transaction DDNA params : idItem = " + idItem +
			                  " reciveItemAmount = " + reciveItemAmount +
			                  " reciveItemName = " + reciveItemName + " reciveItemType = " + reciveItemType +
			                  " realMoneyAmount = " + realMoneyAmount +
			                  " realMoneyIsoSymbol = " + realMoneyIsoSymbol +
			                  " whatAreWeBuying = " + whatAreWeBuying +
			                  " transactionType = " + transactionType
			                  );
			
			analyticsService.LogEvent ("transaction", eventParams, false);		
		}

		/// <summary>
		/// Records a currency pack bought with real money. The received side is one virtualCurrency
		/// entry instead of an item. The spent side and the receipt handling are the same as in
		/// RealMoneyItemTransactionEvenet.
		/// </summary>
		public void RealMoneyTransactionEvent(string idItem,
		                              int reciveCurrencyAmount, string reciveCurrencyName, string reciveCurrencyType,
		                              int realMoneyAmount, string realMoneyIsoSymbol, string whatAreWeBuying, 
		                              string transactionType, string transactionReceipt, string transacionId)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["productID"] = idItem;
			// Clearing removes an items key left by earlier item purchases, so only
			// virtualCurrencies describes what was received.
			productsReceivedParams.Clear ();
			virtualCurrenciesParams[0] = new Dictionary<string, object>();
			virtualCurrencieParams.Clear ();
			virtualCurrencieParams ["virtualCurrencyAmount"] = reciveCurrencyAmount;
			// Example: reciveCurrencyName "SOFT" with reciveCurrencyAmount 500 is sent as
			// virtualCurrencyName COIN and virtualCurrencyAmount 500, and "HARD" would be sent as
			// EDGAR.
			virtualCurrencieParams ["virtualCurrencyName"] = (reciveCurrencyName == "SOFT" ? "COIN" : "EDGAR");
			virtualCurrencieParams ["virtualCurrencyType"] = reciveCurrencyType;

			virtualCurrenciesParams[0].Add("virtualCurrency", virtualCurrencieParams);
			productsReceivedParams ["virtualCurrencies"] = virtualCurrenciesParams;
			eventParams ["productsReceived"] = productsReceivedParams;
			
			productsSpentParams.Clear ();
			realCurrencyParams2.Clear ();
			realCurrencyParams2 ["realCurrencyAmount"] = realMoneyAmount;
			realCurrencyParams2 ["realCurrencyType"] = realMoneyIsoSymbol;
			productsSpentParams ["realCurrency"] = realCurrencyParams2;
			eventParams ["productsSpent"] = productsSpentParams;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["transactionName"] = whatAreWeBuying;
			eventParams ["transactionType"] = transactionType;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();		
			eventParams ["userScore"] = 1;
			eventParams ["userXP"] = 0;
			eventParams ["transactionReceipt"] = transactionReceipt;
			if (Application.platform == RuntimePlatform.Android) 
			{
				eventParams ["transactionServer"] = "GOOGLE";
				eventParams ["transactionReceiptSignature"] = transacionId;
			}
			else 
			{
				eventParams ["transactionServer"] = "APPLE";
				eventParams ["transactionID"] = transacionId;
			}
			
			Debug.LogWarning ("transaction DDNA params : idItem = " + idItem +
			                  " reciveCurrencyAmount = " + reciveCurrencyAmount +
			                  " reciveCurrencyName = " + (reciveCurrencyName == "SOFT" ? "COIN" : "EDGAR") +
			                  " reciveCurrencyType = " + reciveCurrencyType +
			                  " realMoneyAmount = " + realMoneyAmount +
			                  " realMoneyIsoSymbol = " + realMoneyIsoSymbol +
			                  " whatAreWeBuying = " + whatAreWeBuying +
			                  " transactionType = " + transactionType
			                  );
			
			analyticsService.LogEvent ("transaction", eventParams, false);		
		}

		/// <summary>
		/// Records a pack that gives two currencies for real money. The first currency is written
		/// as an item (items[0].item) and the second as a virtualCurrency entry, both under
		/// productsReceived. Unlike the other two real-money methods, it sends no receipt, store
		/// label or transaction id.
		/// </summary>
		public void RealMoneyCurrencyPackTransactionEvent(string idItem, 
		                                                  int reciveCurrency0Amount, string reciveCurrency0Name, string reciveCurrency0Type,
		                                                  int reciveCurrency1Amount, string reciveCurrency1Name, string reciveCurrency1Type,  
		                                                  int realMoneyAmount, string realMoneyIsoSymbol, string whatAreWeBuying, string transactionType)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["productID"] = idItem;
			productsReceivedParams.Clear ();
			itemsParams[0] = new Dictionary<string, object>();
			itemParams.Clear ();
			itemParams ["itemAmount"] = reciveCurrency0Amount;
			// The first currency's name is mapped SOFT to COIN and anything else to EDGAR, even
			// though it sits in an item slot.
			itemParams ["itemName"] = (reciveCurrency0Name == "SOFT" ? "COIN" : "EDGAR");
			itemParams ["itemType"] = reciveCurrency0Type;
			itemsParams[0].Add("item", itemParams);
		
			virtualCurrenciesParams[0] = new Dictionary<string, object>();
			virtualCurrencieParams.Clear ();
			virtualCurrencieParams ["virtualCurrencyAmount"] = reciveCurrency1Amount;
			virtualCurrencieParams ["virtualCurrencyName"] = (reciveCurrency1Name == "SOFT" ? "COIN" : "EDGAR");
			virtualCurrencieParams ["virtualCurrencyType"] = reciveCurrency1Type;
		
			// Slot 0 was replaced two lines above, so this Add cannot meet an existing
			// "virtualCurrency" key.
			virtualCurrenciesParams[0].Add("virtualCurrency", virtualCurrencieParams);
			productsReceivedParams ["items"] = itemsParams;
			productsReceivedParams ["virtualCurrencies"] = virtualCurrenciesParams;
			eventParams ["productsReceived"] = productsReceivedParams;
						
			productsSpentParams.Clear ();
			realCurrencyParams2.Clear ();
			realCurrencyParams2 ["realCurrencyAmount"] = realMoneyAmount;
			realCurrencyParams2 ["realCurrencyType"] = realMoneyIsoSymbol;
			productsSpentParams ["realCurrency"] = realCurrencyParams2;
			eventParams ["productsSpent"] = productsSpentParams;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["transactionName"] = whatAreWeBuying;
			eventParams ["transactionType"] = transactionType;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();		
			eventParams ["userScore"] = 1;
			eventParams ["userXP"] = 0;
			
			Debug.LogWarning ("transaction DDNA params : idItem = " + idItem +
			                  " reciveItemAmount = " + reciveCurrency0Amount +
			                  " reciveItemName = " + (reciveCurrency0Name == "SOFT" ? "COIN" : "EDGAR") +
			                  " reciveItemType = " + reciveCurrency0Type +
			                  " reciveCurrencyAmount = " + reciveCurrency1Amount +
			                  " reciveCurrencyName = " + (reciveCurrency1Name == "SOFT" ? "COIN" : "EDGAR") +
			                  " reciveCurrencyType = " + reciveCurrency1Type +
			                  " realMoneyAmount = " + realMoneyAmount +
			                  " realMoneyIsoSymbol = " + realMoneyIsoSymbol +
			                  " whatAreWeBuying = " + whatAreWeBuying +
			                  " transactionType = " + transactionType
			                  );
			
			analyticsService.LogEvent ("transaction", eventParams, false);		
		}
		
		#endregion

		/// <summary>
		/// Sends shopEntered with the four caller strings stored unchanged, plus the common
		/// version, balance, level, score and XP fields.
		/// </summary>
		public void ShopEnteredEvent(string shopID, string shopName, string shopType, string storeEnteredSource)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["shopID"] = shopID;
			eventParams ["shopName"] = shopName;
			eventParams ["shopType"] = shopType;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["storeEnteredSource"] = storeEnteredSource;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();		
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;

			Debug.LogWarning ("shopEntered DDNA params : shopID = " + shopID +
			" shopName = " + shopName +
			" shopType = " + shopType +
			" storeEnteredSource = " + storeEnteredSource
			);

			analyticsService.LogEvent ("shopEntered", eventParams, false);
		}

		/// <summary>
		/// Records a reward with any number of items and virtual currencies. Unlike the transaction
		/// methods, it builds fresh dictionaries for each entry, so there is no one-slot limit and
		/// entries share no instances. A null array leaves its key out entirely, while an empty
		/// array sends an empty collection.
		/// </summary>
		public void RewardCollectedEvent(string rewardName, TransactionItemData[] items, VirtualCurrencyData[] virtualCurrencies, bool rewardIsDoubled = false)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			rewardParams.Clear ();
			rewardParams ["rewardName"] = rewardName;

			// Clearing is needed here because the items and virtualCurrencies keys are each set
			// only when their input is non-null. Without it, a key from the previous reward would
			// be sent again.
			rewardProductsParams.Clear (); 

			if (items != null) {
				// The array length equals items.Length, and each slot gets its own {"item": {...}}
				// pair. For example, two items give items[0].item and items[1].item.
				Dictionary<string, object>[] itemsArray = new Dictionary<string, object>[items.Length];

				int itemIndex = 0;
				for (int i = 0, max = items.Length; i < max; i++) {
					TransactionItemData item = items [i];
					var itemValue = new Dictionary<string, object> ();

					// Capacity 3 matches the three keys added. Add cannot hit a duplicate because
					// this dictionary is new on each pass.
					var itemData = new Dictionary<string, object>(3);
					itemData.Add ("itemAmount", item.itemAmount);
					itemData.Add ("itemName", item.itemName);
					itemData.Add ("itemType", item.itemType);

					itemValue.Add ("item", itemData);

					itemsArray[itemIndex] = itemValue;
					itemIndex++;
				}
				rewardProductsParams ["items"] = itemsArray;
				// Calling ToString on an array prints its type name, not its contents, so this
				// line only shows that items were present.
				Debug.LogWarning (items.ToString ());
			}

			if (virtualCurrencies != null) {
				// Currencies go into a List, not an array, so the virtualCurrencies value has a
				// different runtime type from items even though both hold dictionaries of the same
				// shape.
				var virtualCurrenciesArray = new List<Dictionary<string, object>>();

				int currencyIndex = 0;
				foreach(VirtualCurrencyData currency in virtualCurrencies) {
					var currencyValue = new Dictionary<string, object> ();

					var currencyData = new Dictionary<string, object>(3);
					currencyData.Add ("virtualCurrencyAmount", currency.virtualCurrencyAmount);
					currencyData.Add ("virtualCurrencyName", currency.virtualCurrencyName);
					currencyData.Add ("virtualCurrencyType", currency.virtualCurrencyType);

					currencyValue.Add ("virtualCurrency", currencyData);

					virtualCurrenciesArray.Add(currencyValue);
					currencyIndex++;
				}

				rewardProductsParams ["virtualCurrencies"] = virtualCurrenciesArray;
				Debug.LogWarning (virtualCurrencies.ToString ());
			}

			// Both sections are built before they are attached. The final shape is
			// reward.rewardName plus reward.rewardProducts.items and/or
			// reward.rewardProducts.virtualCurrencies.
			rewardParams ["rewardProducts"] = rewardProductsParams;
			eventParams ["reward"] = rewardParams;

			// rvDoubleReward is stored as a bool, unlike rvRevive in the mission events, which is
			// a string.
			eventParams ["rvDoubleReward"] = rewardIsDoubled;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;
			
			// The log prints only top-level keys. The reward value is a Dictionary whose ToString
			// gives its type name, so the nested reward contents do not appear in the console.
			string log = "RewardCollectedEvent:";
			foreach(KeyValuePair<string, object> kvp in eventParams)
			log += string.Format("\n{0} : {1}", kvp.Key.ToString(), kvp.Value.ToString());
			Debug.Log(log);
			analyticsService.LogEvent ("rewardCollected", eventParams, false);
		}

		/// <summary>
		/// Sends itemActioned. whichAction is stored under action and itemId under itemID, and the
		/// other two strings are stored unchanged.
		/// </summary>
		public void ItemActionedEvent(string whichAction, string itemId, string itemName, string itemType)
		{
			eventParams.Clear ();
			eventParams ["action"] = whichAction;
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["itemID"] = itemId;
			eventParams ["itemName"] = itemName;
			eventParams ["itemType"] = itemType;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;

			Debug.LogWarning ("itemActioned DDNA params : whichAction = " + whichAction +
			" itemId = " + itemId +
			" itemName = " + itemName +
			" itemType = " + itemType
			);

			analyticsService.LogEvent ("itemActioned", eventParams, false);
		}

		/// <summary>
		/// Sends only the common fields. The event name rateGameImpression is the only thing that
		/// sets it apart.
		/// </summary>
		public void RateGameImpressionEvent()
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();		
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;

			Debug.LogWarning ("rateGameImpression DDNA ");

			analyticsService.LogEvent ("rateGameImpression", eventParams, false);
		}

		/// <summary>
		/// rateStatus is sent unchanged. No set of allowed values is checked here.
		/// </summary>
		public void RateGameEvent(string rateStatus)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["rateStatus"] = rateStatus;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();		
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;

			Debug.LogWarning ("rateGame DDNA : rateStatus = " + rateStatus
			);

			analyticsService.LogEvent ("rateGame", eventParams, false);		
		}


		/// <summary>
		/// Records a button click. UIAction and UIType are fixed to CLICK and BUTTON, the location
		/// defaults to TTShop-Store when shopName is omitted, and itemName becomes UIName. Unlike
		/// most events, it sends no userScore or userXP.
		/// </summary>
		public void UIInteractionEvent(string itemName, string shopName = "TTShop-Store")
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["UIAction"] = "CLICK";
			eventParams ["UILocation"] = shopName;
			eventParams ["UIName"] = itemName;
			eventParams ["UIType"] = "BUTTON";
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();		
			string log = "uiInteraction DDNA: ";
			// The log loop calls ToString on every value, so a null itemName or shopName throws
			// NullReferenceException here and the event is never sent.
			foreach(KeyValuePair<string, object> kvp in eventParams)
			log += kvp.Key + ": " + kvp.Value.ToString();

			Debug.LogWarning (log);
			analyticsService.LogEvent ("uiInteraction", eventParams, false);
		}
		
		/// <summary>
		/// Sends appsFlyerAttribution with every attribution field set to the literal "testValue".
		/// It reads no balances or level and writes no console line.
		/// </summary>
		public void AppsFlyerAttributionEvent ()
		{
			eventParams.Clear ();
			eventParams ["acquisitionChannel"] = "testValue";
			eventParams ["afAttrAdgroupID"] = "testValue";
			eventParams ["afAttrAdgroupName"] = "testValue";
			eventParams ["afAttrAdID"] = "testValue";
			eventParams ["afAttrAdsetID"] = "testValue";
			eventParams ["afAttrAdsetName"] = "testValue";
			eventParams ["afAttrAgency"] = "testValue";
			eventParams ["afAttrCampaign"] = "testValue";
			eventParams ["afAttrCampaignID"] = "testValue";
			eventParams ["afAttrClickID"] = "testValue";
			eventParams ["afAttrClickTime"] = "testValue";
			eventParams ["afAttrInstallTime"] = "testValue";
			eventParams ["afAttrIsFacebook"] = "testValue";
			eventParams ["afAttrMediaSource"] = "testValue";
			eventParams ["afAttrMessage"] = "testValue";
			eventParams ["afAttrSiteID"] = "testValue";
			eventParams ["afAttrStatus"] = "testValue";
			eventParams ["afAttrSub1"] = "testValue";
			eventParams ["afAttrSub2"] = "testValue";
			eventParams ["afAttrSub3"] = "testValue";
			eventParams ["afAttrSub4"] = "testValue";
			eventParams ["afAttrSub5"] = "testValue";
		
			analyticsService.LogEvent ("appsFlyerAttribution", eventParams, false);
		}
	
		/// <summary>
		/// Both skill levels come from the caller. Nothing here checks that newSkillLevel is larger
		/// than currentSkillLevel.
		/// </summary>
		public void SkillUpgradedEvent
		(
			int currentSkillLevel,
			int newSkillLevel,
			string skillID,
			string skillName
		)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["currentSkillLevel"] = currentSkillLevel;
			eventParams ["newSkillLevel"] = newSkillLevel;
			eventParams ["skillID"] = skillID;
			eventParams ["skillName"] = skillName;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;
		
			Debug.LogWarning ("skillUpgraded DDNA params : " +
			"currentSkillLevel = " + currentSkillLevel +
			" newSkillLevel = " + newSkillLevel +
			" skillID = " + skillID +
			" skillName = " + skillName 
			);

			analyticsService.LogEvent ("skillUpgraded", eventParams, false);
		}

		/// <summary>
		/// Sends tutorialStepStarted with the step string under tutorialStep, plus the common
		/// fields.
		/// </summary>
		public void TutorialStepStartEvent(string startStep)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["tutorialStep"] = startStep;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;

			Debug.LogWarning ("tutorialStepStarted DDNA params : startStep = " + startStep);

			analyticsService.LogEvent ("tutorialStepStarted", eventParams, false);
		}

		/// <summary>
		/// Uses the same tutorialStep key as TutorialStepStartEvent. Only the event name,
		/// tutorialStepCompleted versus tutorialStepStarted, tells the two apart.
		/// </summary>
		public void TutorialStepCompleteEvent(string completeStep)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["tutorialStep"] = completeStep;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;

			Debug.LogWarning ("tutorialStepCompleted DDNA params : completeStep = " + completeStep);

			analyticsService.LogEvent ("tutorialStepCompleted", eventParams, false);
		}

		/// <summary>
		/// The argument is stored under the key rvOrigin, alongside the common fields.
		/// </summary>
		public void RVWatchedEvent(string locationsWhereVideoWatched)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["rvOrigin"] = locationsWhereVideoWatched;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();		
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;

			Debug.LogWarning ("rvWatched DDNA params : locationsWhereVideoWatched = " + locationsWhereVideoWatched
			);
			analyticsService.LogEvent ("rvWatched", eventParams, false);		
		}

		/// <summary>
		/// Sends fameLevelUp with a reward named Fame Reward that holds two currencies, the first
		/// in an item slot and the second in a virtualCurrency slot. It builds them in the same
		/// shared structures as RealMoneyCurrencyPackTransactionEvent. The reward's rewardProducts
		/// value is productsReceivedParams itself, so a later transaction event that clears that
		/// field also empties the reward object built by this call.
		/// </summary>
		public void FameLevelUp(string characterChosen, string levelUpName,
			int receiveCurrency0Amount, string receiveCurrency0Name, string receiveCurrency0Type, 
			int receiveCurrency1Amount, string receiveCurrency1Name, string receiveCurrency1Type, int lengthOfPlayerRun)
		{
			eventParams.Clear ();
			eventParams ["characterChosen"] = characterChosen;
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["levelUpName"] = levelUpName;

			itemsParams[0] = new Dictionary<string, object>();
			itemParams.Clear ();
			itemParams ["itemAmount"] = receiveCurrency0Amount;
			// Same mapping as the transaction methods: SOFT becomes COIN and any other name
			// becomes EDGAR, for both currencies.
			itemParams ["itemName"] = (receiveCurrency0Name == "SOFT" ? "COIN" : "EDGAR");
			itemParams ["itemType"] = receiveCurrency0Type;
			itemsParams[0].Add("item", itemParams);
			virtualCurrenciesParams[0] = new Dictionary<string, object>();
			virtualCurrencieParams.Clear ();
			virtualCurrencieParams ["virtualCurrencyAmount"] = receiveCurrency1Amount;
			virtualCurrencieParams ["virtualCurrencyName"] = (receiveCurrency1Name == "SOFT" ? "COIN" : "EDGAR");
			virtualCurrencieParams ["virtualCurrencyType"] = receiveCurrency1Type;
			virtualCurrenciesParams[0].Add("virtualCurrency", virtualCurrencieParams);
			productsReceivedParams ["items"] = itemsParams;
			productsReceivedParams ["virtualCurrencies"] = virtualCurrenciesParams;

			// A new rewardParams replaces the field, so later calls no longer change the reward
			// object from the previous RewardCollectedEvent or FameLevelUp.
			rewardParams = new Dictionary<string, object>();
			rewardParams.Clear ();
			rewardParams ["rewardName"] = "Fame Reward";
			rewardParams ["rewardProducts"] = productsReceivedParams;
			eventParams ["reward"] = rewardParams;

			productsSpentParams.Clear ();
			// lengthOfPlayerRun is sent as score, the same key the mission events use.
			eventParams ["score"] = lengthOfPlayerRun;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;
														
			// The log shows the raw currency names, for example SOFT, while the payload carries
			// the mapped COIN or EDGAR.
			Debug.LogWarning ("fameLevelUp DDNA params : characterChosen: " + characterChosen +
			                                   "  levelUpName: " + levelUpName +
			                                   "  reciveCurrency0Amount: " + receiveCurrency0Amount +
			                                   "  reciveCurrency0Name: " + receiveCurrency0Name +
			                                   "  reciveCurrency0Type: " + receiveCurrency0Type +
			                                   "  reciveCurrency1Amount: " + receiveCurrency1Amount +
			                                   "  reciveCurrency1Name: " + receiveCurrency1Name +
			                                   "  reciveCurrency1Type: " + receiveCurrency1Type +
			                                   "  lengthOfPlayerRun: " + lengthOfPlayerRun +
			                                   "  lengthOfPlayerRun: " + lengthOfPlayerRun
			                                   );

			analyticsService.LogEvent ("fameLevelUp", eventParams, false);
		}

		/// <summary>
		/// Sends levelUp with run results. The arguments are renamed on the way:
		/// nameOfLevelYouFinish to levelUpName, numberStarsWonInThisAttempt to levelStarsWon,
		/// lengthOfPlayerRun to score and edgardCollectedInThisRun to statuesCollected.
		/// </summary>
		public void LevelUpEvent
		(
			string characterChosen,
			int coinsCollectedInThisRun,
			bool isTutorial,
			string levelObjectivePrimary,
			string levelObjectiveSecondary,
			int levelObjectiveStarOne,
			int levelObjectiveStarTwo,
			int levelObjectiveStarThree,
			int numberStarsWonInThisAttempt,
			string nameOfLevelYouFinish,
			int virtualCurrencyAmount,
			string virtualCurrencyName,
			string virtualCurrencyType,
			int lengthOfPlayerRun,
			int edgardCollectedInThisRun
		)
		{
			eventParams.Clear ();
			eventParams ["characterChosen"] = characterChosen;
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["coinsCollected"] = coinsCollectedInThisRun;
			eventParams ["levelObjectivePrimary"] = levelObjectivePrimary;
			eventParams ["levelObjectiveSecondary"] = levelObjectiveSecondary;
			eventParams ["levelObjectiveStarOne"] = levelObjectiveStarOne;
			eventParams ["levelObjectiveStarThree"] = levelObjectiveStarThree;
			eventParams ["levelObjectiveStarTwo"] = levelObjectiveStarTwo;
			eventParams ["levelStarsWon"] = numberStarsWonInThisAttempt;
			eventParams ["levelUpName"] = nameOfLevelYouFinish;
			eventParams ["score"] = lengthOfPlayerRun;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["statuesCollected"] = edgardCollectedInThisRun;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;
		
			Debug.LogWarning ("levelUp DDNA params : characterChosen: " + characterChosen +
			"  coinsCollectedInThisRun: " + coinsCollectedInThisRun +
			"  levelObjectivePrimary: " + levelObjectivePrimary +
			"  levelObjectiveSecondary: " + levelObjectiveSecondary +
			"  levelObjectiveStarOne: " + levelObjectiveStarOne +
			"  levelObjectiveStarTwo: " + levelObjectiveStarTwo +
			"  levelObjectiveStarThree: " + levelObjectiveStarThree +
			"  numberStarsWonInThisAttempt: " + numberStarsWonInThisAttempt +
			"  nameOfLevelYouFinish: " + nameOfLevelYouFinish +
			"  lengthOfPlayerRun: " + lengthOfPlayerRun +
			"  edgardCollectedInThisRun: " + edgardCollectedInThisRun
			);
			
			analyticsService.LogEvent ("levelUp", eventParams, false);
		}

		/// <summary>
		/// The method and event names differ: this sends gateLocked. gateID is stored as an int.
		/// </summary>
		public void GateReachedButLockedEvent(int gateID)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["gateID"] = gateID;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;

			Debug.LogWarning ("gateLocked DDNA params : gateID = " + gateID);

			analyticsService.LogEvent ("gateLocked", eventParams, false);
		}

		/// <summary>
		/// Sends gateUnlocked with the same payload shape as gateLocked. Only the event name
		/// differs.
		/// </summary>
		public void GateUnlocekdEvent(int gateID)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["gateID"] = gateID;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;

			Debug.LogWarning ("gateUnlocked DDNA params : gateID = " + gateID);

			analyticsService.LogEvent ("gateUnlocked", eventParams, false);
		}

		/// <summary>
		/// facebookStatus is the string True or False produced by bool.ToString, not a bool value.
		/// </summary>
		public void FacebookLoginEvent(bool facebookStatusconnected)
		{
			eventParams.Clear ();
			eventParams ["clientVersion"] = BuildVersion.versionNumber;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["facebookStatus"] = facebookStatusconnected.ToString();
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;

			Debug.LogWarning ("facebook DDNA params : facebookStatusconnected = " + facebookStatusconnected);

			analyticsService.LogEvent ("facebook", eventParams, false);
		}

		/// <summary>
		/// Sends leaderboard without clientVersion, unlike most events. leaderboardName defaults to
		/// Friends when no argument is given.
		/// </summary>
		public void LeaderboardEvent(string leaderboardName = "Friends")
		{
			eventParams.Clear ();
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["leaderboardName"] = leaderboardName;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;

			analyticsService.LogEvent ("leaderboard", eventParams, false);
		}

		/// <summary>
		/// The event name is achievements, in the plural. The payload is the common fields without
		/// clientVersion.
		/// </summary>
		public void AchievementEvent()
		{
			eventParams.Clear ();
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;

			analyticsService.LogEvent ("achievements", eventParams, false);
		}

		/// <summary>
		/// Sends initialCharacterSelect with the chosen character under characterChosen, the same
		/// key the mission events use. No clientVersion is included.
		/// </summary>
		public void InitialCharacterSelectEvent(string whichCharacter)
		{
			eventParams.Clear ();
			eventParams ["characterChosen"] = whichCharacter;
			eventParams ["coinBalance"] = currencystate.GetCurrency (Currency.Type.SOFT).value;
			eventParams ["statueBalance"] = currencystate.GetCurrency (Currency.Type.HARD).value;
			eventParams ["userLevel"] = playerStateModel.IndexOfLastLevelFinish();
			eventParams ["userScore"] = 0;
			eventParams ["userXP"] = 0;
			
			analyticsService.LogEvent ("initialCharacterSelect", eventParams, false);
		}
		#endregion
	}
}
