namespace PhotoFinish.Storage
{
	/// <summary>
	/// Where the saved record is kept.
	/// </summary>
	public interface StorageStrategy
	{
	}
}
