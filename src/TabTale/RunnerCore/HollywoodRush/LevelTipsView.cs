/*
 * Slides tip banners across the screen one at a time and queues any tip that arrives while another
 * is showing. Tips come from level triggers (an index into the current level's tips), from free
 * text sent through showTip, and from game events mapped to keys in fanBonus.globalTips. A keyed
 * tip is shown only while its key is absent from playerState.displayedTips. The component's
 * enabled flag means "a tip is showing": Update runs only then, calling Show through updater until
 * the duration ends and ExitShowState starts the next queued tip. Event hooks are added only for
 * levels above 3, and a run end empties the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace TabTale.RunnerCore.HollywoodRush
{
	public class LevelTipsView : GameView, ISubscribable
	{
		public Text tipText;
		public RectTransform tipBanner;
		public RectTransform wrapper;
		public AnimationCurve showCurve;
		public int wrapperRotation = 3;
		public float tipDuration = 3.0f;
		public Vector2 tipTextStartPostion = new Vector2(1536, 0);

		private bool _isSubscribed = false;
		private float _tipTimer = 0;
		/// <summary>
		/// Parallel lists used as a first-in-first-out queue: index 0 is shown next, and each key
		/// sits beside its text.
		/// </summary>
		private List<string> _tipStack = new List<string>();
		private List<string> _tipStackKeys = new List<string>(); 
		private VoidDelegate updater;
		/// <summary>
		/// When false, a tip requested while another is showing is dropped instead of queued.
		/// </summary>
		public bool stack = true;

		protected override void Start()
		{
			base.Start();

			// Starts disabled so Update does not call a null updater before the first tip.
			this.enabled = false;

			int levelNumber = GameRuntime.Runtime.GetLevelNumber();
			if (levelNumber > 3)
			{
				Subscribe();
			}

			// Removing before adding leaves exactly one showTip handler, even after Subscribe
			// added one.
			GameEventManager.Events.showTip -= OnShowTip;
			GameEventManager.Events.showTip += OnShowTip;

			this.tipText.rectTransform.anchoredPosition = tipTextStartPostion;
			// The banner starts mirrored from the text, e.g. (-1536,0) against (1536,0).
			this.tipBanner.anchoredPosition = tipTextStartPostion * -1;
		}
		
		private void Update()
		{
			updater();
		}
		
		public void Subscribe()
		{
			// Clearing first means repeated Subscribe calls never register a handler twice.
			Unsubscribe();
			GameEventManager.Events.levelTipTriggered += OnLevelTipTriggered;
			GameEventManager.Events.showTip += OnShowTip;
			GameEventManager.Events.requestTip += TryShowTip;

			CoreEventManager.Events.hardCurrencyCollected += OnHardCurrencyCollected;
			CoreEventManager.Events.powerupExpired += OnPowerupExpired;
			CoreEventManager.Events.powerupCollected += OnPowerupCollected;
			CoreEventManager.Events.scoreMultiplierIncreased += OnMultiplierIncreased;

			GameEventManager.Events.boxCollected += OnBoxCollected;
			GameEventManager.Events.objectiveStarReached += OnStarReached;
			CoreEventManager.Events.chaseStart += OnChaseStart;
			
			CoreEventManager.Events.levelRestart += OnLevelRestart;
			GameEventManager.Events.runEnd += OnRunEnd;
 
			_isSubscribed = true;
		}
		
		public void Unsubscribe()
		{
			GameEventManager.Events.levelTipTriggered -= OnLevelTipTriggered;
			GameEventManager.Events.showTip -= OnShowTip;
			GameEventManager.Events.requestTip -= TryShowTip;

			CoreEventManager.Events.hardCurrencyCollected -= OnHardCurrencyCollected;
			CoreEventManager.Events.powerupExpired -= OnPowerupExpired;
			CoreEventManager.Events.powerupCollected -= OnPowerupCollected;
			CoreEventManager.Events.scoreMultiplierIncreased -= OnMultiplierIncreased;

			GameEventManager.Events.boxCollected -= OnBoxCollected;
			GameEventManager.Events.objectiveStarReached -= OnStarReached;
			CoreEventManager.Events.chaseStart -= OnChaseStart;
			
			CoreEventManager.Events.levelRestart -= OnLevelRestart;
			GameEventManager.Events.runEnd -= OnRunEnd;
			
			_isSubscribed = false;
		}
		
		public bool isSubscribed
		{
			get {return _isSubscribed;}
		}
		
		private void OnLevelTipTriggered(int tipIndex)
		{
			string msg = string.Empty;
			// Indices outside the level's tip list are ignored.
			if (tipIndex >= 0 && tipIndex < GameRuntime.Runtime.currentLevelConfig.tips.Count)
			{
				msg = GameRuntime.Runtime.currentLevelConfig.tips[tipIndex];
				EnterShowState("TEMP", msg);
			}
		}
		
		private void OnShowTip(string msg)
		{
			// Whitespace-only messages are dropped.
			msg = msg.Trim();
			if (!string.IsNullOrEmpty(msg))
			{
				EnterShowState("TEMP", msg);
			}
		}

		public void EnterShowState(string key, string value)
		{
			// A tip is already on screen, so this one waits in the queue.
			if (this.enabled)
			{
				_tipStackKeys.Add(key);
				_tipStack.Add(value);
			}
			else
			{
				EnterShowState(value);
			}
		}
		
		private void EnterShowState(string msg)
		{
			this.tipText.text = msg;
			this.tipText.rectTransform.anchoredPosition = tipTextStartPostion;
			this.tipBanner.anchoredPosition = -tipTextStartPostion;
			_tipTimer = tipDuration;
			this.enabled = true;
			updater = Show;
			// The tilt sign follows the parity of whole seconds: at 4.7s it is +3 degrees, at 5.2s
			// it is -3.
			int rot = (int)(Time.time)%2 == 0 ? wrapperRotation : -wrapperRotation;
			wrapper.localEulerAngles = new Vector3(0, 0, rot);
		}
		
		private void Show()
		{
			// Unscaled time keeps the animation running when the time scale is changed.
			_tipTimer -= Time.unscaledDeltaTime;
			if (_tipTimer <= 0)
			{
				_tipTimer = 0;
			}
			// Progress runs from 0 to 1: with a duration of 3 and 1.5 left, time is 0.5, and
			// showCurve turns that into the lerp factor for both rects.
			float time = 1 - (_tipTimer / tipDuration);
			float posT = showCurve.Evaluate(time);
			this.tipText.rectTransform.anchoredPosition = Vector2.Lerp(tipTextStartPostion, new Vector2(-100, 0), posT);
			this.tipBanner.anchoredPosition = Vector2.Lerp(-tipTextStartPostion, new Vector2(100, 0), posT);
			
			if (_tipTimer <= 0)
			{
				ExitShowState();
			}
		}
		
		public void ExitShowState()
		{
			this.tipText.rectTransform.anchoredPosition = tipTextStartPostion;
			this.tipBanner.anchoredPosition = -tipTextStartPostion;
			updater = null;
			this.enabled = false; 
			// The state is reset before the next tip starts, because EnterShowState re-enables the
			// component.
			if (_tipStack.Count > 0)
			{
				EnterShowState (_tipStack[0]);
				_tipStack.RemoveAt(0);
				_tipStackKeys.RemoveAt(0);
			}
		}

		private void ClearStack()
		{
			// Queued but unshown keys are removed from displayedTips so they can appear in a later
			// run.
			foreach (var key in _tipStackKeys)
			{
				playerState.displayedTips.Remove(key);
			}
			_tipStackKeys.Clear();
			_tipStack.Clear();
		}
		#region Fan tutorial

		[Inject]
		public FanBonusConfigModel fanBonus { get; set; }

		[Inject]
		public PlayerStateModel playerState { get; set; }
		#endregion
		#region Fan tips

		public void TryShowTip(string key)
		{
			// Queues whenever stack is on; otherwise a tip is accepted only when none is showing.
			if (stack)
			{
				TryStack(key);
			}
			else
			{
				if (!this.enabled)
				{
					TryStack(key);
				}
			}
		}

		private void TryStack(string key)
		{
			if (playerState.displayedTips.Contains(key))
			{
				return;
			}

			string value = string.Empty;
			if (fanBonus.globalTips.TryGetValue(key, out value))
			{
				EnterShowState(key, value);
				// The key counts as displayed once queued, before it appears on screen.
				playerState.displayedTips.Add(key);
			}
		}

		private void OnHardCurrencyCollected(Currency currency, int value)
		{
			// Picks HARD1 or HARD2 from the parity of whole seconds.
			TryShowTip(((int)Time.time)%2 == 0 ? "HARD1" : "HARD2");
		}

		private void OnPowerupExpired(int typeValue)
		{
			var type = (Powerup.Type)typeValue;
			// Random.Range with ints excludes the upper bound, so this picks POWERUP1 to POWERUP3.
			int i = UnityEngine.Random.Range (1, 4);
			TryShowTip ("POWERUP" + i);
		}

		private void OnPowerupCollected(int typeValue)
		{
			var type = (Powerup.Type)typeValue;
			// The tip key is the powerup type's enum name.
			TryShowTip(type.ToString());
		}

		private void OnMultiplierIncreased(float value)
		{
			// Picks FAME1 to FAME6.
			int i = UnityEngine.Random.Range (1, 7);
			TryShowTip("FAME" + i);
		}

		private void OnBoxCollected(Box box)
		{
			TryShowTip("COMMON");
		}

		private void OnStarReached(int star)
		{
			// Only stars 1 and 2 give a tip, with OBJECTIVE1 to OBJECTIVE4.
			if (star > 0 && star < 3)
			{
				int i = UnityEngine.Random.Range (1, 5);
				TryShowTip("OBJECTIVE" + i);
			}
		}

		private void OnChaseStart()
		{
			// Picks CHASER1 to CHASER5.
			int i = UnityEngine.Random.Range (1, 6);
			TryShowTip("CHASER" + i);
		}

		private void OnLevelRestart()
		{
			TryShowTip("FAIL");
		}

		private void OnRunEnd(RunEndScreen.State state)
		{
			ClearStack ();
		}

		#endregion
	}
}
