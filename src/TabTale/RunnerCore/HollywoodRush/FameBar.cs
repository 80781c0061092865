/*
 * Drives the fame progress bar, whose width is a 0..1 value times 935 units, along with the rank
 * name and level number beside it. UpdateToPrevLevel or UpdateToCurrentLevel sets the static state
 * from playerStateModel and records the bar height in defaultBarSize, which the set and fill
 * methods reuse, so one of them should run first. LevelUp sequences fill, glow and level-number
 * slap routines on RoutineManager.Core, one full fill per level gained, then opens
 * FameLevelUpScreen. Idle loops the glow at random intervals.
 */
namespace TabTale.RunnerCore.HollywoodRush
{
	using UnityEngine;
	using System.Collections;
	using UnityEngine.UI;
	using System.Collections.Generic;

    public class FameBar : GameView
	{
		public Text fameRankName;
		public Text fameLevelNum;

		[Inject] public PlayerStateModel playerStateModel { get; set; }
		[Inject] public TitleConfigModel titleConfigModel { get; set; }

		public RectTransform fillBar;
		private Vector2 defaultBarSize;
		
		[Header("Animation")]
		public AnimationCurve fillEaseType;
		
		public RectTransform glowRoot;
		public Image glowImage;
		public AnimationCurve colorEaseType;
		
		public Image explosionGlow;
		public float explosionDuration = 0.5f;
		public AnimationCurve explosionEase;
		public AnimationCurve explosionColorEase;
		
		public AnimationCurve levelNumEaseType;
		
		/// <summary>
		/// Handles of the running routines. The fill, glow, level-up and slap starts stop or flush
		/// the previous handle, so a new animation does not fight an old one on the same element.
		/// </summary>
		private Routine fillTween;
		private Routine glowTween;
		private Routine levelUpTween;
		private Routine levelNumTween;
		private Routine idleTween;
		
		
		protected void Start()
		{
			base.Start ();
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			// The idle routine runs outside this object and never ends, so it stops here.
			if (idleTween != null)
			{
				RoutineManager.Core.destroyRoutine(idleTween);
			}
		}
		
		protected void Update()
		{
			// Pressing L replays the level-number slap on whatever number is shown.
			if (Input.GetKeyDown(KeyCode.L))
			{
				LevelNumberSlap();
			}
		}
		
		public void UpdateToPrevLevel()
		{
			// The current height is saved here and reused by SetBarValueTo and
			// FillBarFromScratchAnimated, since only the width tracks fame.
			defaultBarSize = fillBar.sizeDelta;
			// A normalized value of 0.4 gives a width of 374 out of the full 935. titles is
			// indexed directly by level number, so it needs an entry for every level shown.
			fillBar.sizeDelta = new Vector2(935 * playerStateModel.GetNormalizedPrevFamePoints(), defaultBarSize.y);

			fameRankName.text = titleConfigModel.titles[playerStateModel.prevFameLevel];
			fameLevelNum.text = playerStateModel.prevFameLevel.ToString();
		}
		
		public void UpdateToCurrentLevel()
		{
			defaultBarSize = fillBar.sizeDelta;
			fillBar.sizeDelta = new Vector2(935 * playerStateModel.GetNormalizedFamePoints(), defaultBarSize.y);

			fameRankName.text = titleConfigModel.titles[playerStateModel.fameLevel];
			fameLevelNum.text = playerStateModel.fameLevel.ToString();
		}

		/// <summary>
		/// amount is a fraction of the full bar: 1 gives 935 and 0 empties it.
		/// </summary>
		public void SetBarValueTo(float amount)
		{
			fillBar.sizeDelta = new Vector2(935 * amount, defaultBarSize.y);
		}
		
		/// <summary>
		/// Resets the width to zero before filling, which LevelUp uses to restart the bar for each
		/// extra level. The glow starts at 70% of the fill duration, e.g. 0.35 into a 0.5 fill.
		/// </summary>
		public void FillBarFromScratchAnimated(float amount, float duration = 0.5f, bool showGlow = true)
		{
			if (fillTween != null)
			{
				RoutineManager.Core.destroyRoutine(fillTween);
			}
			if (glowTween != null)
			{
				RoutineManager.Core.destroyRoutine(glowTween);
			}
			
			fillBar.sizeDelta = new Vector2(0, defaultBarSize.y);
			
			fillTween = RoutineManager.Core.startRoutine(FillBarRoutine(amount, duration));
			if (showGlow == true)
			{
				glowTween = RoutineManager.Core.startRoutine(GlowRoutine(duration * 0.7f, 0.3f));
			}
		}
		
		/// <summary>
		/// Unlike FillBarFromScratchAnimated, the fill starts from whatever width the bar has now.
		/// </summary>
		public void FillBarAnimated(float amount, float duration = 0.5f, bool showGlow = true)
		{
			if (fillTween != null)
			{
				RoutineManager.Core.destroyRoutine(fillTween);
			}
			if (glowTween != null)
			{
				RoutineManager.Core.destroyRoutine(glowTween);
			}
			
			fillTween = RoutineManager.Core.startRoutine(FillBarRoutine(amount, duration));
			if (showGlow == true)
			{
				glowTween = RoutineManager.Core.startRoutine(GlowRoutine(duration * 0.7f, 0.3f));
			}
		}
		
		IEnumerable FillBarRoutine(float amount, float duration = 0.5f)
		{
			Vector2 startSize = fillBar.sizeDelta;
			Vector2 deltaSize = startSize;
			// Width moves from its current value by widthChange scaled by the curve. For example,
			// from 187 to amount 1 the change is 748, and a curve value of 0.5 gives 561.
			float widthChange = 935 * amount - startSize.x;
			
			float counter = 0.0f;
			while (counter <= duration)
			{
				deltaSize.x = startSize.x + widthChange * fillEaseType.Evaluate(counter/duration);
				fillBar.sizeDelta = deltaSize;
				
				yield return null;
				// Time advances after the yield, so the first frame draws the curve at 0 and the
				// loop stops on the first frame past duration.
				counter += Time.deltaTime;
			}
			
			startSize.x = widthChange;
		}
		
		/// <summary>
		/// After waiting delay, the glow fades toward 0.8 alpha along colorEaseType. It sweeps from
		/// 90 to -90 degrees on z, reaching 0 at the half-way point, and widens up to twice its
		/// starting width before it hides again.
		/// </summary>
		IEnumerable GlowRoutine(float delay = 0.5f, float duration = 0.3f)
		{
			yield return delay;
			
			glowRoot.gameObject.SetActive(true);
			Vector3 deltaRot = Vector3.forward * 90;
			
			float startSizeX = glowImage.rectTransform.sizeDelta.x;
			Vector2 deltaSize = glowImage.rectTransform.sizeDelta;
			
			Color c = Color.white;
			c.a = 0.5f;
			glowImage.color = c;
			
			float t = 0;
			float tEased = 0;
			
			float counter = 0.0f;
			while (counter <= duration)
			{
				t = counter/duration;
				tEased = colorEaseType.Evaluate(t);
				c.a = 0.8f * tEased;
				glowImage.color = c;
				
				deltaRot.z = 90-180*t;
				glowRoot.localRotation = Quaternion.Euler(deltaRot);
				
				deltaSize.x = startSizeX+startSizeX*tEased;
				glowImage.rectTransform.sizeDelta = deltaSize;
				
				yield return null;
				counter += Time.deltaTime;
			}
			
			glowRoot.gameObject.SetActive(false);
			// The width is restored so the next glow starts from the same size.
			deltaSize.x = startSizeX;
			glowImage.rectTransform.sizeDelta = deltaSize;
		}
		
		
		public void LevelUp(int levelsGained, float startValue, float endValue, int prevLevel, int newLevel, string title, string flavor, List<ItemConfigData> rewards)
		{
			if (levelUpTween != null)
			{
				RoutineManager.Core.destroyRoutine(levelUpTween);
			}
			
			levelUpTween = RoutineManager.Core.startRoutine(LevelUpRoutine(levelsGained, startValue, endValue, prevLevel, newLevel, title, flavor, rewards));
		}
		
		/// <summary>
		/// Trace with prevLevel 4 and levelsGained 2: the bar fills to full and the label turns 5
		/// with a slap, the loop refills from zero and shows 6, then the bar drops to zero and
		/// fills to endValue. With levelsGained 0 it only fills from startValue to endValue. The
		/// screen receives newLevel as passed, not the counted level.
		/// </summary>
		IEnumerable LevelUpRoutine(int levelsGained, float startValue, float endValue, int prevLevel, int newLevel, string title, string flavor, List<ItemConfigData> rewards)
		{
			// Each fill call below destroys the previous fill routine, so the steps replace one
			// another instead of overlapping.
			fameLevelNum.text = prevLevel.ToString();
			SetBarValueTo(startValue);

			int level = prevLevel + 1;

			if (levelsGained == 0)
			{
				FillBarAnimated(endValue, 0.7f);
			}
			else
			{
				FillBarAnimated(1, 0.5f, false);
				yield return 0.5f;
				
				fameLevelNum.text = level.ToString();
				fameRankName.text = titleConfigModel.titles[level];
				LevelNumberSlap();
				
				for (int i = 1; i < levelsGained; i++)
				{
					FillBarFromScratchAnimated(1, 0.5f, false);
					yield return 0.5f;
					
					level++;
					
					fameLevelNum.text = level.ToString();
					fameRankName.text = titleConfigModel.titles[level];
					LevelNumberSlap();
				}
				
				SetBarValueTo(0);
				FillBarAnimated(endValue, 0.7f);
			}
			
			// The level-up screen opens after a short pause once the final fill begins, and only
			// when at least one level was gained.
			yield return 0.6f;
			
			if (levelsGained > 0)
				FameLevelUpScreen.Create().Show(newLevel, title, flavor, rewards, levelsGained);
		}
		
		/// <summary>
		/// An earlier slap is flushed through RoutineManager before a new one starts on the same
		/// label.
		/// </summary>
		public void LevelNumberSlap()
		{
			if (levelNumTween != null)
			{
				RoutineManager.Core.flushRoutine(levelNumTween);
			}
			
			levelNumTween = RoutineManager.Core.startRoutine(LevelNumberSlapRoutine());
		}
		
		/// <summary>
		/// The label jumps to 8.5 times its scale and 40 degrees of tilt, then eases back to its
		/// own scale and no rotation over 0.4 along levelNumEaseType. The exact values are set
		/// again after the loop so the label ends where it started.
		/// </summary>
		IEnumerable LevelNumberSlapRoutine()
		{
			RectTransform t = fameLevelNum.rectTransform;
			
			Vector3 rot = Vector3.forward * 40;
			t.localRotation = Quaternion.Euler(rot);
			Vector3 defaultSize = t.localScale;
			t.localScale = defaultSize * 8.5f;
			Vector3 startSize = t.localScale;
			Vector3 deltaSize = defaultSize - t.localScale;
			
			float t1 = 0;
			float counter = 0.0f;
			while (counter <= 0.4f)
			{
				t1 = levelNumEaseType.Evaluate(counter/0.4f);
				t.localRotation = Quaternion.Euler(rot * (1-t1));
				t.localScale = startSize+deltaSize*t1;
				
				yield return null;
				counter += Time.deltaTime;
			}
			
			t.localRotation = Quaternion.Euler(Vector3.zero);
			t.localScale = defaultSize;
			
			yield return null;
		}

		/// <summary>
		/// Starts the endless glow loop, which OnDestroy stops.
		/// </summary>
		public void Idle()
		{
			idleTween = RoutineManager.Core.startRoutine(IdleRoutine());
		}

		/// <summary>
		/// Each pass restarts the glow with a 0.4 delay and 0.3 length, replacing any glow a fill
		/// started, then yields a random gap between 3 and 10.
		/// </summary>
		IEnumerable IdleRoutine()
		{
			//x seconds after opening the scene
			yield return 0.5f;


			while(true)
			{
				if (glowTween != null)
				{
					RoutineManager.Core.destroyRoutine(glowTween);
				}
				
				glowTween = RoutineManager.Core.startRoutine(GlowRoutine(0.4f, 0.3f));
				yield return Random.Range(3.0f, 10.0f);
			}
		}
		
		/// <summary>
		/// Grows explosionGlow from zero to its starting size along explosionEase, with alpha
		/// following explosionColorEase times the starting alpha, then hides it and restores both.
		/// Nothing runs until a caller starts the returned sequence as a routine.
		/// </summary>
		public IEnumerable ExplosionSfxRoutine()
		{
			Vector2 startSize = explosionGlow.rectTransform.sizeDelta;
			Color startColor = explosionGlow.color;
			Color deltaColor = startColor;
			
			explosionGlow.gameObject.SetActive(true);
			
			float t = 0;
			float tEased = 0;
			
			float counter = 0.0f;
			while (counter <= explosionDuration)
			{
				t = counter/explosionDuration;
				tEased = explosionEase.Evaluate(t);
				Vector2 deltaSize = startSize * tEased;
				explosionGlow.rectTransform.sizeDelta = deltaSize;
				
				deltaColor.a = startColor.a * explosionColorEase.Evaluate(t);
				explosionGlow.color = deltaColor;
				
				yield return null;
				counter += Time.deltaTime;
			}
			
			explosionGlow.gameObject.SetActive(false);
			explosionGlow.rectTransform.sizeDelta = startSize;
			explosionGlow.color = startColor;
		}
	}
}
