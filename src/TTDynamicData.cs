using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TTWebServices;

/// <summary>
/// The game's tunable data, by section ("iap_data", "runtime_vars" ...). It starts from the copy
/// last downloaded, or from the base data that ships with the game; a download from the game server
/// replaces the sections it holds, is cached for the next start and raises OnDataDownloaded.
/// </summary>
public static class TTDynamicData
{
	private const string CacheFileName = "dynamic_data.json";

	public static event Action<Dictionary<string, JObject>> OnDataDownloaded;

	private static Dictionary<string, JObject> _data;

	public static Dictionary<string, JObject> GetDynamicData()
	{
		if (_data == null)
		{
			_data = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(TextAssetCache.Read(CacheFileName) ?? GameData.GetBaseDynamicData());
		}
		return _data;
	}

	/// <summary>
	/// On a failed download the current data stays.
	/// </summary>
	public static void LoadDynamicDataFromWeb()
	{
		TTWebApi.Get<Dictionary<string, JObject>>(GameServer.Url + "/dynamic_data", (downloaded) =>
		{
			Dictionary<string, JObject> data = GetDynamicData();
			foreach (KeyValuePair<string, JObject> section in downloaded)
			{
				data[section.Key] = section.Value;
			}
			TextAssetCache.Write(JsonConvert.SerializeObject(data), CacheFileName);
			if (OnDataDownloaded != null)
			{
				OnDataDownloaded(data);
			}
		}, () => { });
	}
}
