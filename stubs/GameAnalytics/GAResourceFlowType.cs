// Stand-in for the GameAnalytics SDK: the resource flow type only.
namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType { Source, Sink }
}
