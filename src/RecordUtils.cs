/*
 * Fills absent record fields with fallbacks and prepares values for serialization. Each
 * GetValueOrDefault overload returns its input when present and otherwise the given default,
 * logging a warning for the substitution. The Serialize overloads turn null into the form a record
 * stores.
 */
using System.Collections.Generic;

public static class RecordUtils
{
    /// <summary>
    /// The four nullable number overloads share this shape: null logs the default and returns it,
    /// so a null int with default 3 returns 3.
    /// </summary>
    public static bool GetValueOrDefault(bool? n, bool defaultValue) {
        if (!n.HasValue) {
            Logger.Warning("Detected missing value, using override: " + defaultValue);
        }
        return n.GetValueOrDefault(defaultValue);
    }
    
    public static int GetValueOrDefault(int? n, int defaultValue) {
        if (!n.HasValue) {
            Logger.Warning("Detected missing value, using override: " + defaultValue);
        }
        return n.GetValueOrDefault(defaultValue);
    }
    
    public static uint GetValueOrDefault(uint? n, uint defaultValue) {
        if (!n.HasValue) {
            Logger.Warning("Detected missing value, using override: " + defaultValue);
        }
        return n.GetValueOrDefault(defaultValue);
    }
    
    public static float GetValueOrDefault(float? n, float defaultValue) {
        if (!n.HasValue) {
            Logger.Warning("Detected missing value, using override: " + defaultValue);
        }
        return n.GetValueOrDefault(defaultValue);
    }
    
    public static string GetValueOrDefault(string n, string defaultValue) {
        if (n == null) {
            // A null default is returned silently, so only real substitutions are logged.
            if (defaultValue != null) {
                Logger.Warning("Detected missing value, using override: " + defaultValue);
            }
            return defaultValue;
        }
        return n;
    }
    
    public static TTDateTime GetValueOrDefault(string n, TTDateTime defaultValue) {
        if(n == null) {
            if(defaultValue != null) {
                Logger.Warning("Detected missing value, using override: " + defaultValue.ToString());
            }
            return defaultValue;
        }
        TTDateTime result;
        // Text that does not parse also falls back to the default, without a warning.
        if (TTDateTime.TryParse(n, out result)) {
            return result;
        } else {
            return defaultValue;
        }
    }

    /// <summary>
    /// A non-null list is copied without duplicates, keeping first occurrences in order, so
    /// ["a","b","a"] gives ["a","b"]. A null list returns the default instance itself, or a new
    /// empty list when that is also null.
    /// </summary>
    public static List<string> GetValueOrDefault(List<string> list, List<string> defaultValue) {
        var result = defaultValue ?? new List<string>();
        if (list != null) {
            result = new List<string>();
            foreach (var item in list) {
                if (!result.Contains(item)) {
                    result.Add(item);
                }
            }
        }
        return result;
    }

    public static string Serialize(TTDateTime dt) {
        if (dt == null) {
            return null;
        }
        return dt.ToString();
    }

    public static List<string> Serialize(List<string> list) {
        if (list == null) {
            return new List<string>();
        }
        return list;
    }
}
