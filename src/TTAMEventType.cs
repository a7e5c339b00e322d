/// <summary>
/// Event kinds whose lowercased names prefix TTAnalyticsManager custom event names.
/// </summary>
public enum TTAMEventType
{
	Info,
	Error,
	FoalTraining
}
