namespace DravaRio
{
    /// <summary>
    /// An amount of one currency: positive when given, negative when spent.
    /// </summary>
    public class EconomyWrapper
    {
        public string CurrencyName;
        public int Amount;
    }
}
