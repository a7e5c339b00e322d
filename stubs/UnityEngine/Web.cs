// Stand-in for UnityEngine.WWW and JsonUtility: real HTTP through HttpClient; JSON through Newtonsoft.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
	/// <summary>A GET started at once; yield it in a coroutine to wait until it is done.</summary>
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient s_Client = new HttpClient();
		static int s_InFlight;
		/// <summary>How many fetches are still waiting for their answer (for the driver, which waits for them).</summary>
		public static int InFlight { get { return s_InFlight; } }
		/// <summary>How many fetches the game has not yet seen done (for the driver, which runs frames until it has).</summary>
		public static int Outstanding { get; private set; }
		static WWW() { Engine.OnStart += () => Outstanding = 0; }
		readonly Task m_Task;
		bool m_Seen;

		public WWW(string url)
		{
			this.url = url;
			Outstanding++;
			System.Threading.Interlocked.Increment(ref s_InFlight);
			m_Task = Fetch();
		}

		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return m_Task.IsCompleted; } }
		public override bool keepWaiting { get { if (isDone && !m_Seen) { m_Seen = true; Outstanding--; } return !isDone; } }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		/// <summary>A blank placeholder: images are not decoded.</summary>
		public Texture2D texture { get { return new Texture2D(8, 8) { name = url }; } }

		async Task Fetch()
		{
			try {
				HttpResponseMessage response = await s_Client.GetAsync(url);
				if (response.IsSuccessStatusCode) bytes = await response.Content.ReadAsByteArrayAsync();
				else error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
			finally { System.Threading.Interlocked.Decrement(ref s_InFlight); }
		}
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
	}
}
