// Stand-in for NGUI's UIPanel, UIRoot and UICamera: a panel keeps its alpha; the root gives the virtual screen
// height NGUI lays out on; the camera marks the UI's event camera. Nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1136;
	public int manualHeight = 640;

	/// <summary>The virtual height fitting the manual size into the screen (NGUI's constrained fit).</summary>
	public int activeHeight {
		get {
			float aspect = (float)Screen.width / Screen.height;
			return (float)manualWidth / manualHeight > aspect ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
		}
	}
}

public class UICamera : MonoBehaviour
{
	public static Camera mainCamera { get { UICamera c = FindObjectOfType<UICamera>(); return c != null ? c.GetComponent<Camera>() : null; } }
}
