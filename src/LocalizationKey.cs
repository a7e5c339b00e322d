/// <summary>
/// A key of the strings table; any string converts to one.
/// </summary>
public struct LocalizationKey
{
	/// <summary>
	/// Keys used by name elsewhere, such as LocalizationKey.OKAY on popup buttons; each is built
	/// through the implicit string conversion below.
	/// </summary>
	public static readonly LocalizationKey OKAY = "OKAY";
	public static readonly LocalizationKey SUCCESS = "SUCCESS";
	public static readonly LocalizationKey DAY = "DAY";
	public static readonly LocalizationKey READY = "READY";
	public static readonly LocalizationKey Training = "Training";
	public static readonly LocalizationKey lblReadyToRace = "lblReadyToRace";
	public static readonly LocalizationKey lblReadyToRaceHint = "lblReadyToRaceHint";
	public static readonly LocalizationKey TAPJOY_CONNECTING = "TAPJOY_CONNECTING";
	public static readonly LocalizationKey TAPJOY_FAILED_DOWNLOAD = "TAPJOY_FAILED_DOWNLOAD";

	private readonly string _key;

	private LocalizationKey(string key)
	{
		_key = key;
	}

	/// <summary>
	/// Lets a plain string stand wherever a key is expected; the string is kept as given, null
	/// included.
	/// </summary>
	public static implicit operator LocalizationKey(string key)
	{
		return new LocalizationKey(key);
	}

	/// <summary>A default key is the empty string.</summary>
	public static explicit operator string(LocalizationKey key)
	{
		return key._key ?? string.Empty;
	}

	/// <summary>
	/// Goes through the explicit conversion, so ToString returns the empty string rather than null.
	/// </summary>
	public override string ToString()
	{
		return (string)this;
	}
}
