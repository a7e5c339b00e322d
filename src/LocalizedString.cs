/// <summary>
/// Text already looked up in the strings table; it converts to and from string.
/// </summary>
public class LocalizedString
{
	private readonly string _text;

	public LocalizedString(string text)
	{
		_text = text;
	}

	public static implicit operator string(LocalizedString localized)
	{
		return localized?._text;
	}

	public static implicit operator LocalizedString(string text)
	{
		return new LocalizedString(text);
	}

	public static LocalizedString operator +(LocalizedString a, LocalizedString b)
	{
		return new LocalizedString((string)a + (string)b);
	}

	public LocalizedString ToUpper()
	{
		return new LocalizedString(_text.ToUpper());
	}

	public override string ToString()
	{
		return _text;
	}
}
