using UnityEngine;

/// <summary>
/// The HUD bar showing the user horse's stamina as a fraction of its top speed.
/// </summary>
public class StaminaBar : MonoBehaviour
{
	public static StaminaBar Instance;

	public UISprite Fill;

	void Awake()
	{
		Instance = this;
	}

	public void SetStamina(float pct)
	{
		Fill.fillAmount = pct;
	}
}
