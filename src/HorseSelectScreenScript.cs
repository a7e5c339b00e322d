/*
 * Shows ten tier buttons in a centered scroll view and fills the stat labels for whichever horse
 * is selected. Awake gathers the buttons in tier order and initializes each with
 * UserHorseManager's horse for that tier, then clears the labels and dims every button. A
 * selection arrives two ways: through the static OnSelect event from a button, or through the
 * centerer's onCenter callback, which presses the newly centered button. _lastComponent is shared
 * by both paths and by the delayed InitialCenter, which presses and centers whichever button
 * InitializeButtons left there. OnDestroy removes both subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorseSelectScreenScript : MonoBehaviour
{
	public UILabel TitleLabel;
	public AnimatedLineExpand LineDivider;
	public UILabel StartsLabel;
	public UILabel FirstsLabel;
	public UILabel SecondsLabel;
	public UILabel ThirdsLabel;
	public UILabel TotalEarningsLabel;
	public UILabel FastestSprintLabel;
	public UILabel FastestFullLabel;
	public UILabel HorseValueLabel;

	[Header("Scrollview")]
	public Transform ScrollViewParent;
	public HorseSelectButtonComponent Horse1;
	public HorseSelectButtonComponent Horse2;
	public HorseSelectButtonComponent Horse3;
	public HorseSelectButtonComponent Horse4;
	public HorseSelectButtonComponent Horse5;
	public HorseSelectButtonComponent Horse6;
	public HorseSelectButtonComponent Horse7;
	public HorseSelectButtonComponent Horse8;
	public HorseSelectButtonComponent Horse9;
	public HorseSelectButtonComponent Horse10;
	public UICenterOnChild Centerer;

	// Private
	private List<HorseSelectButtonComponent> _horseButtons;
	/// <summary>
	/// The button currently treated as selected; it is compared with the centered object, so
	/// recentering on it does not press it again.
	/// </summary>
	private HorseSelectButtonComponent _lastComponent;
	
	private void Awake()
	{
		_horseButtons = new List<HorseSelectButtonComponent>();
		_horseButtons.Add(Horse1);
		_horseButtons.Add(Horse2);
		_horseButtons.Add(Horse3);
		_horseButtons.Add(Horse4);
		_horseButtons.Add(Horse5);
		_horseButtons.Add(Horse6);
		_horseButtons.Add(Horse7);
		_horseButtons.Add(Horse8);
		_horseButtons.Add(Horse9);
		_horseButtons.Add(Horse10);
		
		// Initialize buttons
		InitializeButtons();
		
		// Default it to new
		UpdateUIForHorse(null);
		
		// Alpha all buttons low
		foreach(HorseSelectButtonComponent comp in _horseButtons)
		{
			comp.SetAlphaLow();
		}
		
		// The event is static, so it fires for any button instance; OnDestroy removes this
		// handler.
		HorseSelectButtonComponent.OnSelect += HorseSelectButtonComponent_OnSelect;
		
		// Register for callback
		Centerer.onCenter += HandleOnCenterCallback;
		
		// This is a hack
		Invoke("InitialCenter", 0.1f);
	}

	private void HandleOnCenterCallback (GameObject centeredObject)
	{
		// If the last component isn't in center
		if(_lastComponent.gameObject != centeredObject)
		{
			HorseSelectButtonComponent comp = centeredObject.GetComponent<HorseSelectButtonComponent>();
			// Only a centered object that carries a HorseSelectButtonComponent changes the
			// selection; any other object is ignored.
			if(comp != null)
			{
				// The component is recorded before it is pressed, so a later onCenter for the same
				// object is skipped.
				_lastComponent = comp;
				_lastComponent.OnPressed();
			}
		}
	}
	
	private void InitializeButtons()
	{
		// Starts at tier 1, so InitialCenter has a target even if InitButton never replaces it.
		_lastComponent = Horse1;
		InitButton(Horse1, UserHorseManager.GetHorseByTier(1), 1);
		InitButton(Horse2, UserHorseManager.GetHorseByTier(2), 2);
		InitButton(Horse3, UserHorseManager.GetHorseByTier(3), 3);
		InitButton(Horse4, UserHorseManager.GetHorseByTier(4), 4);
		InitButton(Horse5, UserHorseManager.GetHorseByTier(5), 5);
		InitButton(Horse6, UserHorseManager.GetHorseByTier(6), 6);
		InitButton(Horse7, UserHorseManager.GetHorseByTier(7), 7);
		InitButton(Horse8, UserHorseManager.GetHorseByTier(8), 8);
		InitButton(Horse9, UserHorseManager.GetHorseByTier(9), 9);
		InitButton(Horse10, UserHorseManager.GetHorseByTier(10), 10);
	}
	
	private void InitButton(HorseSelectButtonComponent inComp, Horse h, int tier)
	{
		inComp.Init(h, tier);
		// Each horse whose attr1 differs from 100 overwrites _lastComponent, so the highest such
		// tier ends up selected; for example, if only tiers 1 to 3 qualify, Horse3 is the one
		// centered.
		if(h.attr1 != 100f)
		{
			_lastComponent = inComp;
		}
	}

	private void InitialCenter()
	{
		// The button is pressed before centering, so if onCenter then fires for this object it
		// matches _lastComponent and is skipped.
		_lastComponent.OnPressed();
		Centerer.CenterOn(_lastComponent.transform);
	}
	
	private void HorseSelectButtonComponent_OnSelect (HorseSelectButtonComponent component, Horse horse)
	{
		// Alpha all buttons low
		foreach(HorseSelectButtonComponent comp in _horseButtons)
		{
			comp.SetAlphaLow();
		}
		
		// Alpha this one high
		component.SetAlphaHigh();
		
		UpdateUIForHorse(horse);
		
		_lastComponent = component;
	}
	
	private void OnDestroy()
	{
		HorseSelectButtonComponent.OnSelect -= HorseSelectButtonComponent_OnSelect;
		Centerer.onCenter -= HandleOnCenterCallback;
	}
	
	private void UpdateUIForHorse(Horse h)
	{
		// A null horse, or one with zero starts, clears every label; a horse with 0 starts still
		// makes the barn look at its tier below.
		if(h != null && h.stats.starts > 0)
		{
			int currentCup = RegionDataManager.Instance.GetCurRaceTypeIndexForRegion("major", h.tier);
			string cupName = string.Empty;
			// Cup indexes 0 to 2 leave the title blank; from 3 up the key uses the previous index,
			// so index 4 builds t<region>major3_name, followed by CHAMPION.
			if(currentCup > 2)
			{
				LocalizationKey regionCupKey = "t" + RegionDataManager.Instance.CUR_VIEWING_REGION + "major" + (currentCup - 1) + "_name";
				cupName = (iLoc.T(regionCupKey).ToUpper() + " " + iLoc.T("CHAMPION").ToUpper());
			}
			
			TitleLabel.text = cupName;
			StartsLabel.text = "Starts: " + h.stats.starts;
			FirstsLabel.text = "1st: " + h.stats.firsts;
			SecondsLabel.text = "2nd: " + h.stats.seconds;
			ThirdsLabel.text = "3rd: " + h.stats.thirds;
			// C0 formats the value as currency with no decimal places.
			TotalEarningsLabel.text = "Total Winnings: " + h.stats.totalEarnings.ToString("C0");
			HorseValueLabel.text = "Overall Value: " + h.GetHorseValue().ToString("C0");
			
			// A time of 900 or more shows TBD instead of a number; anything lower is shown in
			// fixed-point format.
			if(h.stats.fastestSprint < 900f)
			{
				FastestSprintLabel.text = ("Fastest Sprint: " + (h.stats.fastestSprint).ToString("F"));
			}
			else
			{
				FastestSprintLabel.text = ("Fastest Sprint: TBD");
			}
			
			if(h.stats.fastestFull < 900f)
			{
				FastestFullLabel.text = ("Fastest Full Race: " + (h.stats.fastestFull).ToString("F"));
			}
			else
			{
				FastestFullLabel.text = ("Fastest Full Race: TBD");
			}
		}
		else // New Horse
		{
			TitleLabel.text = string.Empty;
			StartsLabel.text = string.Empty;
			FirstsLabel.text = string.Empty;
			SecondsLabel.text = string.Empty;
			ThirdsLabel.text = string.Empty;
			TotalEarningsLabel.text = string.Empty;
			FastestSprintLabel.text = string.Empty;
			FastestFullLabel.text = string.Empty;
			HorseValueLabel.text = string.Empty;
		}
		
		// Don't show unlock
		if(h != null)
		{
			BarnHelpers.Instance.LookAtHorseOfTier(h.tier, false);
		}
	}
}
