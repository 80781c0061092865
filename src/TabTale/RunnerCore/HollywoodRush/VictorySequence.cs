/*
 * Plays the end-of-level victory cutscene when three or more stars are reported or the T key is
 * pressed. It first resets the scene objects, then runs a routine that fades in a white backdrop,
 * tweens the player camera from the gameplay camera's position to a fixed target, triggers the
 * victory animation, and slides the objective banner across its anchors. Only one routine is kept:
 * PlayVictory and OnLevelRestart destroy the stored one first. The gameplay camera controller is
 * off during the sequence and is turned back on at its end or on restart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using System.Text.RegularExpressions;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class VictorySequence : MonoBehaviour
	{
		public Transform holder;
		public PlayerController player;
		public CameraController camController;
		public Transform playerCamera;
		public Transform gameCamera;
		[Header("UI")]
		public Transform uiHolder;
		public SpriteRenderer whiteBackground;
		public Transform playerTarget;
		public Transform customCamTarget;
		public SpriteRenderer stripes;
		public RectTransform objectiveBanner;
		/// <summary>
		/// These are the banner positions: index 0 is the reset spot, and indices 1 and 2 are the
		/// tween targets in that order, so at least three entries are needed.
		/// </summary>
		public RectTransform[] Anchors = new RectTransform[3];
		public Text objectiveDescription;
		[Header("SFX")]
		public ParticleSystem[] winSfx;
		/// <summary>
		/// Holds the handle of the running routine, so that a replay or restart can destroy it
		/// before it finishes.
		/// </summary>
		private Routine victoryRoutineNode;

		void Start()
		{
			// Star progress can start the cutscene, and a level restart stops and hides it.
			GameEventManager.Events.objectiveStarReached += OnStarAchieved;
			CoreEventManager.Events.levelRestart += OnLevelRestart;
		}

		void Update()
		{
			if(Input.GetKeyDown(KeyCode.T) )
			{
				PlayVictory();
			}
		}

		public void Init()
		{
			holder.gameObject.SetActive (false);
			uiHolder.gameObject.SetActive (false);
			// Makes the background fully transparent white, so the routine's 0.5 second tween
			// fades it in from nothing.
			whiteBackground.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
			Color c = stripes.color;
			c.a = 0.0f;
			stripes.color = c;
			gameCamera.gameObject.SetActive (false);
			objectiveBanner.localPosition = Anchors [0].localPosition;
		}

		public void OnStarAchieved(int starAmount)
		{
			// Any count of three or more plays the sequence, so a report of 2 does nothing.
			if (starAmount >= 3)
			{
				PlayVictory();
			}
		}

		public void OnLevelRestart()
		{
			// A running sequence is stopped so it neither shows again nor ends the new run, and the
			// camera controller it disabled is turned back on.
			if (victoryRoutineNode != null)
				RoutineManager.Core.destroyRoutine (victoryRoutineNode);
			holder.gameObject.SetActive (false);
			camController.gameObject.SetActive (true);
		}

		public void PlayVictory()
		{
			Init ();

			LevelUI.instance.SetState (LevelUI.State.END_IDLE);
			// Destroying the old routine first stops two routines from tweening the same objects.
			if (victoryRoutineNode != null)
				RoutineManager.Core.destroyRoutine (victoryRoutineNode);
			MasterAudio.TriggerPlaylistClip ("RunEndStart");
			victoryRoutineNode = RoutineManager.Core.startRoutine (PlayVictoryRoutine());
		}

		public System.Collections.IEnumerable PlayVictoryRoutine()
		{
			PlayerController.player.animator.SetLayerWeight (2, 0.0f);
			holder.gameObject.SetActive (true);
			whiteBackground.gameObject.SetActive (true);
			gameCamera.gameObject.SetActive (true);

			string desc = GameRuntime.Runtime.currentObjective.description.description;
			// Splitting on the marker and joining the first two pieces around the value replaces
			// the %n. For example, "Collect %n coins" with an amount of 50 becomes "Collect 50
			// coins".
			if (desc.Contains ("%n"))
			{
				string[] parts = Regex.Split (desc, "%n");
				Int32 amount = GameRuntime.Runtime.currentObjective.description.threeStarAmount;
				desc = parts [0] + amount + parts [1];
			}
			// The %p marker is replaced the same way, with the name of the objective's powerup
			// type.
			if (desc.Contains ("%p"))
			{
				string[] parts = Regex.Split (desc, "%p");
				desc = parts [0] + Powerup.GetPowerupName(GameRuntime.Runtime.currentObjective.description.powerupType) + parts [1];
			}
			objectiveDescription.text = desc;

			Go.to (whiteBackground, 0.5f, new GoTweenConfig().colorProp("color", new Color (1, 1, 1, 1.0f), false));

			// The sequence root and player camera take the gameplay camera's place before its
			// controller is disabled.
			this.transform.position = camController.transform.position;
			playerCamera.position = camController.gameCamera.transform.position;
			playerTarget.position = player.transform.position;
			camController.gameObject.SetActive (false);

			Go.to (player.transform, 0.4f, new GoTweenConfig().position(player.transform.position + Vector3.forward, false));
			yield return 0.2f;
			uiHolder.gameObject.SetActive (true);

			Go.to (playerCamera, 0.6f, new GoTweenConfig().position(customCamTarget.position, false).rotation( customCamTarget.rotation, false).setEaseType( GoEaseType.SineOut));

			yield return 0.3f;
			gameCamera.gameObject.SetActive (false);

			int l = winSfx.Length;
			for (int i = 0; i < l; i++)
				winSfx [i].Play ();

			player.animator.SetTrigger ("victory");
			// The victorySelector parameter is 1 while the player has the FLY state and 0
			// otherwise, so the animator can branch on it.
			if (player.playerHasState (PlayerState.FLY))
			{
				player.animator.SetFloat ("victorySelector", 1.0f);
			}
			else
			{
				player.animator.SetFloat ("victorySelector", 0.0f);
			}

			yield return 0.5f;
			// The stripes' scale is saved, zeroed, then tweened back, so they grow in while fading
			// to full alpha and slowly rolling 150 degrees over 10 seconds.
			Vector3 size = stripes.transform.localScale;
			stripes.transform.localScale = Vector3.zero;

			Go.to (stripes.transform, 0.6f, new GoTweenConfig().scale(size, false).setEaseType(GoEaseType.BackOut));
			Color c = stripes.color;
			c.a = 1.0f;
			Go.to (stripes, 1.0f, new GoTweenConfig().colorProp("color", c, false).setEaseType(GoEaseType.BackOut));

			Go.to (stripes.transform, 10.0f, new GoTweenConfig().localRotation(Quaternion.Euler(Vector3.forward * 150.0f), false));

			Go.to (objectiveBanner, 0.5f, new GoTweenConfig().position(Anchors [1].position, false).setEaseType(GoEaseType.BackOut));

			yield return 1f;

			Go.to (objectiveBanner, 0.5f, new GoTweenConfig().position(Anchors [2].position, false).setEaseType(GoEaseType.BackOut));

			yield return 2f;

			// This is the same cleanup as OnLevelRestart, followed by raising endIdle.
			holder.gameObject.SetActive (false);
			camController.gameObject.SetActive (true);
			GameEventManager.Events.endIdle.Invoke ();
		}
	}
}
