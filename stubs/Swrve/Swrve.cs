// Stand-in for the Swrve SDK: records the events, user properties, currency and purchases it is given;
// sends nothing and delivers no push notifications.
using System.Collections.Generic;

public class SwrveComponent
{
	public static readonly SwrveComponent Instance = new SwrveComponent();

	public readonly SwrveConfig Config = new SwrveConfig();
	public readonly SwrveSDK SDK = new SwrveSDK();

	/// <summary>
	/// Ignores both arguments and starts nothing, where the SDK's Init sets up and starts the
	/// session.
	/// </summary>
	public void Init(int appId, string apiKey) { }
}

public class SwrveConfig
{
	public bool PushNotificationEnabled;
	public HashSet<string> PushNotificationEvents;
	public bool AutoDownloadCampaignsAndResources;
	public bool LocationEnabled;
	public string GCMSenderId;
	public string GCMPushNotificationTitle;
	public bool LogGoogleAdvertisingId;
	public bool LogAndroidId;
}

public class SwrveSDK
{
	/// <summary>Every event in order, by name with its payload; currency, purchase and IAP calls are
	/// recorded as the events "currency_given", "purchase" and "iap".</summary>
	public readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();
	public readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

	public void NamedEvent(string name, Dictionary<string, string> payload)
	{
		Events.Add(new KeyValuePair<string, Dictionary<string, string>>(name, payload == null ? null : new Dictionary<string, string>(payload)));
	}

	public void UserUpdate(Dictionary<string, string> attributes)
	{
		foreach (KeyValuePair<string, string> a in attributes) UserProperties[a.Key] = a.Value;
	}

	public void CurrencyGiven(string givenCurrency, double givenAmount)
	{
		NamedEvent("currency_given", new Dictionary<string, string> { { "given_currency", givenCurrency }, { "given_amount", givenAmount.ToString() } });
	}

	public void Purchase(string item, string currency, int cost, int quantity)
	{
		NamedEvent("purchase", new Dictionary<string, string> { { "item", item }, { "currency", currency }, { "cost", cost.ToString() }, { "quantity", quantity.ToString() } });
	}

	public void Iap(int quantity, string productId, double productPrice, string currency, IapRewards rewards)
	{
		NamedEvent("iap", IapPayload(productId, productPrice, currency, rewards, quantity));
	}

	public void IapGooglePlay(string productId, double productPrice, string currency, IapRewards rewards, string purchaseData, string dataSignature)
	{
		Dictionary<string, string> payload = IapPayload(productId, productPrice, currency, rewards, 1);
		payload["receipt"] = purchaseData;
		payload["receipt_signature"] = dataSignature;
		NamedEvent("iap", payload);
	}

	static Dictionary<string, string> IapPayload(string productId, double productPrice, string currency, IapRewards rewards, int quantity)
	{
		Dictionary<string, string> payload = new Dictionary<string, string> { { "product_id", productId }, { "cost", productPrice.ToString() }, { "local_currency", currency }, { "quantity", quantity.ToString() } };
		foreach (KeyValuePair<string, long> c in rewards.Currencies) payload["reward." + c.Key] = c.Value.ToString();
		return payload;
	}
}

public class IapRewards
{
	internal readonly Dictionary<string, long> Currencies = new Dictionary<string, long>();

	public void AddCurrency(string currencyName, long amount) { Currencies[currencyName] = amount; }
}

namespace SwrveUnity
{
	public interface ISwrvePushNotificationListener
	{
		void OnNotificationReceived(Dictionary<string, object> notificationJson);
		void OnOpenedFromPushNotification(Dictionary<string, object> notificationJson);
	}
}
