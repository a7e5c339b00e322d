/*
 * Request and response shapes for claiming awards. Required.Always makes Json.NET fail when userId
 * or awardIds is missing or null.
 */
using System;
using Newtonsoft.Json;

namespace TTWebServices.Awards
{
    public class ClaimAwardsRequest
    {
        [JsonProperty(Required = Required.Always)]
        public string userId;

        [JsonProperty(Required = Required.Always)]
        public System.Collections.Generic.List<String> awardIds;
    }
    
    public class ClaimAwardsResponse
    {
    }

    public class LeaderboardMetaData
    {
        public long periodId;
        public string type;
    }
}
