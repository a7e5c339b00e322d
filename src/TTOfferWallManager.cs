using TTWebServices;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using TapjoyUnity;
using TTWebServices.Tapjoy;

// Manages all our Tapjoy connections, setup, awarding, etc...
public class TTOfferWallManager : MonoBehaviour
{
	// Tapjoy API Key
	private const string ANDROID_KEY = "YOUR_TAPJOY_ANDROID_SDK_KEY";
	private const string IOS_KEY = "YOUR_TAPJOY_IOS_SDK_KEY";

	private static bool _tapjoyIsEnabled = false;
	public static bool IsEnabled()
	{
		return _tapjoyIsEnabled && Instance != null;
	}
	private static bool VERBOSE_LOGGING = true;

	// Singleton
	public static TTOfferWallManager Instance;

	// Key is placement name, value is Tapjoy placement object
	private Dictionary<string, TJPlacement> _placements = new Dictionary<string, TJPlacement>()
	{
		{ "BuyCash", null },
		{ "BuyPremium", null }
	};

	// Delegate for if we are trying to connect and what to do after we have/have not connected
	private Action _connectSuccessCallback = null;
	private Action _connectFailureCallback = null;

	// If we should download content after Tapjoy initializes, track the placement
	private string _placementToShowWhenReady = null;

	// We track what our cognito ID is (or what we think it is)
	private string _userId;
	private bool _shouldExecuteCredentialChange = false;

	public static void ShowCashOfferWall()
	{
		Log("ShowCashOfferWall()");

		ShowPlacement("BuyCash");
	}

	public static void ShowPremiumOfferWall()
	{
		Log("ShowPremiumOfferWall()");

		ShowPlacement("BuyPremium");
	}

	private static void ShowPlacement(string placementName)
	{
		if(IsEnabled())
		{
			// Polish - This should never arise but just in case we get an invalid placement... tell the player about it
			if(!Instance._placements.ContainsKey(placementName))
			{
				var button = new PopupButton(LocalizationKey.OKAY, null);
				var message = iLoc.T(LocalizationKey.TAPJOY_FAILED_DOWNLOAD) + " Error misconfigured placement";
				ScreenManager.Instance.CreateMiniPopup(message, button, null);
			}
			else
			{
				var placement = Instance._placements[placementName];
				
				// If we already have a convenient placement object, try to show content
				if(placement != null)
				{
					Instance.ShowContentWhenReady(placement);
				}
				// If we don't have a placement object, that means we're probably without a connection - wait until we connect to recreate them
				else
				{
					Instance.WhileTapjoyIsConnected(
						()=>
						{
							Instance.CreatePlacements();
							Instance.ShowContentWhenReady(Instance._placements[placementName]);
						},
						()=>
						{
							var button = new PopupButton(LocalizationKey.OKAY, null);
							var message = iLoc.T(LocalizationKey.TAPJOY_FAILED_DOWNLOAD);
							ScreenManager.Instance.CreateMiniPopup(message, button, null);
						}
					);
				}
			}
		}
	}

	public static void CheckPendingOffers(Action<Dictionary<string, int>> onCheckComplete = null)
	{
		Dictionary<string, int> awards = new Dictionary<string, int>();
		
		if (!IsEnabled())
		{
			if (onCheckComplete != null)
			{
				onCheckComplete(awards);
			}
			
			return;
		}
		
		TTWebServices.Tapjoy.Service.GetPendingRewards(
			(pendingResponse) =>
			{
				List<string> rewardsToClaim = new List<string>();
				int premiumHorseshoesAwarded = 0;
				int cashAwarded = 0;
				
				foreach (PendingReward reward in pendingResponse.pendingRewards)
				{
					switch (reward.currency)
					{
					case "horseshoes":
						premiumHorseshoesAwarded += (int)reward.amount;
						rewardsToClaim.Add(reward.id);
						break;
					case "bucks":
						cashAwarded += (int)reward.amount;
						rewardsToClaim.Add(reward.id);
						break;
					default:
						Logger.Error("Tapjoy reward for invalid currency " + reward.currency);
						break;
					}
				}
				
				if (premiumHorseshoesAwarded > 0)
				{
					awards.Add("premium", premiumHorseshoesAwarded);
				}
				
				if (cashAwarded > 0)
				{
					awards.Add("cash", cashAwarded);
				}

				if (rewardsToClaim.Count > 0)
				{
					// The rewards are granted once the server has marked them claimed; a failed claim
					// grants nothing and leaves them pending for the next check.
					TTWebServices.Tapjoy.Service.MarkRewardsClaimed(rewardsToClaim,
						(claimResponse) =>
						{
							if (premiumHorseshoesAwarded > 0)
							{
								ResourceManager.Instance.AddPremium(premiumHorseshoesAwarded);
							}
							if (cashAwarded > 0)
							{
								ResourceManager.Instance.AddCash(cashAwarded);
							}
							PhotoFinish.Storage.PersistentData.SetDirty(true);
							if (onCheckComplete != null)
							{
								onCheckComplete(awards);
							}
						},
						() =>
						{
							if (onCheckComplete != null)
							{
								onCheckComplete(new Dictionary<string, int>());
							}
						}
					);
				}
				else if (onCheckComplete != null)
				{
					onCheckComplete(awards);
				}
			},
			() =>
			{
				if (onCheckComplete != null)
				{
					onCheckComplete(awards);
				}
			}
		);
	}

	public static void NotifyUserOfEarnedCurrency(Dictionary<string, int> currencyAmounts, TTStoreItemTag tag)
	{
		int cashAwarded = 0;
		int premiumAwarded = 0;

		if (currencyAmounts.ContainsKey("premium") && currencyAmounts["premium"] > 0
			&& currencyAmounts.ContainsKey("cash") && currencyAmounts["cash"] > 0)
		{
			// horseshoes + cash
			TTAnalyticsManager.Instance.TrackResourceEvent("source", "premium", currencyAmounts["premium"], ResourceManager.Category.OfferWall, "tapjoy");
			TTAnalyticsManager.Instance.TrackResourceEvent("source", "cash", currencyAmounts["cash"], ResourceManager.Category.OfferWall, "tapjoy");
			ScreenManager.Instance.CreateRewardPopup(currencyAmounts["cash"], currencyAmounts["premium"], LocalizationKey.SUCCESS);
			cashAwarded = currencyAmounts["cash"];
			premiumAwarded = currencyAmounts["premium"];
		}
		else if (currencyAmounts.ContainsKey("premium") && currencyAmounts["premium"] > 0)
		{
			// horseshoes only
			TTAnalyticsManager.Instance.TrackResourceEvent("source", "premium", currencyAmounts["premium"], ResourceManager.Category.OfferWall, "tapjoy");
			ScreenManager.Instance.CreateRewardPopup(0, currencyAmounts["premium"], LocalizationKey.SUCCESS);
			premiumAwarded = currencyAmounts["premium"];
		}
		else if (currencyAmounts.ContainsKey("cash") && currencyAmounts["cash"] > 0)
		{
			// cash only
			TTAnalyticsManager.Instance.TrackResourceEvent("source", "cash", currencyAmounts["cash"], ResourceManager.Category.OfferWall, "tapjoy");
			ScreenManager.Instance.CreateRewardPopup(currencyAmounts["cash"], 0, LocalizationKey.SUCCESS);
			cashAwarded = currencyAmounts["cash"];
		}

		if (cashAwarded > 0 || premiumAwarded > 0)
		{
			TTAnalyticsManager.Instance.TrackTapjoyEvent("reward", tag, cashAwarded, premiumAwarded);
		}
	}

	void Awake()
	{
		Log("Awake()");
		
		Instance = this;
		_userId = AWSManager.Instance.GetCognitoId();
		if (!String.IsNullOrEmpty(_userId))
		{
			Log("Setting Tapjoy user id to " + _userId);
			_tapjoyIsEnabled = true;
		}

		if(_tapjoyIsEnabled)
		{
			RegisterListeners();
		}
	}
	
	void Start()
	{
		Log("Start()");

		if(_tapjoyIsEnabled)
		{
			CheckPendingOffers();
			RequestContent();
		}
	}
	
	void Update()
	{
		// Because of the way the Tapjoy listeners work, if they want to call Tapjoy.SetUserId, we need to do it from the main thread
		if (_shouldExecuteCredentialChange)
		{
			_shouldExecuteCredentialChange = false;
			ExecuteCredentialsChange();
		}
	}
	
	void OnDestroy()
	{
		Log("OnDestroy()");

		if(_tapjoyIsEnabled)
		{
			UnregisterListeners();
		}
	}

	// Hook up all our listeners so we can be aware of what is happening with Tapjoy
	private void RegisterListeners()
	{
		Log("RegisterListeners()");

		// Connection Listeners
		Tapjoy.OnConnectSuccess += OnConnectSuccess;
		Tapjoy.OnConnectFailure += OnConnectFailure;
		
		// Set User ID Listeners
		Tapjoy.OnSetUserIDSuccess += OnSetUserIDSuccess;
		Tapjoy.OnSetUserIDFailure += OnSetUserIDFailure;
		
		// Placement Listeners
		TJPlacement.OnRequestSuccess += OnContentRequestSuccess;
		TJPlacement.OnRequestFailure += OnContentRequestFailure;
		TJPlacement.OnContentReady += OnContentReady;
		TJPlacement.OnContentShow += OnContentShow;
		TJPlacement.OnContentDismiss += OnContentDismiss;

		AWSManager.OnIdentityChange += OnCredentialsChanged;
	}
	
	// Unhook all our listeners for Tapjoy if we are destroyed
	private void UnregisterListeners()
	{
		Log("UnregisterListeners()");

		// Connection Listeners
		Tapjoy.OnConnectFailure -= OnConnectFailure;
		Tapjoy.OnConnectSuccess -= OnConnectSuccess;
		
		// Set User ID Listeners
		Tapjoy.OnSetUserIDSuccess -= OnSetUserIDSuccess;
		Tapjoy.OnSetUserIDFailure -= OnSetUserIDFailure;
		
		// Placement Listeners
		TJPlacement.OnContentShow -= OnContentShow;
		TJPlacement.OnContentDismiss -= OnContentDismiss;
		TJPlacement.OnContentReady -= OnContentReady;
		TJPlacement.OnRequestFailure -= OnContentRequestFailure;
		TJPlacement.OnRequestSuccess -= OnContentRequestSuccess;

		AWSManager.OnIdentityChange -= OnCredentialsChanged;
	}
	
	// Fires when we connect to Tapjoy and initialization is complete
	// Set user id, so that we may track their activity and give rewards,
	// Then run whatever code we wanted to run after we established our connection
	private void OnConnectSuccess()
	{
		Log("OnConnectSuccess()");

		Tapjoy.SetUserID(this._userId);
		
		if (_connectSuccessCallback != null)
		{
			Log("_connectSuccessCallback() is not null and firing!");
			_connectSuccessCallback();
		}
		
		ClearConnectionCallbacks();
	}
	
	// Fires when we cannot connect to Tapjoy, do whatever failure code we wanted to run and log an error
	private void OnConnectFailure()
    {
		Log("OnConnectFailure()");

		if (_connectFailureCallback != null)
		{
			Log("_connectFailureCallback() is not null and firing!");
			_connectFailureCallback();
		}
		
		ClearConnectionCallbacks();
	}
	
	// Log if we successfully set our user id
	private void OnSetUserIDSuccess()
	{
		Log("OnSetUserIDSuccess");
	}
	
	// Log if we failed to set the user id in some way
	private void OnSetUserIDFailure(String error)
	{
		Error("OnSetUserIDFailure: " + error);
	}
	
	// Called on successful content request, if content is available and will show slideup, otherwise nothing will be shown
	private void OnContentRequestSuccess(TJPlacement placement)
	{
		string logPrefix = "OnContentRequestSuccess( " + placement.GetName() + ")";
		
		if (placement.IsContentAvailable())
		{
			Log(logPrefix + ", content is available");
		}
		else
		{
			if (IsWaitingForPlacement(placement))
			{
				StopWaitingForPlacement();
				
				var button = new PopupButton(LocalizationKey.OKAY, null);
				var message = iLoc.T(LocalizationKey.TAPJOY_FAILED_DOWNLOAD) + " No offers at this time.";
				ScreenManager.Instance.CreateMiniPopup(message, button, null);
			}
			Log(logPrefix + ", no content is available for the placement!");
		}
	}
	
	// Called on failed content request, will be recreated within CreatePlacement()
	private void OnContentRequestFailure(TJPlacement placement, string error)
	{
		Log("OnContentRequestFailure(" + placement.GetName() + ") with error " + error);
		
		if (IsWaitingForPlacement(placement))
		{
			StopWaitingForPlacement();

			var button = new PopupButton(LocalizationKey.OKAY, null);
			var message = iLoc.T(LocalizationKey.TAPJOY_FAILED_DOWNLOAD);
			// Debug - putting the error on the message for visual queue because they can't access console
			if (error != null)
			{
				message += " Error: " + error;
			}
			ScreenManager.Instance.CreateMiniPopup(message, button, null);
		}
	}

	// Show the content if we were waiting for this placement to be ready
	private void OnContentReady(TJPlacement placement)
	{
		Log("OnContentReady(" + placement.GetName() + ")");
		
		if (IsWaitingForPlacement(placement))
		{
			StopWaitingForPlacement();
			ShowContent(placement);
		}
	}

	// Log anytime we show content for the placement
	private void OnContentShow(TJPlacement placement)
	{
		string logPrefix = "OnContentShow() for " + placement.GetName();
		Log(logPrefix);
	}
	
	// Request content on content dismiss
	private void OnContentDismiss(TJPlacement placement)
	{
		string logPrefix = "OnContentDismiss() for " + placement.GetName();
		Log(logPrefix);

		WhileTapjoyIsConnected(placement.RequestContent);
	}

	// Hook to execute credential changes after system is no longer updating
	private void OnCredentialsChanged()
	{
		_shouldExecuteCredentialChange = true;
	}

	// Execute stuff AFTER we know we are not updating
	private void ExecuteCredentialsChange()
	{
		this._userId = AWSManager.Instance.GetCognitoId();
		Log("Resetting Tapjoy user id to " + _userId);
		Tapjoy.SetUserID(_userId);

		RequestContent();
	}

	////////////////
	// Connecting //
	////////////////

	// Reset the connection callbacks
	private void ClearConnectionCallbacks()
	{
		_connectSuccessCallback = null;
		_connectFailureCallback = null;
	}

	// Initialize Tapjoy
	private void ConnectToTapjoy()
	{
		string apiKey = ANDROID_KEY;
		#if UNITY_IOS && !UNITY_EDITOR
		{
			apiKey = IOS_KEY;
		}
		#endif

		Log("Tapjoy.Connect()");
		Tapjoy.Connect(apiKey);
		
	}

	// Convenience method to help us hook into our tapjoy connection
	private void WhileTapjoyIsConnected(Action successCallback, Action connectFailureCallback = null)
	{
		Log("Connect()");
		
		// If we are connected, execute things right away
		if (Tapjoy.IsConnected)
		{
			Log("Already connected to Tapjoy, executing callback code...");
			if (successCallback != null)
			{
				successCallback();
            }
		}
		else
		{
			Log("Tapjoy was not connected, so connecting...");
			// A connection already under way runs these callbacks too, after the earlier ones.
			bool isConnecting = _connectSuccessCallback != null || _connectFailureCallback != null;
			this._connectSuccessCallback += successCallback;
			this._connectFailureCallback += connectFailureCallback;
			if (!isConnecting)
			{
				ConnectToTapjoy();
			}
		}
	}

	//////////////////////
	//  Content Request //
	//////////////////////

	// Connect to tapjoy then request content for all our placements
	private void RequestContent()
	{
		Log("RequestContent()");

		WhileTapjoyIsConnected(
			()=>
			{
				// Recreate placements if we need to
				CreatePlacements();

				// Ask all our placements to request content
				Log("Requesting content for placements...");
				foreach (var placement in _placements.Values)
				{
					Log("Requesting content for " + placement.GetName());
					placement.RequestContent();
				}
			}
		);
	}
	
	// Creates placements that are found within the dictionary
	private void CreatePlacements()
	{
		Log("Creating placements");

		List<string> keys = _placements.Keys.ToList();
		
		// Create placements if we need to
		foreach (string key in keys)
		{
			if (_placements[key] == null)
			{
				Log("Creating placement " + key);
				_placements[key] = TJPlacement.CreatePlacement(key);
			}
		}
	}

	///////////
	//  Show //
	///////////
	
	// Hook into the successful showing of content, if it's not available we just wait around
	private void ShowContentWhenReady(TJPlacement placement)
	{
		string logPrefix = "ShowContentWhenReady(" + placement.GetName() + ")";
		Log(logPrefix);

		// Connect and do things
		WhileTapjoyIsConnected(
			()=>
			{
				// Failed to find a placement so get some set up
				if (!placement.IsContentAvailable())
				{
					Log(logPrefix + ", content is not available, requesting some");
					placement.RequestContent();
					StartWaitingForPlacement(placement);
				}
				// Found a placement and it's ready so show it
				else if (placement.IsContentReady())
				{
					Log(logPrefix + ", content available and ready, showing it...");
					ShowContent(placement);
				}
				// Found a placement but it's not ready
				else
				{
					Log(logPrefix + ", content available but not ready, waiting for callback...");
					StartWaitingForPlacement(placement);
				}
			},
			() =>
			{
				Log("Failure callback on Connect()");
				var button = new PopupButton(LocalizationKey.OKAY, null);
				ScreenManager.Instance.CreateMiniPopup(iLoc.T(LocalizationKey.TAPJOY_FAILED_DOWNLOAD), button, null);
			}
		);
	}

	// Cache that we are showing content and show content
	private void ShowContent(TJPlacement placement)
	{
		if (_placementToShowWhenReady != null)
		{
			Error("We should not be waiting for content while showing some!");
			StopWaitingForPlacement();
		}
		
		placement.ShowContent();
	}
	
	//////////////
	//  Helpers //
	//////////////

	// Is the name of a placement one we care about?
	private bool IsWaitingForPlacement(TJPlacement placement)
	{
		return _placementToShowWhenReady == placement.GetName();
	}

	// Track that we were told to initialize
	private void StartWaitingForPlacement(TJPlacement placement)
	{
		_placementToShowWhenReady = placement.GetName();
		
		if (InputThief.Instance != null)
		{
			InputThief.Instance.Activate(iLoc.T(LocalizationKey.TAPJOY_CONNECTING), 1);
		}
	}
	
	// Reset that we have to show content when ready
	private void StopWaitingForPlacement()
	{
		if (InputThief.Instance != null)
		{
			InputThief.Instance.Deactivate(true);
		}
		
		_placementToShowWhenReady = null;
	}
	
	// Custom Log/Error methods so we can say they came from the Offer Wall Manager
	private static void Log(string info)
	{
		if (VERBOSE_LOGGING)
		{
			Logger.Debug("[Offer Wall] " + info);
		}
	}
	
	private static void Error(string info)
	{
		Logger.Error("[Offer Wall] " + info);
	}
}
