/*
 * Base behaviour for Facebook login UI. ButtonConnect checks for internet first, then either
 * reports an existing connection or starts a login. While a login is pending, it locks every child
 * selectable until the login signal arrives. On the first successful login, a reward is granted
 * with an unlock screen, and it is granted once more, without the screen, on the next completed
 * model sync. Subclasses decide what "connected" looks like through OnAlreadyConnected and
 * UpdateUI, which runs on enable, after login and after sync.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

using System;
using TabTale;

namespace TabTale.RunnerCore.HollywoodRush
{
	public abstract class FacebookBaseButton : GameView
	{
		public MapGuiControl mapGuiControl = null;

		[Inject]
		public ISocialNetworkService socialNetwork { get; set; }
		[Inject]
		public SocialStateModel socialStateModel { get; set; }
		[Inject]
		public SocialNetworkLoginCompletedSignal socialLoginCompletedSignal { get; set; }
		[Inject]
		public DeltaDNAManagerEvents deltaDNAmanager { get; set; }
		[Inject]
		public NetworkCheck networkCheck { get; set; }
		
		[Inject]
		public PlayerStateModel playerState { get; set; }
		[Inject]
		public CurrencyStateModel currencyStateModel { get; set; }
		[Inject]
		public InventoryStateModel inventoryState { get; set; }
		[Inject]
		public ModelSyncCompletedSignal completeModalSyncSignal { get; set; }

        /// <summary>
        /// Filled lazily on first use and rebuilt whenever the children change.
        /// </summary>
        protected Selectable[] _allSelectables = null;
        /// <summary>
        /// Set true in OnLogin after the first reward. It is cleared again by
        /// CollectFacebookReward.
        /// </summary>
        protected bool _shouldReward = false;

        /// <summary>
        /// The result is only the network's login flag; the two logs report ids but don't affect
        /// it.
        /// </summary>
        protected bool isLoggedInAndVerified
		{
			get
			{
				Debug.Log ("socialNetwork.IsLoggedIn? " + socialNetwork.IsLoggedIn + ", user id: " + socialNetwork.UserId);
				Debug.Log ("socialStateModel.GetState().facebookId? " + socialStateModel.GetState ().facebookId);
				return socialNetwork.IsLoggedIn;
			}
		}

		/// <summary>
		/// Grants 2500 soft currency, 10 hard currency and one CheerGirl item. The visual flag
		/// controls whether the unlock screen appears.
		/// </summary>
		protected void CollectFacebookReward(bool visual)
		{
			currencyStateModel.IncreaseCurrency (Currency.Type.SOFT, 2500);
			currencyStateModel.IncreaseCurrency (Currency.Type.HARD, 10);
			string cheer = "CheerGirl";
			inventoryState.IncreaseQuantity (cheer, 1);
            if (visual)
			    UnlockScreen.Create().UnlockCharacter(cheer);
            _shouldReward = false;
        }

        
        /// <summary>
        /// With no connection and no mapGuiControl assigned, the press does nothing.
        /// </summary>
        public virtual void ButtonConnect () {
			if (networkCheck.HasInternetConnection()) {
				if (isLoggedInAndVerified) {
					Debug.LogWarningFormat("{0} : Already Connected.",name.ToUpper());
					OnAlreadyConnected();
				}
				else {
					OnLoginStart();
				}
			}
			else if (mapGuiControl != null)	mapGuiControl.OpenNoInternetConnectionPanel();
            else
            {
            }
		}

		/// <summary>
		/// RemoveListeners mirrors these subscriptions, so the two signal handlers are active only
		/// between the two calls.
		/// </summary>
		protected override void AddListeners()
		{
			base.AddListeners();
			completeModalSyncSignal.AddListener(OnSyncCompleted);
			socialLoginCompletedSignal.AddListener(OnLogin);
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			
			completeModalSyncSignal.RemoveListener(OnSyncCompleted);
			socialLoginCompletedSignal.RemoveListener(OnLogin);
		}
		
		/// <summary>
		/// Disables every child selectable while the login is pending; OnLogin turns them back on.
		/// </summary>
		protected virtual void OnLoginStart()
		{
            if (_allSelectables == null) _allSelectables = GetComponentsInChildren<Selectable>();
            for (int i = 0, l = _allSelectables.Length; i < l; i++) { 
                Selectable selectable = _allSelectables[i];
                selectable.interactable = false;
            }
            deltaDNAmanager.FacebookLoginEvent(false);
            socialNetwork.Login();
        }

		protected virtual void OnLogin(bool success, string message)
		{
            // Selectables are re-enabled whatever the outcome; a failed login does nothing more.
            if (_allSelectables == null) _allSelectables = GetComponentsInChildren<Selectable>();
            for (int i = 0, l = _allSelectables.Length; i < l; i++) {
                Selectable selectable = _allSelectables[i];
                selectable.interactable = true;
            }

            if (success)
            {
                deltaDNAmanager.FacebookLoginEvent(true);

                // The player-state flag limits the visual reward to the first successful login.
                if (!playerState.IsFacebookLoginRewardCollected())
                {
					CollectFacebookReward(true);
                    // Must come after CollectFacebookReward, which clears this flag. In the other
                    // order it would end false and OnSyncCompleted would skip its grant.
                    _shouldReward = true;
                    playerState.SetFacebookLoginRewardCollected();
                }
                UpdateUI(isLoggedInAndVerified);


            }
		}

		protected virtual void OnSyncCompleted()
		{
			Debug.LogWarning("FacebookButtonLogin.OnSocialSyncCompleted");
            // Second grant, without the unlock screen; CollectFacebookReward clears the flag, so
            // it happens once.
            if (_shouldReward)
            {
                CollectFacebookReward(false);
            }
            UpdateUI(isLoggedInAndVerified);
        }

		protected abstract void OnAlreadyConnected();
		protected abstract void UpdateUI(bool isConnected);

		protected void OnEnable()
		{
			if (_allSelectables == null) _allSelectables = GetComponentsInChildren<Selectable>();
			UpdateUI(isLoggedInAndVerified);
        }

        /// <summary>
        /// Unity message on child changes; re-caches the selectables so locking covers new
        /// children.
        /// </summary>
        protected void OnTransformChildrenChanged()
		{
			_allSelectables = GetComponentsInChildren<Selectable>();
		}
	}
}
