/// <summary>
/// How ScreenManager brings a new screen in.
/// </summary>
public static class ScreenTweens
{
	public const string NONE = "TWEEN_NONE";
	public const string TWEEN_UP = "TWEEN_UP";
	public const string TWEEN_DOWN = "TWEEN_DOWN";
	public const string TWEEN_LEFT = "TWEEN_LEFT";
	public const string TWEEN_RIGHT = "TWEEN_RIGHT";
}
