using System.Collections.Generic;

namespace DravaRio
{
    /// <summary>
    /// Properties of the player handed to the trackers: known ones, sent under the tracker's name
    /// from KnownPropertiesMap, and custom ones, sent as they are.
    /// </summary>
    public class PlayerProperties
    {
        public static readonly Dictionary<string, string> KnownPropertiesMap = new Dictionary<string, string>();

        public readonly Dictionary<string, string> knownProperties = new Dictionary<string, string>();
        public readonly Dictionary<string, string> customProperties = new Dictionary<string, string>();
    }
}
