using UnityEngine;

/// <summary>
/// The intro of an online stakes race: the player enters free for the race's reward, or bets the reward
/// to win double; the countdown then starts and pays the bet.
/// </summary>
public class OnlineRaceIntroScreenScript : MonoBehaviour
{
	public UILabel FreeLabel;
	public GameObject BetButton;
	public UILabel BetLabel;

	private bool _allowInput = true;

	void Start()
	{
		uint reward = UserDataManager.Instance._activeMission.reward;
		FreeLabel.text = iLoc.T((LocalizationKey)"lblStakesFree", new iLocHash("win", reward.ToString("#,0")));
		BetLabel.text = iLoc.T((LocalizationKey)"lblStakesBet", new iLocHash("bet", reward.ToString("#,0"), "win", (reward * 2u).ToString("#,0")));
		BetButton.SetActive(UserDataManager.Instance.userData.cash >= reward);
	}

	void OnFreeClicked()
	{
		StartRace(new Wager(0u, UserDataManager.Instance._activeMission.reward, 0));
	}

	void OnBetClicked()
	{
		uint reward = UserDataManager.Instance._activeMission.reward;
		StartRace(new Wager(reward, reward * 2u, 0));
	}

	void StartRace(Wager wager)
	{
		if (_allowInput)
		{
			_allowInput = false;
			AudioManager.instance.PlayButtonSound();
			UserDataManager.Instance._activeMission.wager = wager;
			InGameFlowManager.Instance.SetState(InGameFlowManager.FlowState.Countdown);
		}
	}
}
