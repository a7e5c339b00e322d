namespace DravaRio
{
    /// <summary>
    /// A Google Play receipt: the purchase data and its signature.
    /// </summary>
    public class AndroidReceiptPayload
    {
        public string json;
        public string signature;
    }
}
