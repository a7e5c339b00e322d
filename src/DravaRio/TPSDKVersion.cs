/*
 * A fixed version string as a const, so code that reads it gets the value baked in at compile
 * time.
 */
namespace DravaRio
{
    public static class TPSDKVersion
    {
        public const string version = "1.0";
    }
}
