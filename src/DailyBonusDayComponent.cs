using UnityEngine;

public class DailyBonusDayComponent : MonoBehaviour
{
	public UILabel Label;
	public GameObject CheckIcon;
	public GameObject LockIcon;

	private void Awake()
	{
		Hide();
	}

	private void Hide()
	{
		Label.text = string.Empty;
		CheckIcon.SetActive(false);
		LockIcon.SetActive(false);
	}

	public void Initialize(int dayIndex, int weekIndex)
	{
		// Hide everything by default.
		Hide();

		int daysPlayed = UserDataManager.Instance.userData.consecutiveDaysPlayed;
		// A count that is a multiple of 7, meaning a completed week, gives 0, which marks every
		// day in the week as checked.
		int localDayPlayed = daysPlayed % 7;

		// Note, because is a zero based index to the two 1week blocks, we add 7 to the second week block

		if (localDayPlayed >= dayIndex || localDayPlayed == 0)
		{
			CheckIcon.SetActive(true);
		}
		else
		{
			LockIcon.SetActive(true);
		}

		// For example, weekIndex 1 and dayIndex 3 show "Day 10".
		Label.text = iLoc.T(LocalizationKey.DAY) + " " + (7 * weekIndex +  dayIndex);
	}

}
