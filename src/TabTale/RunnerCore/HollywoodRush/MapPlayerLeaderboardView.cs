/*
 * Builds a per-level friends leaderboard. CheckLoginAndShowleaderboard records the level and, when
 * logged in, requests fresh scores and rebuilds once they arrive; when logged out, it waits for a
 * login. ShowFBLeaderboard clears old rows and starts a coroutine that makes rows for friends with
 * a score who reached the level. The coroutine adds a highlighted "Me" row after the player photo
 * loads, sorts by score, parents and ranks the rows, then scrolls to the player. Friend avatars
 * load asynchronously and are matched to rows by index.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;


using System.Linq;


namespace TabTale.RunnerCore.HollywoodRush
{
	public class MapPlayerLeaderboardView : GameView
	{
		[Inject]
		public ISocialSync socialSync { get; set; }

		[Inject]
		public RelationshipsScoresUpdateSignal relationshipsScoresUpdateSignal { get; set; }

		[Inject]
		public RelationshipsUpdateSignal relationshipsUpdateSignal { get; set; }

		[Inject]
		public RelationshipScoreStateModel relationshipScoreStateModel { get; set; }

		[Inject]
		public RelationshipStateModel relationshipStateModel { get; set; }

		[Inject]
		public SocialStateModel socialStateModel { get; set; }

		[Inject]
		public RemoteImageService remoteImageService { get; set; }
		
		[Inject]
		public ISocialNetworkService socialNetwork { get; set; }
		
		[Inject]
		public LevelStateModel levelStateModel { get; set; }
		
		[Inject]
		public SocialNetworkLoginCompletedSignal socialLoginCompletedSignal { get; set; }
		
		[Inject]
		public GeneralParameterConfigModel generalParameters { get; set; }
		
		[Inject]
		public PictureLoadingManager pictureLoadingManager { get; set; }
		
		public GameObject parent = null;
		public GameObject prefab = null;
		public GameObject panel = null;
		public GameObject fbConnectButton = null;
		
		public ScrollRect scrollRect = null;
		
		public Sprite fbEmptyUserImage = null;

		/// <summary>
		/// Used by AddFakeFriendsToList, which cycles through the first 12 entries.
		/// </summary>
		public List<Sprite> fakeFriendsAvatars;
		
		/// <summary>
		/// Parallel to imageObjects by index for friend rows. The Me avatar is appended to
		/// imageObjects without a URL, so loader indexes only reach friend rows.
		/// </summary>
		private List<string> imageUrls;
		private List<Image> imageObjects;
		
		/// <summary>
		/// The last level passed to CheckLoginAndShowleaderboard; -1 until then. The signal
		/// handlers reuse it.
		/// </summary>
		public int level = -1;
		
		private bool expandable = true;
		
		/// <summary>
		/// Rows of the current build, before and after sorting.
		/// </summary>
		private List<FBFriendListElement> meAndFriendsItems = new List<FBFriendListElement>(30);

		/// <summary>
		/// The running build coroutine, kept so a newer build can stop it.
		/// </summary>
		private Coroutine showRoutine;
		
		public void CheckLoginAndShowleaderboard (int level) {
		
			this.level = level;
		
			if (socialNetwork.IsLoggedIn) {
				panel.SetActive(true);
				fbConnectButton.SetActive(false);

			    // Each signal listener is removed before it is added, so repeated calls don't
			    // subscribe twice.
			    socialSync.RefreshRelationsScores(level.ToString());

			    relationshipsScoresUpdateSignal.RemoveListener(OnRelationshipsScoresUpdateComplete);
			    relationshipsScoresUpdateSignal.AddListener(OnRelationshipsScoresUpdateComplete);
			}
			else {
				fbConnectButton.SetActive(true);
				socialLoginCompletedSignal.RemoveListener(OnSocialLoginCompleted);
				socialLoginCompletedSignal.AddListener(OnSocialLoginCompleted);
			}
			
			// Runs in both branches, drawing from cached data at once; the signal handlers trigger
			// a second rebuild.
			ShowFBLeaderboard (level);
		}
		
		public void setExpandable (bool expa) {
			expandable = expa;
			panel.GetComponent<LeaderboardsExpandScript> ().setExpandable (expa);
		}

		/// <summary>
		/// Unsubscribes all three handlers so no signal reaches a destroyed view.
		/// </summary>
		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			
			socialLoginCompletedSignal.RemoveListener(OnSocialLoginCompleted);
			relationshipsScoresUpdateSignal.RemoveListener(OnRelationshipsScoresUpdateComplete);
			relationshipsUpdateSignal.RemoveListener(OnRelationshipsUpdateComplete);
		}
		
		private void ShowFBLeaderboard(int level)
		{
			// Removes rows already placed under parent by an earlier build.
			foreach (Transform child in parent.transform)
			{
				Destroy(child.gameObject);
			}
			
			List<string> ids = new List<string>();
			foreach (RelationshipStateData friend in relationshipStateModel.GetAllSharedState())
			{
				ids.Add(friend.id);
					
		   		Debug.Log("MapPlayerLeaderboardView: Getting shared item ID " + friend.id + string.Empty);
			}

			int count = relationshipStateModel.GetFriendCount();

			// A build still waiting on the player's photo is stopped, and its rows not yet placed
			// under parent go with it.
			if (showRoutine != null)
			{
				StopCoroutine(showRoutine);
			}
			foreach (FBFriendListElement item in meAndFriendsItems)
			{
				Destroy(item.gameObject);
			}
			meAndFriendsItems.Clear();

			// Inertia stays off while rows are rebuilt and comes back on once they are placed.
			scrollRect.inertia = false;

			showRoutine = StartCoroutine(ShowFBFriendsLeaderboard(ids, level));
			
			Debug.Log("MapPlayerLeaderboardView: Showing FB friends leaderboard panel for level " + level + string.Empty);
		}
		
		private IEnumerator ShowFBFriendsLeaderboard(List<string> ids, int level)
		{
			string playerName = socialStateModel.GetPlayerName();
			string playerPhotoUrl = socialStateModel.GetProfileImage().value;
			string playerId = socialStateModel.GetPlayerId();
			Debug.Log("MAP LEADERBOARD VIEW"+playerPhotoUrl);
			int playerScore = 0;

			var levelState = levelStateModel.GetLevel(level.ToString ());

			// The stored level score, raised to the runtime total score when that is higher.
			playerScore = levelState.score;
			
			if (null != GameRuntime.Runtime && playerScore < GameRuntime.Runtime.totalScore) {
				playerScore = GameRuntime.Runtime.totalScore;
			}
			string levelId = level.ToString ();

			imageUrls = new List<string>();
			imageObjects = new List<Image>();
			
			// Friend rows are made only when logged in and scores exist for this level.
			if (socialNetwork.IsLoggedIn) {
				var scores = relationshipScoreStateModel.GetScores(levelId);
				if (scores != null) {
					int count = ids.Count;
					for (int i = 0; i < count; ++i) {
						bool scoreExists = scores.Exists (x => x.playerId == ids [i]);
						// A friend needs a score entry, must not be the player, and must have
						// reached the level. For example, a friend whose max level is 4 is skipped
						// on level 5.
						if (scoreExists && ids [i] != playerId) {
							string photoUrl = relationshipStateModel.GetFriendImage (ids [i]);

							string name = relationshipStateModel.GetFriendName (ids [i]);

							int levelReached = relationshipStateModel.GetFriendMaxLevel (ids [i]);


							int score = scores.FirstOrDefault (x => x.playerId == ids [i]).score;


							if (level <= levelReached) {
								// Provisional rank; it is overwritten after sorting.
								int friendNumber = i + 1;
								imageUrls.Add (photoUrl);
				
								name = NameCut (name);
				
								FBFriendListElement leaderboardElement = GetLeaderboardElement();
				
								leaderboardElement.rank.text = friendNumber.ToString ();
							
								imageObjects.Add (leaderboardElement.avatar);
							
								leaderboardElement.name.text = name;
								leaderboardElement.score.text = score.ToString ();

						
								leaderboardElement.scoreNumber = score;
							
								meAndFriendsItems.Add (leaderboardElement);
							}
						}
					}
				}
			}
			
			// The Me row exists only when the player has a photo URL. The yield waits for that
			// download.
			if (!string.IsNullOrEmpty(playerPhotoUrl))
			{
		    	WWW www = remoteImageService.getCachedWWW(playerPhotoUrl);
	        	yield return www;
		        Texture2D tex = www.texture;
		        Sprite playerImage = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				playerName = NameCut(playerName);
				
				FBFriendListElement element = GetLeaderboardElement();
				
				// This orange also marks the Me row, which the loop below finds by colour.
				element.background.color = new Color32(255, 192, 0, 255);
				element.name.text = "Me";
				element.avatar.sprite = playerImage;

				imageObjects.Add(element.avatar);
				
				element.score.text = playerScore.ToString ();
				
				element.scoreNumber = playerScore;
				
				meAndFriendsItems.Add(element);
			}
			
			// Starts only after the URL and avatar lists are complete, so the callback indexes
			// line up.
			pictureLoadingManager.LoadImages(imageUrls, PictureLoaderCallback);
			
			// Sorts highest score first. List.Sort is not stable, so rows with equal scores have
			// no fixed order.
			meAndFriendsItems.Sort(delegate(FBFriendListElement x, FBFriendListElement y) {
				if (x.scoreNumber < y.scoreNumber) {
					return 1;
				}
				else if (x.scoreNumber > y.scoreNumber) {
					return -1;
				}
				else {
					return 0;
				}
			});
			
			int meIndex = -1;
			Color32 meColor = new Color32(255, 192, 0, 255);
			
			int countFriends = meAndFriendsItems.Count;
			for (int i = 0; i < countFriends; ++i) {
			    FBFriendListElement leaderboardElement = meAndFriendsItems[i];
			    
				// Reparenting keeps world placement, so rotation, depth and scale are reset for
				// rows to sit flat in the content.
				leaderboardElement.transform.SetParent(parent.transform);
				leaderboardElement.transform.localEulerAngles = Vector3.zero;
				leaderboardElement.transform.localPosition = new Vector3(leaderboardElement.transform.localPosition.x, leaderboardElement.transform.localPosition.y, 0f);
				leaderboardElement.transform.localScale = Vector3.one;
				
				leaderboardElement.rank.text = (i + 1).ToString();
				leaderboardElement.transform.SetAsLastSibling();
				
				// Any row whose background equals the Me colour sets meIndex; the last match wins.
				if (leaderboardElement.background.color == meColor) {
				    meIndex = i;
				}
			}
			
			scrollRect.inertia = true;
		    // scroll to my position
			if (meIndex > -1)
			{
				float screenSize = gameObject.GetComponent<RectTransform>().rect.height;
				// Rows are taken as 143 units tall, and scrolling happens only when the list is
				// taller than the view.
				if (screenSize < countFriends * 143) {
					float myPosition = meIndex * 143f;
					// Centres the player's row and clamps to the content. For example, a 1000-unit
					// view with 20 rows and meIndex 10 gives 1430 + 70 - 500 = 1000, within 0 to
					// 1860.
					float position = myPosition + 70f - screenSize / 2f;
					if (position < 0f) {
						position = 0f;
					}
					if (position > countFriends * 143f - screenSize)
					{
					    position = countFriends * 143f - screenSize;
					}
					
					// Waits one frame, then stops any scroll motion and sets the content's y
					// directly.
					yield return null;

					scrollRect.StopMovement();
				    parent.transform.localPosition = new Vector3(parent.transform.localPosition.x, position, parent.transform.localPosition.z);
				}
		    }			
		}

		public void PictureLoaderCallback (Sprite loadedSprite, int index) {
			// index is the friend's position in imageUrls, which matches its slot in imageObjects.
			imageObjects.ElementAt (index).sprite = loadedSprite;
		}

		/// <summary>
		/// Keeps the first word after trimming, split on a space or a tab. For example, "  Ann Lee"
		/// becomes "Ann".
		/// </summary>
		private string NameCut (string s) {
			char[] chars = new char[2];
			chars [0] = ' ';
			chars [1] = '\t';
			return s.Trim().Split(chars)[0];
		}

		private FBFriendListElement GetLeaderboardElement () {
			// The row is created unparented; ShowFBFriendsLeaderboard parents it after sorting.
			return Instantiate<GameObject> (prefab).GetComponent<FBFriendListElement> ();
		}
		
		private void OnSocialLoginCompleted(bool isLoggedIn, string userId) {
		    // Acts only if the panel is shown and the login holds. It refreshes relationships and
		    // redraws.
		    if (panel.activeInHierarchy && socialNetwork.IsLoggedIn) {

		        socialSync.RefreshRelationships();
		        relationshipsUpdateSignal.RemoveListener(OnRelationshipsUpdateComplete);
		        relationshipsUpdateSignal.AddListener(OnRelationshipsUpdateComplete);
		        CheckLoginAndShowleaderboard(level);
		    }
		    
		    // Unsubscribes in every case, so each registration handles one login result.
		    socialLoginCompletedSignal.RemoveListener(OnSocialLoginCompleted);
		}
		
		private void OnRelationshipsScoresUpdateComplete(HashSet<string> levels) {
		    
		    ShowFBLeaderboard(level);

			// One-shot: a later CheckLoginAndShowleaderboard call subscribes it again.
			relationshipsScoresUpdateSignal.RemoveListener(OnRelationshipsScoresUpdateComplete);
		}
		
		private void OnRelationshipsUpdateComplete() {
		    CheckLoginAndShowleaderboard(level);
		    
		    relationshipsUpdateSignal.RemoveListener(OnRelationshipsUpdateComplete);
		}

		/// <summary>
		/// Pads the row list up to 10. For example, 3 rows gain 7 fakes with keys fb_fake_friend_1
		/// to fb_fake_friend_7. Missing names and scores default to "Friend" and 1.
		/// </summary>
		private void AddFakeFriendsToList()
		{
			int countToAdd = 10 - meAndFriendsItems.Count;
			if (countToAdd <= 0) return;
			for (int i = 1; i <= countToAdd; i++) {
				FBFriendListElement leaderboardElement = GetLeaderboardElement();
				string friendNameKey = "fb_fake_friend_" + i.ToString();
				string friendName = generalParameters.GetString (friendNameKey, "Friend");
				int friendScore = generalParameters.GetInt (friendNameKey + "_score", 1);
			
				leaderboardElement.name.text = friendName;
				leaderboardElement.avatar.sprite = fakeFriendsAvatars[(i - 1) % 12];

				leaderboardElement.score.text = friendScore.ToString ();
				
				leaderboardElement.scoreNumber = friendScore;
				
				meAndFriendsItems.Add(leaderboardElement);
			}
		}
	}
	
}
