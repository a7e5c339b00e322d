// Stand-in for the UnityEngine.Assertions namespace, which RegionDataManager imports and does not use.
namespace UnityEngine.Assertions
{
	public static class Assert { }
}
