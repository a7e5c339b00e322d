namespace RenmeTec
{
	/// <summary>
	/// Logger that prefixes each message with its tag and hands it to the game's Logger.
	/// </summary>
	public class Logger
	{
		private readonly string _tag;

		public Logger(string tag)
		{
			_tag = tag;
		}

		public void Debug(string message)
		{
			global::Logger.Debug("[" + _tag + "] " + message);
		}

		public void Info(string message, string textColor = "cyan")
		{
			global::Logger.Info("[" + _tag + "] " + message, textColor);
		}

		public void Warning(string message)
		{
			global::Logger.Warning("[" + _tag + "] " + message);
		}

		public void Error(string message)
		{
			global::Logger.Error("[" + _tag + "] " + message);
		}

		public void Exception(System.Exception e)
		{
			global::Logger.Exception(e);
		}
	}
}
