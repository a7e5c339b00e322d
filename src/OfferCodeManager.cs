/*
 * Checks codes typed by the user against valid codes from dynamic data, ignoring case. A code can
 * succeed only once per user. On success it is recorded on the user data and reported to
 * analytics; a code already in the user's used list fails. Each download adds its valid codes and
 * none are removed, so the list can contain duplicates.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;

public class OfferCodeManager : MonoBehaviour
{
	readonly List<string> _validCodes = new List<string>();

	public static OfferCodeManager Instance;

	void Awake()
	{
		// A second instance leaves the existing one in place and does not load data or subscribe.
		if (Instance != null)
			return;
		
		Instance = this;
		OnDataDownloaded(TTDynamicData.GetDynamicData());
		TTDynamicData.OnDataDownloaded += OnDataDownloaded;
	}

	void OnDestroy()
	{
		TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
	}

	public CodeResult CheckCode(string rawCode)
	{
		var returnResult = CodeResult.FAIL_DOESNTEXIST;

		var lowerCode = rawCode.ToLowerInvariant();

		if(_validCodes.Contains(lowerCode))
		{
			//check if they already used it
			var user = UserDataManager.Instance.userData;

			// Stored codes are lowered here as well, so a code saved in any case still counts as
			// used.
			var usedCodes = user.usedCodes.ConvertAll(s => s.ToLowerInvariant());
			if(usedCodes.Contains(lowerCode))
			{
				returnResult = CodeResult.FAIL_ALREADYUSED;
			}
			else
			{
				//user hasn't used the code
				returnResult = CodeResult.SUCCESS;

				UserDataManager.Instance.userData.AddCode(lowerCode);

				// The lowered code is sent to analytics in upper case.
				TTAnalyticsManager.Instance.TrackPromoCode(lowerCode.ToUpperInvariant());
			}
		}

		return returnResult;
	}

	void OnDataDownloaded (Dictionary<string, JObject> friendlyDictionary)
	{
		Logger.Info("OnDataDownloaded ...","cyan");
		if(friendlyDictionary.ContainsKey("offer_codes"))
		{
			Logger.Info("OnDataDownloaded ... found offer_codes","cyan");
			try
			{
				var offerCodesDict = friendlyDictionary["offer_codes"].ToObject<Dictionary<string, List<string>>>();

				if(offerCodesDict.ContainsKey("valid_codes"))
				{
					var validCodes = offerCodesDict["valid_codes"];
					foreach(var code in validCodes)
					{
						_validCodes.Add(code.ToLowerInvariant());
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Exception(ex);
			}
		}
		else
		{
			Logger.Info("No offer_codes found.","cyan");
		}
	}
}
