/*
 * Shows a full-screen fame level-up celebration. Create loads and spawns the prefab and raises the
 * static screenActive flag. The caller's Show then runs a timed intro routine that fills the texts
 * and reward rows, pops in the star, glow, rays and info panel, plays the star particles and
 * starts an endless star sway. Both routines run on RoutineManager.Core, so Show, Close and
 * OnDestroy stop them before replacing or dropping them. The tap button closes only after the
 * intro sets canSkip, while the back button closes at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using TabTale;

using strange.extensions.signal.impl;

public class FameLevelUpScreen : TabTale.GameView
{
	/// <summary>
	/// Set true by Create and false by OnDestroy, so other code can tell whether a spawned screen
	/// is up.
	/// </summary>
	public static  bool screenActive = false;
	public static FameLevelUpScreen Create()
	{
		GameObject prefab = Resources.Load("Fame/FameLevelUpScreen") as GameObject;
		screenActive = true;
		return GameObject.Instantiate(prefab).GetComponent<FameLevelUpScreen>();
	}
	[Inject] 	public BackButtonManager backButtonManager { get; set; }
	
	[Header("SFX")]
	public AnimationCurve rotEaseType;
	public ParticleSystem[] starSfx = new ParticleSystem[0];
	public ParticleSystem starsBling;
	
	[Header("3D Elements")]
	public SpriteRenderer rays;
	public SpriteRenderer glow;
	public Transform starRotator;
	public Transform starModel;
	
	[Header("UI Elements")]
	public Transform screenRoot;
	public Text fameName;
	public Text fameLevel;
	public Text description;
	public RectTransform infoPanel;
	public Button BTNTapToContinue;
	
	[Header("Anchors")]
	public RectTransform fromRect;
	public RectTransform toRect;

	/// <summary>
	/// Stays false until the intro routine reaches its last step, so a tap during the animation
	/// does nothing.
	/// </summary>
	private bool canSkip = false;

	[Header("Rewards")]
	public RectTransform scrollViewContentRoot;
	
	public GameObject listItemPrefab;

	public Sprite iconFame;
	public Sprite iconCoin;
	public Sprite iconEdgar;
		
	public Routine screenTween;
	private Routine starDoingRoutine;
	
	protected void Start()
	{
		base.Start ();
		backButtonManager.AddBackButtonHandler (OnButtonBackAndroid);
		BTNTapToContinue.onClick.AddListener(
			delegate() {
				if (canSkip == true)
					Close();
			}
		);
	}
	
	protected void Update()
	{
		// Spins the rays 10 degrees per second around their facing axis, separately from the intro
		// routines.
		rays.transform.Rotate(Vector3.forward, 10*Time.deltaTime);
	}
	
	public void Show(int newLevel, string title, string flavor, List<ItemConfigData> rewards, int levelsGained)
	{
		// Any earlier intro and sway are stopped first, so a second Show does not run two
		// animations on the same objects.
		if (starDoingRoutine != null)
		{
			RoutineManager.Core.destroyRoutine(starDoingRoutine);
		}
		if (screenTween != null)
		{
			RoutineManager.Core.destroyRoutine(screenTween);
		}
		
		screenTween = RoutineManager.Core.startRoutine(ShowRoutine(newLevel, title, flavor, rewards, levelsGained));
	}
	
	IEnumerable ShowRoutine(int newLevel, string title, string flavor, List<ItemConfigData> rewards, int levelsGained)
	{
		screenRoot.gameObject.SetActive(true);
		
		ShowRewards (rewards, levelsGained);

		fameName.text = title;
		fameLevel.text = newLevel.ToString();
		description.text = flavor;
		
		// Each element's prefab scale or colour is read as the tween target, zeroed and then
		// tweened back, so the prefab values set the final look. The delays of 0.2, 0.35 and 0.5
		// bring in the star, rays and panel in turn.
		Vector3 tempSize = starModel.localScale;
		starModel.localScale = Vector3.zero;
		Go.to(starModel, 0.55f, new GoTweenConfig().scale(tempSize).setEaseType(GoEaseType.BackOut).setDelay(0.2f));
		
		Color tempCol = glow.color;
		tempCol.a = 0;
		glow.color = tempCol;
		
		tempCol.a = 1;
		Go.to(glow, 1, new GoTweenConfig().colorProp("color", tempCol).setDelay(0.5f).setEaseType(GoEaseType.SineOut));
		
		tempSize = rays.transform.localScale;
		rays.transform.localScale = Vector3.zero;
		Go.to(rays.transform, 0.6f, new GoTweenConfig().scale(tempSize).setDelay(0.35f).setEaseType(GoEaseType.SineOut));
		
		tempSize = infoPanel.localScale;
		infoPanel.localScale = Vector3.zero;
		Go.to(infoPanel, 0.5f, new GoTweenConfig().scale(tempSize).setDelay(0.5f).setEaseType(GoEaseType.SineOut));
		
		yield return 0.15f;

		// Particle systems start one by one with growing gaps: 0.1 after the first, 0.15 after the
		// second, 0.2 after the third, and so on.
		for (int i = 0; i < starSfx.Length; i++)
		{
			starSfx[i].Play();
			yield return 0.1f + 0.05f*i;
		}
		
		yield return 0.15f;
		
		// The sway runs as its own endless routine, so it keeps going after this intro finishes;
		// Close and OnDestroy stop it.
		starDoingRoutine = RoutineManager.Core.startRoutine(StarDoing());
		
		yield return 0.35f;
		starsBling.Play();
		
		yield return 1.0f;

		canSkip = true;
	}
	
	public IEnumerable StarDoing()
	{
		Vector3 rot = starRotator.localRotation.eulerAngles;
		float counter = 0.0f;
		while(true)
		{
			// counter runs from 0 to 8 and wraps to 0, so the sway repeats every 8 seconds. z is
			// the curve at counter/8 times 15 degrees (counter 4 gives curve(0.5)*15), while x and
			// y keep the starting rotation.
			counter = Mathf.Clamp(counter + Time.deltaTime, 0, 8);
			
			if (counter >= 8)
			{
				counter = 0.0f;
			}
			
			rot.z = rotEaseType.Evaluate(counter/8) * 15;
			starRotator.localRotation = Quaternion.Euler(rot);
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Returns true to mark the back press as handled, and closes even before canSkip is set.
	/// </summary>
	public bool OnButtonBackAndroid()
	{
		Close();
		return true;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		screenActive = false;
		backButtonManager.RemoveBackButtonHandler (OnButtonBackAndroid);	// Handle with removal.
		// The routines run outside this object, so a destroy that skips Close stops them here.
		if (starDoingRoutine != null)
		{
			RoutineManager.Core.destroyRoutine(starDoingRoutine);
		}
		if (screenTween != null)
		{
			RoutineManager.Core.destroyRoutine(screenTween);
		}
	}
	
	private void Close()
	{
		if (starDoingRoutine != null)
		{
			RoutineManager.Core.destroyRoutine(starDoingRoutine);
		}
		if (screenTween != null)
		{
			RoutineManager.Core.destroyRoutine(screenTween);
		}
		// Destroy takes effect at the end of the frame, so the sound call after it still runs;
		// OnDestroy then unregisters the back handler.
		Destroy(gameObject);
		MasterAudio.PlaySound("menu_back");
	}

	/// <summary>
	/// Fills the scroll list. The first row always shows the fame icon with levelsGained halved,
	/// e.g. 3 levels gives +1.5 and 2 gives +1. After it comes one row per Currency reward: key
	/// SOFT uses the coin icon and any other currency key uses iconEdgar. Rewards of other types
	/// get no row, and an empty list leaves only the fame row.
	/// </summary>
	public void ShowRewards(List<ItemConfigData> rewards, int levelsGained)
	{
		int count = rewards.Count;
		GameObject go = Instantiate(listItemPrefab);
		go.SetActive(true);
		RectTransform rt = go.GetComponent<RectTransform>();
		// SetParent keeps world values by default, so local scale and position are reset
		// afterwards to undo that.
		rt.SetParent(scrollViewContentRoot);
		rt.localScale = Vector3.one;
		rt.localPosition = Vector3.zero;
		FameListItem li = go.GetComponent<FameListItem>();
		li.contentIcon.sprite = iconFame;
		li.rewardText.text = "+" + (levelsGained*0.5f);
		for (int i = 0; i < count; i++)
		{

			if (rewards[i].itemType == ItemType.Currency)
			{
				go = Instantiate(listItemPrefab);
				go.SetActive(true);
				rt = go.GetComponent<RectTransform>();
				rt.SetParent(scrollViewContentRoot);
				rt.localScale = Vector3.one;
				rt.localPosition = Vector3.zero;
				li = go.GetComponent<FameListItem>();
				if (rewards[i].itemTypeKey == "SOFT")
				{
					li.contentIcon.sprite = iconCoin;
				} 
				else
				{
					li.contentIcon.sprite = iconEdgar;
				}
				li.rewardText.text = "+" + rewards[i].quantity;
			}
		}
	}
}
