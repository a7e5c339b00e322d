using System.Collections.Generic;

namespace DravaRio
{
    /// <summary>
    /// An analytics back end the game's events are handed to.
    /// </summary>
    public interface IAnalyticsTracker
    {
        void TrackGameCurrencyChange(List<EconomyWrapper> econChange, Dictionary<string, string> customData);
        void TrackCustomEvent(string eventName, Dictionary<string, string> customData);
    }
}
