/*
 * Shows fan tweets when buffs are collected, using a singleton view whose static helpers pick an
 * avatar sprite, a random message and a formatted username from the injected fan bonus config,
 * keyed by the avatar enum's name. Start subscribes to buff-collected and star-reached events. A
 * buff fills the left or right panel by lane and passes it to LevelUI, and three stars deactivate
 * both panels. The static helpers read instance, so Awake must run first.
 */
using System;
using UnityEngine;
using TabTale;
using System.Collections.Generic;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class TweetCanvas : GameView
	{
		/// <summary>
		/// Set in Awake, and every static helper dereferences it.
		/// </summary>
		public static TweetCanvas instance;

		[Header ("Twitter Panels")]
		public TwitterPanel		leftTwitterPanel;
		public TwitterPanel		rightTwitterPanel;

		public Sprite 			stacheAvatar;
		public Sprite 			teenAvatar;
		public Sprite 			hipsterAvatar;

		[Inject]
		public FanBonusConfigModel fanBonus {
			get; set;
		}

		public void Deactivate() {
				
		
		}

		// Static method to get the message randomly.
		public static string GetRandomFanMessage (Buff.Avatar avatar)
		{
			string message = string.Empty;

			List<string> messages = null;
			// The key is the enum name, such as "Hipster", and a missing key returns an empty
			// string. The integer Random.Range excludes its max, so the index runs from 0 to
			// Count-1.
			if (instance.fanBonus.messages.TryGetValue (avatar.ToString (), out messages)) {
				message = messages[UnityEngine.Random.Range (0, messages.Count)];
			}

			return message;
		}

		// Picks the avatar based on the Enum.
		public static Sprite PickAvatar (Buff.Avatar avatar)
		{
			Sprite avatarSprite = null;

			// Any other avatar value returns null.
			switch (avatar) {
			case Buff.Avatar.Stache:
				avatarSprite = instance.stacheAvatar;
				break;
			case Buff.Avatar.TeenGirl:
				avatarSprite = instance.teenAvatar;
				break;
			case Buff.Avatar.Hipster:
				avatarSprite = instance.hipsterAvatar;
				break;
			}

			return avatarSprite;
		}

		// Gets randomly the name of the character.
		public static string GetRandomFanName (Buff.Avatar avatar)
		{
			string title = string.Empty;

			List<string> usernames = null;
			if (instance.fanBonus.usernames.TryGetValue (avatar.ToString (), out usernames)) {
				string name = usernames [UnityEngine.Random.Range (0, usernames.Count)];

				// The handle is the name lowercased with spaces removed, so "Jane Doe" becomes
				// "@janedoe", shown in grey rich text.
				title = string.Format ("{0} <color=#4A4A4AFF>@{1}</color>", name, name.ToLower ().Replace (" ", string.Empty));
			}
				
			return title;
		}

		void OnBuffCollected (Buff buff)
		{
			// Lanes whose integer value is above 1 use the right panel, and lanes 0 and 1 use the
			// left.
			if ((int)buff.lane > 1) {
				rightTwitterPanel.Activate (PickAvatar (buff.avatar), GetRandomFanMessage (buff.avatar));
				rightTwitterPanel.Hide(); // Hides it solo.
				LevelUI.instance.Activate (rightTwitterPanel);
			} else {
				leftTwitterPanel.Activate (PickAvatar (buff.avatar), GetRandomFanMessage (buff.avatar));
				leftTwitterPanel.Hide(); // Hides it solo.
				LevelUI.instance.Activate (leftTwitterPanel);
			}
		}

		void OnStarReached(int star) {
			
			if(star == 3) {
				leftTwitterPanel.Deactivate ();
				rightTwitterPanel.Deactivate ();
			}
		}

		protected override void Awake ()
		{
			base.Awake ();
			instance = this;
		}

		protected override void Start ()
		{
			base.Start ();

			GetRandomFanMessage (Buff.Avatar.Hipster);

			GameEventManager.Events.buffCollected += OnBuffCollected;
			GameEventManager.Events.objectiveStarReached += OnStarReached;
		}
	}
}
