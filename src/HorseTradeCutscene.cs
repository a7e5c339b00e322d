using UnityEngine;
using DG.Tweening;

/// <summary>
/// The horse-trade cutscene: the active horse, in its new premium coat, trots up to EndPos, then
/// OnComplete gives the breed traded for.
/// </summary>
public class HorseTradeCutscene : MonoBehaviour
{
	public delegate void CompleteHandler(PremiumHorse horse);
	public static event CompleteHandler OnComplete;

	public HorseTextureHelper TextureHelper;
	public HorseAnimationHelper AnimationHelper;
	public Transform EndPos;
	public float Duration = 4f;

	/// <summary>
	/// A null horse stands for the breed the active horse now wears.
	/// </summary>
	public void Initialize(PremiumHorse horse)
	{
		Horse activeHorse = UserHorseManager.GetActiveHorse();
		if (horse == null)
		{
			horse = PremiumHorseManager.Instance.GetPremiumHorseFromId(activeHorse.horsecolor);
		}
		TextureHelper.SetUserHorseTextures(activeHorse, false);
		AnimationHelper.GoToTrot();
		TextureHelper.transform.DOMove(EndPos.position, Duration).OnComplete(() =>
		{
			AnimationHelper.GoToIdle();
			if (OnComplete != null)
			{
				OnComplete(horse);
			}
		});
	}
}
