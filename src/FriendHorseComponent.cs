/*
 * Fills a friend's profile row with a shortened display name and one horse's name and details;
 * Awake shows a loading placeholder until SetData runs.
 */
using System;
using UnityEngine;

public class FriendHorseComponent : MonoBehaviour
{
  public UISprite ProfilePicSprite;
	public UILabel ProfileName;
	public UILabel HorseName;
	public UILabel HorseDetails;

	private void Awake()
	{
		ProfileName.text = iLoc.T("Loading...");
		HorseName.text = string.Empty;
		HorseDetails.text = string.Empty;
	}

	public void OnComponentSelected()
	{
		UIUtils.PunchScale(gameObject, Vector3.zero, 0.3f, null);
	}

	public void SetData(FacebookManager.Friend friend, Horse horse)
	{
		// Splits on single spaces and uses only the first two parts, so "Royal Mare Smith" becomes
		// "Royal M."; a one-word name is shown whole.
		string[] names = friend.Name.Split(new char[] {' '});

		string nameLabel = names[0];
		
		// Make "Royal M." for instance
		if (names.Length > 1)
			nameLabel = names[0] + " " + names[1].Substring(0, 1) + ".";

		ProfileName.text = nameLabel;
		HorseName.text = horse.name;
		
		HorseDetails.text = horse.tier + "\n" +
                        iLoc.T(horse.horsecolor) + "\n" +
                        horse.attr1 + "\n" +
                        horse.attr2 + "\n" +
                        horse.attr3 + "\n" +
                        horse.attr4;
	}
}
