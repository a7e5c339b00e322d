/// <summary>
/// A part of the game that writes its state into the saved record and reads it back.
/// </summary>
public interface RecordWriter
{
	void WriteRecord(MainRecord record);
	void ReadRecord(MainRecord record);
}
