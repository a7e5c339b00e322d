using UnityEngine;

/// <summary>
/// A colour swatch of the appearance screen: SetColor tints the widget on this object.
/// </summary>
public class ColorWrapper : MonoBehaviour
{
	public void SetColor(Color color)
	{
		GetComponent<UIWidget>().color = color;
	}
}
