using UnityEngine;
using DG.Tweening;

/// <summary>
/// One attribute bar of the ratings panel, on a scale from rangeMin to rangeMax: the attribute's
/// maximum behind, its value, and the gain that Animate grows from the value to the new value.
/// </summary>
public class AttributeBarComponent : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel ValueLabel;
	public UISprite MaxFill;
	public UISprite GainFill;
	public UISprite ValueFill;

	float _start;
	float _end;
	float _rangeMin;
	float _rangeMax;

	public void SetData(float start, float end, float max, string attributeName, float rangeMin, float rangeMax)
	{
		_start = start;
		_end = end;
		_rangeMin = rangeMin;
		_rangeMax = rangeMax;
		NameLabel.text = iLoc.T(attributeName);
		ValueLabel.text = start.ToString("N0");
		MaxFill.fillAmount = Fill(max);
		GainFill.fillAmount = Fill(start);
		ValueFill.fillAmount = Fill(start);
	}

	public void Animate()
	{
		DOTween.To(() => _start, value =>
		{
			GainFill.fillAmount = Fill(value);
			ValueLabel.text = value.ToString("N0");
		}, _end, 1f);
	}

	float Fill(float value)
	{
		return Mathf.InverseLerp(_rangeMin, _rangeMax, value);
	}
}
