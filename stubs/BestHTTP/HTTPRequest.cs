// Stand-in for BestHTTP: real HTTP through HttpClient; the callback comes on the engine's main thread,
// on the first frame after the answer arrived.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	public enum HTTPMethods { Get, Post, Put }

	public enum HTTPRequestStates { Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

	public class HTTPResponse
	{
		public string DataAsText { get; internal set; }
	}

	public class HTTPRequest
	{
		static readonly HttpClient s_Client = new HttpClient();
		readonly HTTPMethods m_Method;
		readonly Action<HTTPRequest, HTTPResponse> m_Callback;
		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();

		public HTTPRequest(Uri uri, HTTPMethods method, Action<HTTPRequest, HTTPResponse> callback)
		{
			CurrentUri = uri;
			m_Method = method;
			m_Callback = callback;
		}

		public Uri CurrentUri { get; private set; }
		public byte[] RawData { get; set; }
		public HTTPRequestStates State { get; private set; }
		public Exception Exception { get; private set; }

		public void AddHeader(string name, string value) { m_Headers[name] = value; }

		/// <summary>How many requests are sent and not yet called back (for the driver, which waits for them).</summary>
		public static int Outstanding { get; private set; }
		static int s_InFlight;
		/// <summary>How many requests are still waiting for their answer.</summary>
		public static int InFlight { get { return s_InFlight; } }
		static HTTPRequest() { Engine.OnStart += () => Outstanding = 0; }

		/// <summary>Starts the request; sending it again after its callback repeats it.</summary>
		public void Send()
		{
			Outstanding++;
			System.Threading.Interlocked.Increment(ref s_InFlight);
			Deliver(Fetch());
		}

		// Looks again each frame on the main thread until the request is done, then calls back there.
		void Deliver(Task<HTTPResponse> task)
		{
			Engine.Post(() => {
				if (task.IsCompleted) { Outstanding--; m_Callback(this, task.Result); }
				else Deliver(task);
			});
		}

		async Task<HTTPResponse> Fetch()
		{
			Exception = null;
			try {
				HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(m_Method.ToString().ToUpperInvariant()), CurrentUri);
				if (RawData != null) message.Content = new ByteArrayContent(RawData);
				foreach (KeyValuePair<string, string> h in m_Headers)
					if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null) message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				HttpResponseMessage response = await s_Client.SendAsync(message);
				HTTPResponse result = new HTTPResponse { DataAsText = await response.Content.ReadAsStringAsync() };
				State = HTTPRequestStates.Finished;
				return result;
			}
			catch (TaskCanceledException) { State = HTTPRequestStates.TimedOut; }
			catch (Exception e) { Exception = e; State = HTTPRequestStates.Error; }
			finally { System.Threading.Interlocked.Decrement(ref s_InFlight); }
			return null;
		}
	}
}
