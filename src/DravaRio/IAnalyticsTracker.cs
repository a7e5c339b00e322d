using System.Collections.Generic;

namespace DravaRio
{
    /// <summary>
    /// An analytics back end the game's events are handed to.
    /// </summary>
    public interface IAnalyticsTracker
    {
        void TrackAppStart(string playerId, Dictionary<string, string> commonData);
        void TrackGameCurrencyChange(List<EconomyWrapper> econChange, Dictionary<string, string> customData);
        void TrackCustomEvent(string eventName, Dictionary<string, string> customData);
    }
}
