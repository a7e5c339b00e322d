namespace TTWebServices.Leaderboard
{
    /// <summary>
    /// The metadata of a leaderboard award: the kind of board ("shard", "region" or "cohort") and the
    /// place won on it.
    /// </summary>
    public class AwardMetadata
    {
        public string type;
        public int place;
    }
}
