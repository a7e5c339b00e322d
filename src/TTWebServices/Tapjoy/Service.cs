using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TTWebServices.Tapjoy
{
    /// <summary>
    /// The game server's record of offer-wall rewards for the signed-in player (the Cognito id). The
    /// server's address is GameServer.Url. Both calls POST JSON:
    /// /tapjoy/pending {userId} answers {pendingRewards: [...]}; /tapjoy/claim {userId, rewardIds}
    /// answers {}.
    /// </summary>
    public static class Service
    {
        public static void GetPendingRewards(Action<GetPendingRewardsResponse> onSuccess, Action onFailure)
        {
            TTWebApi.Call(Url("/tapjoy/pending"), new { userId = AWSManager.Instance.GetCognitoId() }, onSuccess, onFailure);
        }

        public static void MarkRewardsClaimed(List<string> rewardIds, Action<JObject> onSuccess, Action onFailure)
        {
            TTWebApi.Call(Url("/tapjoy/claim"), new { userId = AWSManager.Instance.GetCognitoId(), rewardIds = rewardIds }, onSuccess, onFailure);
        }

        private static string Url(string path)
        {
            return GameServer.Url + path;
        }
    }
}
