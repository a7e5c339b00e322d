/*
 * Shapes for fetching pending awards. Required.Always members must be present and non-null, while
 * metadata must be present but may be null.
 */
using Newtonsoft.Json;

namespace TTWebServices.Awards
{
    public class GetPendingAwardsRequest
    {
        [JsonProperty(Required = Required.Always)]
        public string userId;
    }
    
    public class GetPendingAwardsResponse
    {
        [JsonProperty(Required = Required.Always)]
        public System.Collections.Generic.List<Award> awards;
    }

    public class Award
    {
        [JsonProperty(Required = Required.Always)]
        public string type;

        [JsonProperty(Required = Required.Always)]
        public string id;

        /// <summary>
        /// Read from a JSON object whose values must be integers that fit in a long.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public System.Collections.Generic.Dictionary<string,long> awards;

        [JsonProperty(Required = Required.AllowNull)]
        public string metadata;
    }
}
