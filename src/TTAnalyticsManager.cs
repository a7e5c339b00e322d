/*
 * Converts game analytics calls into calls on one IAnalyticsTracker, a SwrveTracker built and
 * started in TTAwake. Currency flows go out through TrackGameCurrencyChange with a single signed
 * amount. Most other calls funnel through TrackEvent, which pairs a flat list of strings into a
 * key/value dictionary before calling TrackCustomEvent. TrackMysteryBoxOpen and TrackRaceEvent
 * build their dictionaries directly. Every tracking method needs TTAwake to have run first, since
 * each uses the tracker created there.
 */
using System.Collections.Generic;
using DravaRio;

/// <summary>
/// Turns the game's analytics calls into events for the tracker it creates: currency flows as
/// currency changes, everything else as named events.
/// </summary>
public class TTAnalyticsManager : TTMonoBehaviour
{
	public static TTAnalyticsManager Instance;

	private IAnalyticsTracker _tracker;

	protected override void TTAwake()
	{
		Instance = this;
		_tracker = new SwrveTracker();
		// AWSManager.Instance must already exist when this awakes, or reading the Cognito id
		// throws a NullReferenceException.
		_tracker.TrackAppStart(AWSManager.Instance.GetCognitoId(), null);
	}

	/// <summary>
	/// flowType is "source" or "sink"; a sink goes out as a negative change, a purchase of one itemId.
	/// </summary>
	public void TrackResourceEvent(string flowType, string currency, int amount, string itemType, string itemId)
	{
		// A sink of 50 becomes Amount -50; any other flowType, including source, keeps the amount
		// positive.
		var change = new EconomyWrapper { CurrencyName = currency, Amount = flowType == "sink" ? -amount : amount };
		// Quantity is always reported as one, whatever amount moved.
		_tracker.TrackGameCurrencyChange(new List<EconomyWrapper> { change }, new Dictionary<string, string> {
			{ "flow", flowType }, { "item_type", itemType }, { "product_id", itemId }, { "quantity", "1" } });
	}

	public void TrackItemPurchase(string itemId, string itemType, int premium, int cash, int seasonal)
	{
		TrackEvent("item.purchase", "item_id", itemId, "item_type", itemType, "premium", premium.ToString(), "cash", cash.ToString(), "seasonal", seasonal.ToString());
	}

	public void TrackMysteryBoxOpen(MysteryBox mysteryBox)
	{
		var data = new Dictionary<string, string> { { "box_id", mysteryBox.Id }, { "box_class", mysteryBox.Class.ToString().ToLower() } };
		foreach (CollectibleReward reward in mysteryBox.CollectibleRewards)
		{
			// Rewards sharing an item type share a key, so only the last one's amount is kept.
			data["reward." + reward.Item.ItemType.ToString().ToLower()] = reward.Amount.ToString();
		}
		_tracker.TrackCustomEvent("mysterybox.open", data);
	}

	/// <summary>
	/// bonus and wager are null for a restart or a quit.
	/// </summary>
	public void TrackRaceEvent(TTEventNames.RaceAction action, RaceType.RaceBonus bonus, Wager wager, bool didWin)
	{
		var data = new Dictionary<string, string> { { "did_win", didWin.ToString().ToLower() } };
		if (bonus != null)
		{
			data["bonus"] = bonus.GetTotal().ToString();
		}
		if (wager != null)
		{
			data["bet"] = wager.BetAmount.ToString();
			data["win"] = wager.WinAmount.ToString();
		}
		// For example RaceAction.Quit gives the event name race.quit, with did_win as its only
		// data when bonus and wager are null.
		_tracker.TrackCustomEvent("race." + action.ToString().ToLower(), data);
	}

	public void TrackExternalReferral(string url, string category)
	{
		TrackEvent("referral.external", "url", url, "category", category);
	}

	public void TrackOfferPopup(string screenName, string offerType, string itemId, string costCurrency, string cost)
	{
		TrackEvent("offer.popup", "screen", screenName, "offer_type", offerType, "item_id", itemId, "cost_currency", costCurrency, "cost", cost);
	}

	public void TrackPromoCode(string code)
	{
		TrackEvent("promo.code", "code", code);
	}

	public void TrackFoalToAdult(Horse horse)
	{
		TrackEvent("foal.adult", "horse", horse.name, "tier", horse.tier.ToString(), "training_sessions", horse.totalTrainingSessions.ToString());
	}

	public void TrackHorseTrainingStart(TrainingActivity activity, Horse foal)
	{
		TrackEvent("foal.training_start", "training_id", activity.TrainingId, "horse", foal.name, "training_sessions", foal.totalTrainingSessions.ToString());
	}

	public void TrackSpinEvent(bool isFreeSpin, string rewardType, int amount, int bonusAmount)
	{
		TrackEvent("wheel.spin", "free_spin", isFreeSpin.ToString().ToLower(), "reward_type", rewardType, "amount", amount.ToString(), "bonus", bonusAmount.ToString());
	}

	public void TrackTapjoyEvent(string action, TTStoreItemTag tag, int cash, int premium)
	{
		TrackEvent("tapjoy." + action, "tag", tag.ToString(), "cash", cash.ToString(), "premium", premium.ToString());
	}

	public void TrackCustomEvent(TTAMEventType eventType, string category, string value)
	{
		// For example FoalTraining with category start gives the event name foaltraining.start.
		TrackEvent(eventType.ToString().ToLower() + "." + category, "value", value);
	}

	public void TrackCustomEvent(string eventName, int value)
	{
		TrackEvent(eventName, "value", value.ToString());
	}

	/// <summary>
	/// keysAndValues must alternate key and value; with an odd count the last key reads past the
	/// end and throws IndexOutOfRangeException.
	/// </summary>
	private void TrackEvent(string eventName, params string[] keysAndValues)
	{
		var data = new Dictionary<string, string>();
		for (int i = 0; i < keysAndValues.Length; i += 2)
		{
			// A key repeated in the list keeps its later value.
			data[keysAndValues[i]] = keysAndValues[i + 1];
		}
		_tracker.TrackCustomEvent(eventName, data);
	}
}
