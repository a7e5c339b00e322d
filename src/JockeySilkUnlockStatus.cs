/*
 * Shows one region's country flag, its localized upper-case country name and a lock overlay, with
 * each part set by a separate call from a region number.
 */
using UnityEngine;

public class JockeySilkUnlockStatus : MonoBehaviour 
{
	public UILabel Name;
	public UISprite Flag;
	public GameObject LockedStatus;
	
	// Use this for initialization
	void Start () 
	{	
	}
	
	public void SetImage(int region)
	{
		Flag.spriteName = TTCountry.GetSpriteNameFromCountry(TTCountry.GetCountryFromRegion(region));
	}

	public void SetLocked(bool isLocked)
	{
		LockedStatus.gameObject.SetActive(isLocked);
	}

	public void SetName(int region)
	{
		Name.text = TTCountry.GetCountryFromRegion(region).ToString().ToLoc().ToUpper();
	}
}
