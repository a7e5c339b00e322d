// Stand-in for UnityEngine.Experimental.Networking.UnityWebRequest, AssetBundle and Caching: real HTTP
// through HttpClient; a downloaded bundle is a JSON object of asset name to text or prefab.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal JObject m_Assets = new JObject();

		public string[] GetAllAssetNames()
		{
			List<string> names = new List<string>();
			foreach (var p in m_Assets.Properties()) names.Add(p.Name);
			return names.ToArray();
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			JToken spec = m_Assets[name.ToLower()];
			if (spec == null) return null;
			if (spec.Type == JTokenType.String) return new TextAsset((string)spec) { name = name } as T;
			GameObject prefab = Engine.BuildPrefab((JObject)spec);
			return typeof(Component).IsAssignableFrom(typeof(T)) ? prefab.GetComponent(typeof(T)) as T : prefab as T;
		}
	}

	public static class Caching
	{
		/// <summary>
		/// Deletes nothing and always reports success; Unity's CleanCache removes cached bundles
		/// and returns whether it succeeded.
		/// </summary>
		public static bool CleanCache() { return true; }
	}

	namespace Experimental.Networking
	{
		public class DownloadHandler
		{
			internal byte[] m_Data;
			public byte[] data { get { return m_Data; } }
			public string text { get { return m_Data == null ? null : System.Text.Encoding.UTF8.GetString(m_Data); } }
		}

		public class DownloadHandlerAssetBundle : DownloadHandler
		{
			AssetBundle m_Bundle;
			public AssetBundle assetBundle {
				get {
					if (m_Bundle == null && m_Data != null) m_Bundle = new AssetBundle { m_Assets = JObject.Parse(text) };
					return m_Bundle;
				}
			}
		}

		public class UnityWebRequest
		{
			static readonly HttpClient s_Client = new HttpClient();
			Task m_Task;

			public string url { get; private set; }
			public string error { get; private set; }
			public long responseCode { get; private set; }
			public DownloadHandler downloadHandler { get; private set; }
			public bool isDone { get { return m_Task != null && m_Task.IsCompleted; } }
			/// <summary>
			/// Only ever 0 before completion and 1 after it; Unity reports fractions in between as
			/// data arrives.
			/// </summary>
			public float downloadProgress { get { return isDone ? 1f : 0f; } }

			/// <summary>
			/// version and crc are ignored here, so there is no caching and no integrity check;
			/// Unity uses the version for caching and checks the crc.
			/// </summary>
			public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
			{
				return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerAssetBundle() };
			}

			public AsyncOperation Send()
			{
				AsyncOperation op = new AsyncOperation();
				m_Task = Fetch(op);
				return op;
			}

			async Task Fetch(AsyncOperation op)
			{
				try {
					HttpResponseMessage response = await s_Client.GetAsync(url);
					responseCode = (long)response.StatusCode;
					if (response.IsSuccessStatusCode) downloadHandler.m_Data = await response.Content.ReadAsByteArrayAsync();
					else error = "HTTP/1.1 " + responseCode;
				}
				catch (Exception e) { error = e.Message; }
				op.isDone = true;
			}
		}
	}
}
