/*
 * Builds a top-score leaderboard for the player and their social-network friends inside a panel
 * that Show and Hide toggle. ShowTopScoreLeaderboard clears the old rows, collects friend ids and
 * runs a coroutine. The coroutine creates a highlighted Me row, adds a row per friend when logged
 * in, pads with configured fake friends up to 10 rows, sorts by score, numbers the ranks and
 * scrolls the list to the player. Avatar URLs go to pictureLoadingManager and come back through
 * PictureLoaderCallback by index. A request made before initialization waits in needsDisplay until
 * OnRegister or OnEnable, and a completed social login rebuilds the list.
 */
namespace TabTale.RunnerCore.HollywoodRush
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using strange.extensions.signal.impl;
	using UnityEngine;
	using TabTale;
	using UnityEngine.UI;
	
	
	public class TopScoreLeaderboardView : GameView
	{
		public GameObject parent;
		public GameObject prefab;
		public GameObject panel;
		public GameObject fbConnectButton;
		public GameObject fbInviteFriendsButton;

		/// <summary>
		/// imageUrls and imageObjects run in parallel: URL k is loaded into avatar k, which is how
		/// PictureLoaderCallback's index finds its Image.
		/// </summary>
		List<string> imageUrls;
		List<Image> imageObjects;
		private List<string> ids = new List<string>();
		
		[Inject]public ISocialSync socialSync 			{ get; set; }
		[Inject]public RelationshipScoreStateModel relationshipScoreStateModel { get; set; }
		[Inject]public RelationshipStateModel relationshipStateModel 			{ get; set; }
		[Inject]public RemoteImageService remoteImageService 					{ get; set; }
		[Inject]public ISocialNetworkService socialNetworkService 				{ get; set; }
		[Inject]public LevelStateModel levelStateModel 						{ get; set; }
		[Inject]public SocialNetworkLoginCompletedSignal socialLoginCompletedSignal { get; set; }
		[Inject]public ProgressStateModel progressStateModel 					{ get; set; }
		[Inject]public SocialStateModel socialStateModel 						{ get; set; }
		[Inject]public PictureLoadingManager pictureLoadingManager 			{ get; set; }
		[Inject]public BackButtonManager backButtonManager 					{ get; set; }
		[Inject]public GeneralParameterConfigModel generalParameters 			{ get; set; }
		
		/// <summary>
		/// Every row of the current build, real and fake, which is sorted to give the ranking.
		/// </summary>
		private List<FBFriendListElement> meAndFriendsItems = new List<FBFriendListElement>(30);
		
		public List<Sprite> fakeFriendsAvatars;
		
		/// <summary>
		/// initialized is set by OnRegister or OnEnable. Until then ShowTopScoreLeaderboard only
		/// raises needsDisplay, and whichever of those two runs first does the deferred build.
		/// </summary>
		private bool initialized = false;
		private bool needsDisplay = false;
		
		protected override void Awake ()
		{
			base.Awake ();
			initialized = false;
			// Both buttons stay hidden until the login state is checked on register or enable.
			fbInviteFriendsButton.SetActive(false);
			fbConnectButton.SetActive(false);
		}
		    
		protected override void AddListeners()
		{
			base.AddListeners ();
			socialLoginCompletedSignal.AddListener(OnSocialLoginCompleted);
		}
		
		protected override void OnRegister()
		{
			base.OnRegister ();					// Call base implementations.
			
			// A logged-in player sees the invite button and a logged-out one the connect button;
			// the same toggle runs on enable and on each rebuild.
			if (socialNetworkService.IsLoggedIn)
			{
				fbInviteFriendsButton.SetActive(true);
				fbConnectButton.SetActive(false);
			}
			else
			{
				fbInviteFriendsButton.SetActive(false);
				fbConnectButton.SetActive(true);
			}

			initialized = true;
			
			if (needsDisplay)
			{
				ShowTopScoreLeaderboard();
			}

		}

		void OnEnable ()	{
			if (socialNetworkService.IsLoggedIn) {
				fbInviteFriendsButton.SetActive (true);
				fbConnectButton.SetActive (false);
			} else {
				fbInviteFriendsButton.SetActive (false);
				fbConnectButton.SetActive(true);
			}

			initialized = true;
			
			if (needsDisplay)
			{
				ShowTopScoreLeaderboard();
			}
		}
		
		void OnDisable()
		{

			// Disabling drops the login listener, so a login while hidden does not rebuild; Show
			// adds it back once initialized.
			socialLoginCompletedSignal.RemoveListener(OnSocialLoginCompleted);
		}
		
		protected override void OnDestroy()	// This is ran when we destroy the scene (when moving to the next scene or ending a session)
		{
			base.OnDestroy();

			socialLoginCompletedSignal.RemoveListener(OnSocialLoginCompleted);

			backButtonManager.RemoveBackButtonHandler (HandleBackButton);
		}

		public void Hide()
		{
			socialLoginCompletedSignal.RemoveListener(OnSocialLoginCompleted);
			// The parent object is hidden rather than this view itself, so the whole panel goes
			// away.
			transform.parent.gameObject.SetActive(false);

			backButtonManager.RemoveBackButtonHandler (HandleBackButton);
		}

		[Inject] public DeltaDNAManagerEvents deltaDNAManagerEvents { get; set; }

		public void Show()
		{
			
			if (initialized)
			{
				socialLoginCompletedSignal.AddListener(OnSocialLoginCompleted);
			}
			// The parent is activated before the build because Unity does not start a coroutine on
			// an inactive object. Activation may also run OnEnable, which sets initialized.
			transform.parent.gameObject.SetActive(true);
			ShowTopScoreLeaderboard();
			deltaDNAManagerEvents.LeaderboardEvent ("Friends");
		}

		public bool HandleBackButton()
		{
			Hide ();
			return true;
		}
		
		public void ShowTopScoreLeaderboard()
		{
			if (!initialized)
			{
				needsDisplay = true;
				return;
			}
			needsDisplay = false;

			// Each build registers the back handler; Hide, the back press itself and OnDestroy
			// remove it.
			backButtonManager.AddBackButtonHandler (HandleBackButton);

             if (socialNetworkService.IsLoggedIn)
			{
				fbInviteFriendsButton.SetActive (true);
				fbConnectButton.SetActive (false);
			}
			else
			{
				fbInviteFriendsButton.SetActive (false);
				fbConnectButton.SetActive (true);
			}

 			// Old rows are destroyed, and Unity removes them at the end of the frame, after the
 			// new rows are built.
 			foreach(Transform child in parent.transform)
			{
				GameObject.Destroy(child.gameObject);
			}
 			
			ids.Clear();
			foreach (var item in relationshipStateModel.GetAllSharedState())
			{
				ids.Add(item.id);
				Debug.Log ("TopScoreLeaderboardView: Getting shared item ID " + item.id + "");
			}
			// This count is read only for the log line below; the list is built from ids.
			int count = relationshipStateModel.GetFriendCount();
			
			StartCoroutine(ShowTopScoreLeaderboard(ids));
			
			Debug.Log("TopScoreLeaderboardView: Showing FB friends leaderboard panel for " + count + " friends");
			
			
		}    

		/// <summary>
		/// All rows are built before the only yield, so the list is complete in the frame it is
		/// called.
		/// </summary>
		private IEnumerator ShowTopScoreLeaderboard(List<string> ids)
		{
			int playerScore = progressStateModel.GetTopScore();
			meAndFriendsItems.Clear();
			imageUrls = new List<string>();
			imageObjects = new List<Image>();
			
			// Only a logged-in player gets a profile photo and friend rows. Otherwise the list is
			// Me plus fake friends, and no avatar is requested for Me.
			if (socialNetworkService.IsLoggedIn)
			{
				string playerName = socialStateModel.GetPlayerName();
				
				string playerPhotoUrl = socialStateModel.GetProfileImage().value;
				imageUrls.Add(playerPhotoUrl);
				
				playerName = NameCut(playerName);
				
				FBFriendListElement leaderboardElement = CreateLeaderboardElement();
				// This gold background is also how the ranking loop finds the player's row after
				// sorting, so other rows must not use this exact colour.
				leaderboardElement.background.color = new Color32(255, 192, 0, 255);
				imageObjects.Add(leaderboardElement.avatar);
				
				leaderboardElement.name.text = "Me";
				leaderboardElement.scoreNumber = playerScore;
				leaderboardElement.score.text = playerScore.ToString();
				leaderboardElement.rewardButton.gameObject.SetActive(false);
				meAndFriendsItems.Add(leaderboardElement);
				
				int friendCount = ids.Count;
				for (int i = 0; i < friendCount; i++)
				{
					string photoUrl = relationshipStateModel.GetFriendImage(ids[i]);
					string name 	= relationshipStateModel.GetFriendName(ids[i]);
					int score 		= relationshipStateModel.GetFriendTopScore(ids[i]);
					
					imageUrls.Add(photoUrl);
					name = NameCut(name);
					
					leaderboardElement = CreateLeaderboardElement();
					leaderboardElement.transform.SetParent(parent.transform);
					imageObjects.Add(leaderboardElement.avatar);
					
					leaderboardElement.name.text = name;
					leaderboardElement.score.text = score.ToString();
					leaderboardElement.scoreNumber = score;
					
					meAndFriendsItems.Add(leaderboardElement);
										
				}
			}
			else 
			{
				Debug.Log (" . . . . . . . . . . . . . . . . . . not logged in");	
				FBFriendListElement leaderboardElement = CreateLeaderboardElement();
				leaderboardElement.background.color = new Color32(255, 192, 0, 255);

				leaderboardElement.name.text = "Me";
				leaderboardElement.scoreNumber = playerScore;
				leaderboardElement.score.text = playerScore.ToString();
				leaderboardElement.rewardButton.gameObject.SetActive(false);
				meAndFriendsItems.Add(leaderboardElement);
			}
			
			// Loads start before padding and sorting. The callback indexes imageObjects, whose
			// order is fixed at this point, so re-sorting the rows later does not misplace
			// avatars.
			pictureLoadingManager.LoadImages(imageUrls, PictureLoaderCallback);
			
			
			
			
			AddFakeFriendsToList();
			// Sorts by score, highest first. List.Sort is not stable, so rows with equal scores
			// may come out in any order.
			meAndFriendsItems.Sort( 	delegate( FBFriendListElement x, FBFriendListElement y )
				{
					if (x.scoreNumber < y.scoreNumber) 
					{
						return 1;
					}
					if (x.scoreNumber > y.scoreNumber) 
					{
						return -1;
					}
					return 0;
				}
			);
			
			int meIndex = -1;
			Color32 meColor = new Color32(255, 192, 0, 255);
			int count = meAndFriendsItems.Count;
			for (int i = 0; i < count; i++)
			{
				FBFriendListElement leaderboardElement = meAndFriendsItems[i];
				leaderboardElement.transform.SetParent(parent.transform);
				leaderboardElement.transform.localEulerAngles = new Vector3(0, 0, 0);
				leaderboardElement.transform.localPosition = new Vector3(leaderboardElement.transform.localPosition.x, leaderboardElement.transform.localPosition.y, 0);
				leaderboardElement.transform.localScale = new Vector3(1f, 1f, 1f);
				// Rank is the 1-based position after sorting, and SetAsLastSibling makes the child
				// order match it.
				leaderboardElement.rank.text = (i+1).ToString();
				leaderboardElement.transform.SetAsLastSibling();
				
				if (leaderboardElement.background.color == meColor)
				{
					meIndex = i;
				}
			}
			
			
			// Rows are taken as 143 units tall, and scrolling happens only when all rows exceed
			// the view height. Example: 10 rows, a view of 800 and the player at index 5 give 715
			// + 70 - 400 = 385, inside the 0..630 range (1430 - 800), so the list moves up 385.
			if (meIndex > -1)
			{
				float screenSize = gameObject.GetComponent<RectTransform>().rect.height;
				if (screenSize < count * 143)
				{
					float myPosition = meIndex * 143;
					float position = myPosition + 70 - screenSize / 2;
					if (position < 0)
					{
						position = 0;
					}
					if (position > count * 143 - screenSize)
					{
						position = count * 143 - screenSize;
					}
					
					parent.transform.localPosition = new Vector3(parent.transform.localPosition.x, position, parent.transform.localPosition.z);
				}
				
			}
			
			yield return null;
		}

		/// <summary>
		/// index is the position in the loaded URL list, which matches the imageObjects order.
		/// </summary>
		public void PictureLoaderCallback(Sprite loadedSprite, int index)
		{
			imageObjects.ElementAt(index).sprite = loadedSprite;
			
		}

		/// <summary>
		/// Keeps only the first word after trimming, e.g. '  First Last ' gives 'First'; an empty
		/// name returns an empty string.
		/// </summary>
		string NameCut(string s)
		{
			char[] delimiters = new char[] {' ', '\t'};
			s = s.Trim();
			
			return s.Split(delimiters)[0];
		}
		
		/// <summary>
		/// Every row, including the player's, starts with its reward button hidden.
		/// </summary>
		FBFriendListElement CreateLeaderboardElement()
		{
			GameObject newObject = Instantiate(prefab);
			FBFriendListElement element = newObject.GetComponent<FBFriendListElement>();
			element.rewardButton.gameObject.SetActive(false);
			return element;
		}
		
		/// <summary>
		/// Any login result rebuilds the list, which reads the login state again and redoes the
		/// button toggle.
		/// </summary>
		void OnSocialLoginCompleted(bool isLoggedIn, string userId)
		{
			Debug.LogWarning("FB Login complete");
			ShowTopScoreLeaderboard();
		}
		
		
		/// <summary>
		/// Pads the list to 10 rows; with only Me present it adds 9. Name and score come from keys
		/// fb_fake_friend_1 to fb_fake_friend_9 and their _score variants, falling back to Friend
		/// and 1. Avatars cycle by (i-1) % 12, so fakeFriendsAvatars needs an entry for each index
		/// used.
		/// </summary>
		void AddFakeFriendsToList()
		{
			int friendsToAdd = 10 - meAndFriendsItems.Count;
			if (friendsToAdd <= 0)
			{
				return;
			}
			for (int i=1; i<=friendsToAdd; i++)
			{
				FBFriendListElement leaderboardElement = CreateLeaderboardElement();
				
				string configIndex = "fb_fake_friend_" + i.ToString();
				string name 	= generalParameters.GetString(configIndex, "Friend");
				int score 		= generalParameters.GetInt(configIndex + "_score", 1);
				
				leaderboardElement.name.text = name;
				leaderboardElement.avatar.sprite = fakeFriendsAvatars[(i-1) % 12];
				
				leaderboardElement.score.text = score.ToString();
				leaderboardElement.scoreNumber = score;
				
				meAndFriendsItems.Add(leaderboardElement);
			}
		}
	}
	
	
}
