using UnityEngine;
using DG.Tweening;

/// <summary>
/// A stand-in model of a rival's premium horse. For the race intro it trots in from RunInOffset
/// behind its spot; for the one-time offer it stands at OneTimeOfferPos.
/// </summary>
public class PremiumHorseCutscene : MonoBehaviour
{
	public Transform Horse;
	public HorseTextureHelper TextureHelper;
	public HorseAnimationHelper AnimationHelper;
	public Vector3 RunInOffset = new Vector3(0f, 0f, -20f);
	public float RunInSeconds = 2f;
	public Transform OneTimeOfferPos;

	/// <summary>
	/// Dresses the model as the rival's horse; runIn starts the trot in.
	/// </summary>
	public void SetData(HorseController rival, bool runIn)
	{
		TextureHelper.SetUserHorseTextures(rival.GetHorse(), false);
		if (runIn)
		{
			Vector3 spot = Horse.localPosition;
			Horse.localPosition = spot + RunInOffset;
			AnimationHelper.GoToTrot();
			Horse.DOLocalMove(spot, RunInSeconds).OnComplete(AnimationHelper.GoToIdle);
		}
	}

	public void SetOneTimeOffer()
	{
		Horse.position = OneTimeOfferPos.position;
		Horse.rotation = OneTimeOfferPos.rotation;
		AnimationHelper.GoToIdle();
	}
}
