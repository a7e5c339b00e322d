using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class TTUtils
{
	/// <summary>
	/// The commit id in the cloud build manifest, or null when the build has none.
	/// </summary>
	public static string GetCloudBuildScmCommitId()
	{
		TextAsset manifest = Resources.Load<TextAsset>("UnityCloudBuildManifest.json");
		if (manifest == null)
		{
			return null;
		}
		var values = JsonConvert.DeserializeObject<Dictionary<string, object>>(manifest.text);
		object commitId;
		return values.TryGetValue("scmCommitId", out commitId) ? commitId as string : null;
	}
}
