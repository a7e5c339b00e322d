/*
 * Forwards the game's analytics calls to the Swrve SDK singleton, SwrveComponent.Instance.
 * TrackAppStart configures and initialises the SDK, pushes the stored player properties and fills
 * the global attributes. Most tracking methods then merge those attributes into their event data
 * through EnrichDictionary, so tracking calls made before app start send events without them. The
 * constructor subscribes to a static event and captures one device-registration response. If that
 * response arrives before app start, it adds an error event and a registration duration. Currency
 * grants and purchases go through the SDK's economy calls alongside the named events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace DravaRio
{
    /// <summary>
    /// This class is not meant to be used by customers.
    /// 
    /// Provides the Swrve implementation for the IAnalyticsTracker for Android.
    /// See http://docs.swrve.com/developer-documentation/integration/unity-3d/
    /// </summary>
    public class SwrveTracker : IAnalyticsTracker
    {
        /// <summary>
        /// Stays null until the first registration response arrives; only TrackAppStart reads it,
        /// so a response arriving after that call is stored but never reported.
        /// </summary>
        private RegistrationResponse _deviceRegistrationResponse = null;
        /// <summary>
        /// Stays empty until TrackAppStart fills it; each later call of that method rewrites the
        /// same six keys.
        /// </summary>
        private Dictionary<string, string> _globalAttributes = new Dictionary<string, string>();

        public SwrveTracker()
        {
            // The static event holds a reference to this instance until the handler below removes
            // it.
            DravaRioSDK.OnDeviceRegistrationComplete += OnDeviceRegistrationComplete;
        }

        public void OnDeviceRegistrationComplete(RegistrationResponse regResponse)
        {
            _deviceRegistrationResponse = regResponse;
            // Unsubscribing inside the handler means only the first registration response is kept.
            DravaRioSDK.OnDeviceRegistrationComplete -= OnDeviceRegistrationComplete;
        }

        public void OnApplicationFocus(bool focus) {}

        /// <summary>
        /// Built fresh on every read, so the value reflects the moment of the call;
        /// realtimeSinceStartup is seconds since start as a float, such as "12.5".
        /// </summary>
        private Dictionary<string, string> VolatileProps
        {
            get
            {
                return new Dictionary<string, string>() { { "total_game_time", Time.realtimeSinceStartup.ToString() } };
            }
        }

        /// <summary>
        /// Copies every non-null value from each source into the target, in argument order, so
        /// later sources win over earlier ones and over the target on duplicate keys. Example:
        /// target {player_id: "x", lvl: "3"} enriched with {player_id: "p1", gaid: null} becomes
        /// {player_id: "p1", lvl: "3"}. The caller's dictionary object is changed in place, and the
        /// target must not be null.
        /// </summary>
        private static void EnrichDictionary(ref Dictionary<string, string> targetDictionary, params Dictionary<string, string>[] dictionaries)
        {
            for (int i = 0; i < dictionaries.Length; ++i)
            {
                foreach (KeyValuePair<string, string> entry in dictionaries[i])
                {
                    if (entry.Value != null)
                        targetDictionary[entry.Key] = entry.Value;
                }
            }
        }

        public void EnablePush()
        {
            // Uses the same event name that TrackAppStart places in the SDK's
            // PushNotificationEvents set.
            SwrveComponent.Instance.SDK.NamedEvent("pushnotifs.enable", null);
        }

        public void SetPlayerProperty(string propName, string propValue)
        {
            // Wraps the single pair so it goes through the same UserUpdate call as
            // SetPlayerProperties.
            Dictionary<string, string> playerProps = new Dictionary<string, string>()
            {{ propName,  propValue } };

            SwrveComponent.Instance.SDK.UserUpdate(playerProps);
        }

        public void SetPlayerProperties(Dictionary<string, string> playerInfo)
        {
            SwrveComponent.Instance.SDK.UserUpdate(playerInfo);
        }

        public void TrackAppStart(string playerId, Dictionary<string, string> commonData)
        {
            Dictionary<string, string> userProps = new Dictionary<string, string>();
            userProps["tpdid"] = DravaRioSDK.Instance.Tpdid;
            // bool.ToString gives "True" or "False", and lowering yields "true" or "false"; the
            // global attribute below uses the same form.
            userProps["test_device"] = DravaRioSDK.Instance.IsTestDevice.ToString().ToLower();
            userProps["tp_sdk_version"] = TPSDKVersion.version;
            userProps["version_name"] = TPDeviceInfo.GameVersion;
            userProps["version_code"] = TPDeviceInfo.GameBuildNumber;
            userProps["player_id"] = playerId;

            // Every Config value is set before Init below, which starts the SDK with them;
            // campaigns and resources are not downloaded automatically.
            SwrveComponent.Instance.Config.PushNotificationEnabled = true;
            var eventMemory = new List<string>();
            eventMemory.Add("pushnotifs.enable");
            SwrveComponent.Instance.Config.PushNotificationEvents = new HashSet<string>(eventMemory);
            SwrveComponent.Instance.Config.AutoDownloadCampaignsAndResources = false;
            SwrveComponent.Instance.Config.LocationEnabled = true;

            SwrveComponent.Instance.Config.GCMSenderId = DravaRioSDK.Instance.AppConfig.GCMSenderId;
            SwrveComponent.Instance.Config.GCMPushNotificationTitle = Application.productName;
            SwrveComponent.Instance.Config.LogGoogleAdvertisingId = true;
            SwrveComponent.Instance.Config.LogAndroidId = true;
            SwrveComponent.Instance.Init(DravaRioSDK.Instance.AppConfig.SwrveAppId, DravaRioSDK.Instance.AppConfig.SwrveApiKey);
            // Set right after Init so that code elsewhere can tell the SDK has been started.
            DravaRioSDK.SwrveInitiaized = true;

            var tpPlayerProps = new Dictionary<string, string>();
            // Known properties are renamed through KnownPropertiesMap. A key absent from the map
            // throws, and Add throws if a custom property reuses a name that is already present.
            foreach (var entry in DravaRioSDK.PlayerProperties.knownProperties)
            {
                tpPlayerProps.Add(PlayerProperties.KnownPropertiesMap[entry.Key], entry.Value);
            }
            foreach (var entry in DravaRioSDK.PlayerProperties.customProperties)
            {
                tpPlayerProps.Add(entry.Key, entry.Value);
            }
            SetPlayerProperties(tpPlayerProps);

            // Repeats the identity values sent as user properties, but these travel with each
            // event; gaid and aid appear only here.
            _globalAttributes["tpdid"] = DravaRioSDK.Instance.Tpdid;
            _globalAttributes["test_device"] = DravaRioSDK.Instance.IsTestDevice.ToString().ToLower();
            _globalAttributes["player_id"] = playerId;
            _globalAttributes["gaid"] = TPDeviceInfo.Gaid;
            _globalAttributes["aid"] = TPDeviceInfo.AndroidId;
            _globalAttributes["tp_sdk_version"] = TPSDKVersion.version;
            
            // Sent only when a response arrived before this call and carried a non-empty error;
            // the message is attached only if it is non-empty.
            if (_deviceRegistrationResponse != null && !string.IsNullOrEmpty(_deviceRegistrationResponse.error))
            {
                var errorAttrs = new Dictionary<string, string>() { { "device_reg_error", _deviceRegistrationResponse.error } };
                if (!string.IsNullOrEmpty(_deviceRegistrationResponse.message))
                    errorAttrs["device_reg_msg"] = _deviceRegistrationResponse.message;
                SwrveComponent.Instance.SDK.NamedEvent("error.registration", errorAttrs);
            }

            var appStartEventAttributes = new Dictionary<string, string>();
            if (_deviceRegistrationResponse != null)
            {
                appStartEventAttributes["registration_duration"] = _deviceRegistrationResponse.duration.ToString();
            }

            // The duration key never clashes with the global keys, so the result is the duration
            // plus all non-null global attributes.
            EnrichDictionary(ref appStartEventAttributes, _globalAttributes);
            // User properties are sent after any registration error event and before the app.start
            // event.
            SwrveComponent.Instance.SDK.UserUpdate(userProps);
            SwrveComponent.Instance.SDK.NamedEvent("app.start", appStartEventAttributes);
        }

        public void TrackFtueStep(Dictionary<string, string> customData = null)
        {
            // A null argument is replaced so the event still carries the global attributes; a
            // passed dictionary gains them in place.
            if (customData == null)
                customData = new Dictionary<string, string>();

            EnrichDictionary(ref customData, _globalAttributes);
            SwrveComponent.Instance.SDK.NamedEvent("ftue.step", customData);
        }

        public void TrackFtueCompleted(Dictionary<string,string> customData)
        {
            if (customData == null)
                customData = new Dictionary<string, string>();

            EnrichDictionary(ref customData, _globalAttributes);
            SwrveComponent.Instance.SDK.NamedEvent("ftue.completed", customData);
        }

        public void TrackGameProgression(Dictionary<string, string> customData)
        {
            // No null replacement here, so customData must be non-null; the caller's dictionary
            // gains the global attributes.
            EnrichDictionary(ref customData, _globalAttributes);
            SwrveComponent.Instance.SDK.NamedEvent("game.progress", customData);
        }

        public void TrackConnect(Dictionary<string, string> customData, List<EconomyWrapper> rewards)
        {
            EnrichDictionary(ref customData, _globalAttributes);
            // The named event goes first, then one CurrencyGiven call per reward in list order.
            SwrveComponent.Instance.SDK.NamedEvent("connect", customData);

            foreach (var reward in rewards)
            {
                SwrveComponent.Instance.SDK.CurrencyGiven(reward.CurrencyName, reward.Amount);
            }
        }

        public void TrackClaimedReward(List<EconomyWrapper> rewards, Dictionary<string, string> customData)
        {
            EnrichDictionary(ref customData, _globalAttributes);
            // Same order as TrackConnect: the event first, then each reward as a currency grant.
            SwrveComponent.Instance.SDK.NamedEvent("reward.claimed", customData);

            foreach (var reward in rewards)
            {
                SwrveComponent.Instance.SDK.CurrencyGiven(reward.CurrencyName, reward.Amount);
            }
        }

        public void TrackIapStore(Dictionary<string, string> customData, bool isCloseAction)
        {
            EnrichDictionary(ref customData, _globalAttributes);
            // The flag only picks between the two event names; both carry the same merged data.
            if (isCloseAction)
                SwrveComponent.Instance.SDK.NamedEvent("iap.storeclose", customData);
            else
                SwrveComponent.Instance.SDK.NamedEvent("iap.storeopen", customData);
        }

        public void TrackGameCurrencyChange(List<EconomyWrapper> econChange, Dictionary<string, string> customData)
        {
            // Global attributes merge first, then the current game time is added on top.
            EnrichDictionary(ref customData, _globalAttributes);
            EnrichDictionary(ref customData, VolatileProps);
            // The sign of each entry picks the call: negative becomes a purchase, positive a
            // currency grant, and zero sends nothing.
            foreach (var game in econChange)
            {
                if (game.Amount < 0)
                {
                    // Example: an Amount of -50 gives a cost of 50 in that currency.
                    int cost = game.Amount < 0 ? -game.Amount : game.Amount;
                    // customData must hold "product_id" and a numeric "quantity"; a missing key
                    // makes the dictionary indexer throw, and a non-numeric quantity makes
                    // Convert.ToInt32 throw.
                    SwrveComponent.Instance.SDK.Purchase(customData["product_id"], game.CurrencyName, cost, Convert.ToInt32(customData["quantity"]));
                }
                else if(game.Amount > 0)
                {
                    SwrveComponent.Instance.SDK.CurrencyGiven(game.CurrencyName, game.Amount);
                }
            }
        }

        public void TrackIAP(DravaRioSDK.IapTrackingTypes trackingType, double localRevAmount, string currencyIsoCode, string sku, string receiptPayload, string transactionId, Dictionary<string, string> customData, List<EconomyWrapper> rewards = null)
        {
            // Rewards are collected before branching; only Success, and
            // SuccessAutoDetermineTestMode on a non-test device, report revenue. Any tracking type
            // not handled below throws.
            var iapRewards = new IapRewards();
            if (rewards != null)
            {
                foreach (var reward in rewards)
                {
                    iapRewards.AddCurrency(reward.CurrencyName, reward.Amount);
                }
            }
            if (trackingType == DravaRioSDK.IapTrackingTypes.PurchaseFailed)
            {
                // do nothing
            }
            else if (trackingType == DravaRioSDK.IapTrackingTypes.VerificationFailed
                  || trackingType == DravaRioSDK.IapTrackingTypes.Test)
            {
                // do nothing
            }
            else if (trackingType == DravaRioSDK.IapTrackingTypes.Success)
            {
                // Reported as a quantity of 1 with no receipt data.
                SwrveComponent.Instance.SDK.Iap(1, sku, localRevAmount, currencyIsoCode, iapRewards);
            }
            else if (trackingType == DravaRioSDK.IapTrackingTypes.SuccessAutoDetermineTestMode)
            {
                if (DravaRioSDK.Instance.IsTestDevice)
                {
                    // do nothing
                }
                else
                {
                    // JsonUtility fills AndroidReceiptPayload by matching field names, and its
                    // json and signature fields go to the Google Play call.
                    AndroidReceiptPayload androidReceiptPayload = JsonUtility.FromJson<AndroidReceiptPayload>(receiptPayload);
                    SwrveComponent.Instance.SDK.IapGooglePlay(sku, localRevAmount, currencyIsoCode, iapRewards, androidReceiptPayload.json, androidReceiptPayload.signature);
                }
            }
            else
            {
                string errorMessage = "IAP Purhchase Tracking type not supported: " + trackingType.ToString();
                throw new System.Exception(errorMessage);
            }
        }

        public void TrackCSEvent(DravaRioSDK.CSEventNames eventType, Dictionary<string, string> customData = null)
        {
            throw new NotImplementedException();
        }

        public void TrackUserPropertyUpdate()
        {
        }

        public void TrackAdEvent(DravaRioSDK.AdEventNames action, 
                                 DravaRioSDK.AdTypes adType, 
                                 string locationInGame, 
                                 string placementId = "", 
                                 string adNetwork = "",
                                 string rewardId = "", 
                                 List<EconomyWrapper> rewards = null, 
                                 Dictionary<string, string> customData = null)
        {
            // Global attributes are not merged here. The enum names are lowercased, caller keys
            // action, type and location are overwritten, and empty optional strings are left out.
            if (customData == null)
                customData = new Dictionary<string, string>();
            customData["action"] = action.ToString().ToLower();
            customData["type"] = adType.ToString().ToLower();
            customData["location"] = locationInGame;
            if (!string.IsNullOrEmpty(placementId)) 
                customData["placement"] = placementId;
            if (!string.IsNullOrEmpty(adNetwork)) 
                customData["network"] = adNetwork;
            if (!string.IsNullOrEmpty(rewardId)) 
                customData["reward_id"] = rewardId;
            SwrveComponent.Instance.SDK.NamedEvent("ad.watch", customData);

            // Currency grants follow the event, one per reward in list order.
            if (rewards != null)
            {
                foreach (var reward in rewards)
                {
                    SwrveComponent.Instance.SDK.CurrencyGiven(reward.CurrencyName, reward.Amount);
                }
            }
        }

        public void TrackCustomEvent(string eventName, Dictionary<string, string> customData)
        {
            // A null customData is passed to NamedEvent unchanged, without global attributes.
            if (customData != null)
                EnrichDictionary(ref customData, _globalAttributes);
            SwrveComponent.Instance.SDK.NamedEvent(eventName, customData);
        }

        public void TrackAppRatingInteraction(string message)
        {
            throw new NotImplementedException();
        }

        public void TrackAttributionChanged(Dictionary<string, string> attributionData)
        {
            // Attribution data is stored as user properties as given, with no global attributes
            // added.
            SwrveComponent.Instance.SDK.UserUpdate(attributionData);
        }
    }
}
