namespace DravaRio
{
    /// <summary>
    /// The app's keys for the SDK's services.
    /// </summary>
    public class AppConfig
    {
        public int SwrveAppId;
        public string SwrveApiKey;
        public string GCMSenderId;
    }
}
