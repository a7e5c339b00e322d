/*
 * Shows the localized price for productId on the attached label at Start or on UpdateLabel; an
 * empty productId blanks it.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LocalizedPriceLabel : MonoBehaviour {
	public string productId = string.Empty;

	void Start()
	{
		UpdateLabel();
	}

	public void UpdateLabel()
	{
		string priceString = string.Empty;
		
		if (!string.IsNullOrEmpty(productId))
		{
			priceString = TTIAPManager.Instance.GetLocalizedPriceString(productId);
		}
		GetComponent<UILabel>().text = priceString;
	}
}
