using UnityEngine;

/// <summary>
/// The winner's circle set: shows the horse standing in it dressed as the user's winning horse.
/// </summary>
public class WinnersCircleHelper : MonoBehaviour
{
	public HorseTextureHelper WinnerHorse;

	public void PutUserHorseInWinnersCircle(Horse horse)
	{
		WinnerHorse.gameObject.SetActive(true);
		WinnerHorse.SetUserHorseTextures(horse, false);
	}
}
