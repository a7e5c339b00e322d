/*
 * Wraps a DateTime that every constructor converts to UTC, so comparison, subtraction and equality
 * all work on UTC ticks. Implicit conversions let it stand in for DateTime in both directions, and
 * TTDateTimeConverter writes it to JSON through ToString. Now reads UnbiasedTime.Instance while
 * the application is playing and the system UTC clock otherwise.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[JsonConverter(typeof(TTDateTimeConverter))]
public  class TTDateTime {
    private DateTime _dt;

    public TTDateTime() {
        _dt = new DateTime().ToUniversalTime();
    }

    /// <summary>
    /// A Utc input is kept as it is; Local and Unspecified inputs are treated as local time and
    /// shifted to UTC.
    /// </summary>
    public TTDateTime(DateTime dt) {
        _dt = dt.ToUniversalTime();
    }

    public TTDateTime(int year, int month, int day) {
        _dt = new DateTime(year, month, day).ToUniversalTime();
    }

    public static TTDateTime Now {
        get {

            //if we're in edit mode, we should probably use the real time
            if(Application.isPlaying) 
            {
                return new TTDateTime(UnbiasedTime.Instance.Now());
            }
            else
            {
                return new TTDateTime(DateTime.UtcNow);
            }

        }
    }

    public static TTDateTime MinValue {
        get {
            return new TTDateTime(DateTime.MinValue);
        }
    }

    public static TTDateTime MaxValue {
        get {
            return new TTDateTime(DateTime.MaxValue);
        }
    }

    /// <summary>
    /// Not a calendar boundary: it is 23 hours 50 minutes before local now, so at 10:00 it gives
    /// 10:10 on the previous day, then converted to UTC.
    /// </summary>
    public static TTDateTime Yesterday {
        get {
            var ttDateTimeToDeprecate = DateTime.Now.Subtract(new TimeSpan(23, 50, 0));
            return new TTDateTime(ttDateTimeToDeprecate);            
        }
    }

    public long UnixTime {
        get {
            // Whole seconds since the epoch, truncated by the cast, so 90.9 seconds after the
            // epoch gives 90.
            return (long) (_dt - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }

    public static TTDateTime FromUnixTime(long secondsSinceEpoch) {
        // The DateTime converts implicitly, and AddSeconds returns a new instance, so 90 gives
        // 00:01:30 UTC on the epoch day.
        TTDateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return dateTime.AddSeconds(secondsSinceEpoch);
    }

    public int Year {
        get {
            return _dt.Year;
        }
    }

    public int Month {
        get {
            return _dt.Month;
        }
    }

    public int Day {
        get {
            return _dt.Day;
        }
    }

    public int Hour {
        get {
            return _dt.Hour;
        }
    }

    // Must override Equals and GetHashCode to use TTDateTime as a dictionary key.
    public override bool Equals(object other) {
        if (ReferenceEquals(this, other)) {
            return true;
        }

        // Requires an exact type match, so a subclass instance never equals a TTDateTime; DateTime
        // equality then compares ticks.
        if (other == null || GetType() != other.GetType()) {
            return false;
        }

        return this._dt.Equals(((TTDateTime) other)._dt);
    }
    
    public override int GetHashCode() {
      return _dt.GetHashCode();
    }

    public override string ToString() {
        // The "u" format, yyyy-MM-dd HH:mm:ssZ, keeps whole seconds only. Parse reads the trailing
        // Z as UTC and the constructor brings the result back to UTC, so a round trip keeps the
        // instant to the second.
        return _dt.ToString("u");
    }

    public string ToShortDateString()
    {
        return _dt.ToShortDateString ();
    }

    // These are provided for convenience, consumers generally should use native DateTime methods converted to UTC.
    // We can add more if we need them.
    public static TTDateTime Parse(string s) {
        return new TTDateTime(DateTime.Parse(s));
    }
    
    public static bool TryParse(string s, out TTDateTime ttdt) {
        DateTime dt;
        var res = DateTime.TryParse(s, out dt);
        if (res) {
            ttdt = new TTDateTime(dt);
        } else {
            // A failed parse leaves null in the out value, which callers must check.
            ttdt = null;
        }
        return res;
    }

    public TTDateTime AddHours(double hours) {
        return new TTDateTime(_dt.AddHours(hours));
    }

    public TTDateTime AddMinutes(double minutes)
    {
        return new TTDateTime(_dt.AddMinutes(minutes));
    }

    public TTDateTime AddSeconds(double seconds) {
        return new TTDateTime(_dt.AddSeconds(seconds));
    }

    public bool IsNearlyEqualTo (TTDateTime other, double marginSeconds = 1)
    {
        // The margin is inclusive: times 0.8 seconds apart count as equal with the default of 1.
        return Math.Abs((this - other).TotalSeconds) <= marginSeconds;
    }

    #region Overload set
    public static implicit operator TTDateTime (DateTime dt)
    {
        return new TTDateTime(dt);
    }

    public static implicit operator DateTime(TTDateTime ttdt) {
        // Rebuilt from its parts with Utc kind, so anything finer than a millisecond is dropped.
        return new DateTime(ttdt._dt.Year, ttdt._dt.Month, ttdt._dt.Day, ttdt._dt.Hour, ttdt._dt.Minute, ttdt._dt.Second, ttdt._dt.Millisecond, DateTimeKind.Utc);
    }

    public static TimeSpan operator- (TTDateTime lhs, TTDateTime rhs) 
    {
        return lhs._dt - rhs._dt;
    }

    public static TTDateTime operator+ (TTDateTime lhs, TimeSpan rhs)
    {
        return new TTDateTime(lhs._dt + rhs);
    }

    public static bool operator== (TTDateTime lhs, TTDateTime rhs) {
        if(ReferenceEquals(lhs, rhs)) {
            return true;
        }
        // The object casts skip this operator and avoid recursion. Two nulls already matched
        // above, so a single null gives false.
        if((object)lhs == null || (object)rhs == null) {
            return false;
        }
      return lhs._dt == rhs._dt; 

    }

    public static bool operator!= (TTDateTime lhs, TTDateTime rhs)
    {
        return !(lhs == rhs); 
    }

    public static bool operator< (TTDateTime lhs, TTDateTime rhs)
    {
        // The ordering operators read _dt directly, so both operands must be non-null.
        return lhs._dt < rhs._dt; 
    }

    public static bool operator> (TTDateTime lhs, TTDateTime rhs)
    {
        return lhs._dt > rhs._dt; 
    }

    public static bool operator<= (TTDateTime lhs, TTDateTime rhs)
    {
        return lhs._dt <= rhs._dt; 
    }

    public static bool operator>= (TTDateTime lhs, TTDateTime rhs)
    {
        return lhs._dt >= rhs._dt; 
    }
    #endregion
}
