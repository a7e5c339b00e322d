using UnityEngine;
using System;

/// <summary>
/// One leaderboard row. SetData resets every per-row visual first, so a pooled row can be refilled
/// for a different player without carrying over the previous player's look.
/// </summary>
public class LeaderboardRow : MonoBehaviour
{
	/// <summary>
	/// Rows do not download pictures themselves; a listener fetches the texture and calls back with
	/// the same url, which lets a reused row reject stale results.
	/// </summary>
	public static event PictureRequestedHandler OnPictureRequested;
	public delegate void PictureRequestedHandler(string url, Action<string, Texture2D> onRequestComplete);

	public static void RaisePictureRequested(string url, Action<string, Texture2D> onRequestComplete)
	{
		if (OnPictureRequested != null) OnPictureRequested(url, onRequestComplete);
	}

	// Data classes
	public class UserMetadata
	{
		public string nickName;
		public string horseColor;
		public string jockeyColor;
		public string tier;
		public string profilePicUrl;
		public string countryCodeSpriteName;
		public string horseColorMod;
	}

	private UserMetadata _user;
	

	private const float _normalPlayerInfoPosition = -50f;
	private const float _youPlayerInfoPosition = 0f;

	public UILabel PlayerNameLabel;
	public UILabel TierLevelLabel;

	public UILabel RankLabel;

	public UILabel WinningsLabel;

	public HorseAppearanceIcon HorseIcon;
	public GameObject YouMarkerArrow;
	public GameObject YouRightSideMarker;
	public UISprite PlayerPic;
	public UITexture PlayerRawPic;
	public UISprite BG;
	public UISprite RankBG;
	public UISprite RightSideYouMarkerBG;

	public UISprite FlagIcon;

	public UISprite BucksIcon;

	public GameObject PlayerInfoHolder;
	private Color32 _defaultRankBGColor = new Color32(133, 131, 131, 255);
	private Color32 _defaultRowBGColor = new Color32(219, 219, 219, 255);
	
	private bool _isYou = false;

	// for the censored string variables
	private string _uncensoredPlayerName;
	private bool _hasProfilePic;
	private bool _isBlocked;
	private string _myPictureUrl = string.Empty;

	void Awake()
	{
		_user = new UserMetadata();
	}

	// Use this for initialization
	void Start() 
	{
	}

	// you only use the tiernum because the spin controller uses different strings, so you need to parse out the string received.
	public void SetData(int Rank, string PlayerName, int TierNum, long Winnings, string jockeyColor = "", string horseColor = "", string countryCode = "", string profilePicUrl = "", string horseColorModStr = "") 
	{
		_isYou = false;

		// Set bucks icon stuff because it changes depending on What row youre in.
		BucksIcon.gameObject.SetActive(false);

		// Set the picture box stuffs
		PlayerRawPic.gameObject.SetActive(false);
		PlayerPic.gameObject.SetActive(true);

		// Reset any "you" parameters
		TTUtils.SetLocalPosX(PlayerInfoHolder.transform, _normalPlayerInfoPosition);
		YouMarkerArrow.SetActive(false);
		YouRightSideMarker.SetActive(false);
		BG.color = _defaultRowBGColor;
		_isBlocked = false;
		_hasProfilePic = false;
		_myPictureUrl = string.Empty;

		// Only string.Empty hides the flag; the default argument is string.Empty, but an explicit
		// null would reach ToLower and throw.
		if (countryCode != string.Empty)
		{
			FlagIcon.enabled = true;
			FlagIcon.spriteName = countryCode.ToLower();
		}
		else
		{
			FlagIcon.enabled = false;
		}

		RankBG.color = _defaultRankBGColor;
		RightSideYouMarkerBG.color = _defaultRankBGColor;

		if (Rank < 0)
			RankLabel.text = "-";
		else
			RankLabel.text = Rank.ToString();

		// The raw name is kept so the popup can check it against the filter later and ShowUsername
		// can restore it.
		_uncensoredPlayerName = PlayerName;
		if (TTProfanityFilter.IsWordProfane(_uncensoredPlayerName))
		{
			// Cleared above for each player, so a row reused for a clean player is not blocked.
			_isBlocked = true;
		}

		PlayerNameLabel.text = TTProfanityFilter.GetCensoredWord(PlayerName);

		if (TierNum < 0)
			TierLevelLabel.text = string.Empty;
		else
			TierLevelLabel.text = iLoc.T("TIER") + " " + TierNum;

		// Zero or negative winnings show "-" and leave the bucks icon hidden, as it was switched
		// off above.
		if (Winnings <= 0)
			WinningsLabel.text = "-";
		else
		{
			BucksIcon.gameObject.SetActive(true);
			// Example: 1234567 becomes "1,234,567" with the culture's group separator.
			WinningsLabel.text = Winnings.ToString("#,0");
		}

		Color jockeyStripColor = Color.white;
		if (!string.IsNullOrEmpty(horseColorModStr))
		{
			jockeyStripColor = TTUtils.StringToColor(horseColorModStr);
		}
		HorseIcon.SetHorseIconFromJockeyColorAndHorseColor(jockeyColor, horseColor, jockeyStripColor);

		if (!string.IsNullOrEmpty(profilePicUrl))
		{
			// Recorded before the request so SetProfilePicTexture can tell whether the callback is
			// for the player this row currently shows.
			_myPictureUrl = profilePicUrl;
			RaisePictureRequested(profilePicUrl, SetProfilePicTexture);
		}

		// The popup is given the censored name, and the tier as already-localized label text
		// rather than the number.
		_user.nickName = PlayerNameLabel.text;
		_user.horseColor = horseColor;
		_user.jockeyColor = jockeyColor;
		_user.tier = TierLevelLabel.text;
		_user.profilePicUrl = profilePicUrl;
		_user.horseColorMod = horseColorModStr;
		_user.countryCodeSpriteName = countryCode.ToLower();
	}

	/// <summary>
	/// A reply whose url differs from _myPictureUrl comes from an earlier request made before the
	/// row was reused; it is ignored and the current url, if the row has one, is requested again.
	/// </summary>
	private void SetProfilePicTexture(string url, Texture tex)
	{
		// Only do the good stuff if the url stuff matches
		if (url == _myPictureUrl)
		{
			PlayerRawPic.mainTexture = tex;
			
			PlayerRawPic.gameObject.SetActive(true);
			PlayerPic.gameObject.SetActive(false);

			_hasProfilePic = true;
			// A blocked player's picture is still stored so ShowUsername can bring it back without
			// fetching it again.
			if (_isBlocked)
			{
				// Sets the profile pic to not be a pic.
				BlockProfilePic();
			}
		}
		// There's a mismatch in url and I want to redo the request with the right texture
		else if (_myPictureUrl != string.Empty)
		{
			Logger.Info("You moved!" + url, "orange");
			RaisePictureRequested(_myPictureUrl, SetProfilePicTexture);
		}
	}

	/// <summary>
	/// Must be called after SetData, because it appends the "you" tag to the name that SetData
	/// wrote and SetData is what undoes these changes.
	/// </summary>
	public void SetIsYou(Color32 regionColor, bool indent = true)
	{
		_isYou = true;
		if (indent)
		{
			TTUtils.SetLocalPosX(PlayerInfoHolder.transform, _youPlayerInfoPosition);
			YouMarkerArrow.SetActive(true);
		}
		else
		{
			if (BucksIcon != null)
			{
				// The non-indented layout moves the bucks icon and widens the name label; SetData
				// does not put these back, so a row used this way keeps that layout.
				BucksIcon.transform.localPosition = new Vector3(-505, BucksIcon.transform.localPosition.y, BucksIcon.transform.localPosition.z);
			}
			PlayerNameLabel.width = 237;
		}

		YouRightSideMarker.SetActive(true);
		RankBG.color = regionColor;
		RightSideYouMarkerBG.color = regionColor;

		BG.color = Color.white;

		PlayerNameLabel.text += " " + iLoc.T("lblLeaderboardYouTag");
	}


	private void OnRowClicked()
	{
        // Refreshed here because SetIsVisible, BlockUsername and ShowUsername can change the label
        // after SetData.
        _user.nickName = PlayerNameLabel.text;

        // "-" rows and the local player's own row open no popup.
        if ((PlayerNameLabel.text != "-") && (!_isYou))
        {
            if (!TTProfanityFilter.IsWordProfane(_uncensoredPlayerName))
            {
                // The popup calls BlockUsername or ShowUsername by name on this gameObject, so
                // those methods need to keep those exact names even though they are private.
                PopupButton leftButton = new PopupButton("BLOCK NAME",
                                                            gameObject,
                                                            "BlockUsername",
                                                            default(Color));
                
				ScreenManager.Instance.CreateUserPopup(_user, true, leftButton, null, _isBlocked);
            }
            else
            {
                PopupButton leftButton = new PopupButton("SHOW NAME",
                                                            gameObject,
                                                            "ShowUsername",
                                                            default(Color));
				ScreenManager.Instance.CreateUserPopup(_user, true, leftButton, null, _isBlocked);
            }
        }
	}

    private void ShowUsername()
    {
        _isBlocked = false;
        // Taking the name out of the filter's dictionary affects every later filter check, not
        // only this row.
        TTProfanityFilter.RemoveWordFromProfaneDictionary(_uncensoredPlayerName);
        PlayerNameLabel.text = _uncensoredPlayerName;
        if (_hasProfilePic)
        {
            ShowProfilePic();
        }
    }

    private void BlockUsername()
    {
        _isBlocked = true;

        string PlayerName = PlayerNameLabel.text;
        // The label text goes into the filter, and the label then shows whatever the filter
        // returns.
        PlayerNameLabel.text = TTProfanityFilter.AddWordToProfaneDictionary(PlayerName);

        if (_hasProfilePic)
        {
            BlockProfilePic();
        }
    }

    private void BlockProfilePic()
    {
        PlayerRawPic.gameObject.SetActive(false);
        PlayerPic.gameObject.SetActive(true);
    }

    private void ShowProfilePic()
    {
        PlayerRawPic.gameObject.SetActive(true);
        PlayerPic.gameObject.SetActive(false);
    }

	// Update is called once per frame
	void Update() 
	{
	
	}
}
