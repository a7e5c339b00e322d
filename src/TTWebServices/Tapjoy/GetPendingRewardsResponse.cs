/*
 * The /tapjoy/pending reply; deserializing fails when pendingRewards is absent or null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TTWebServices.Tapjoy
{
    public class GetPendingRewardsResponse
    {
        [JsonProperty(Required = Required.Always)]
        public List<PendingReward> pendingRewards;
    }
}
