using System;
using System.Collections.Generic;

namespace TTWebServices.Awards
{
    /// <summary>
    /// The game server's leaderboard awards for the signed-in player (the Cognito id), at GameServer.Url.
    /// Both calls POST JSON: /awards/pending {userId} answers {awards: [...]}; /awards/claim {userId,
    /// awardIds} answers {}.
    /// </summary>
    public static class Service
    {
        public static void GetPendingAwards(Action<GetPendingAwardsResponse> onSuccess, Action onFailure)
        {
            TTWebApi.Call(GameServer.Url + "/awards/pending", new GetPendingAwardsRequest { userId = AWSManager.Instance.GetCognitoId() }, onSuccess, onFailure);
        }

        public static void ClaimAwards(List<string> awardIds, Action<ClaimAwardsResponse> onSuccess, Action onFailure)
        {
            TTWebApi.Call(GameServer.Url + "/awards/claim", new ClaimAwardsRequest { userId = AWSManager.Instance.GetCognitoId(), awardIds = awardIds }, onSuccess, onFailure);
        }

        /// <summary>
        /// Shows the pending awards in the results reward popup; closing it claims them, and the
        /// currency is given once the server has marked them claimed.
        /// </summary>
        public static void ShowPendingAwards()
        {
            GetPendingAwards((response) =>
            {
                if (response.awards.Count == 0)
                {
                    return;
                }
                long cash = 0, premium = 0;
                List<string> ids = new List<string>();
                foreach (Award award in response.awards)
                {
                    ids.Add(award.id);
                    cash += award.awards.ContainsKey("cash") ? award.awards["cash"] : 0;
                    premium += award.awards.ContainsKey("premium") ? award.awards["premium"] : 0;
                }
                ScreenManager.Instance.CreateLeaderboardResultsRewardPopup((int)cash, (int)premium, response.awards, () =>
                    ClaimAwards(ids, (claimed) =>
                    {
                        if (cash > 0) ResourceManager.Instance.AddCash((int)cash, ResourceManager.Category.Leaderboard, "awards");
                        if (premium > 0) ResourceManager.Instance.AddPremium((int)premium, ResourceManager.Category.Leaderboard, "awards");
                        PhotoFinish.Storage.PersistentData.SetDirty(true);
                    }, () => { }));
            }, () => { });
        }
    }
}
