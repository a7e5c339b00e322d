using UnityEngine;

/// <summary>
/// The HUD bar showing the user horse's speed as a fraction of its top speed.
/// </summary>
public class SpeedBar : MonoBehaviour
{
	public static SpeedBar Instance;

	public UISprite Fill;

	void Awake()
	{
		Instance = this;
	}

	public void SetSpeed(float pct)
	{
		Fill.fillAmount = pct;
	}
}
