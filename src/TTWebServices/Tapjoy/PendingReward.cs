using Newtonsoft.Json;

namespace TTWebServices.Tapjoy
{
    /// <summary>
    /// Currency the offer wall credited to the player that the game has not yet given out. currency
    /// is "horseshoes" or "bucks".
    /// </summary>
    public class PendingReward
    {
        [JsonProperty(Required = Required.Always)]
        public string id;

        [JsonProperty(Required = Required.Always)]
        public string currency;

        [JsonProperty(Required = Required.Always)]
        public long amount;
    }
}
