namespace DravaRio
{
    /// <summary>
    /// The game build and the device's ids; this device has no advertising or Android id.
    /// </summary>
    public static class TPDeviceInfo
    {
        public static readonly string GameVersion = CurrentBundleVersion.version;
        public static readonly string GameBuildNumber = CurrentBundleVersion.buildNumber.ToString();
        public static readonly string Gaid = null;
        public static readonly string AndroidId = null;
    }
}
