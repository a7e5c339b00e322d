// Stand-in for NGUI's scrolling (UIScrollView, UIDragScrollView, UICenterOnChild) and UIGrid: the grid lays its
// active children out in cells; the view moves at once to a drag amount or to centre a child, no springs, no drags.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	Vector3 mStart;

	void Awake() { mStart = transform.localPosition; }

	/// <summary>0 puts the content where the prefab placed it, 1 moves it on by the spread of its widgets.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Vector3 min = Vector3.zero, max = Vector3.zero;
		bool any = false;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) {
			Vector3 p = transform.InverseTransformPoint(w.transform.position);
			min = any ? new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), 0f) : p;
			max = any ? new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), 0f) : p;
			any = true;
		}
		Vector3 pos = mStart;
		if (movement != Movement.Vertical) pos.x -= x * (max.x - min.x);
		if (movement != Movement.Horizontal) pos.y += y * (max.y - min.y);
		transform.localPosition = pos;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	/// <summary>Moves the scroll view above so the target sits at its centre, then tells onCenter.</summary>
	public void CenterOn(Transform target)
	{
		UIScrollView view = GetComponentInParent<UIScrollView>();
		if (view == null || target == null) return;
		Vector3 offset = view.transform.InverseTransformPoint(target.position);
		if (view.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		if (view.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		offset.z = 0f;
		view.transform.localPosition -= offset;
		if (onCenter != null) onCenter(target.gameObject);
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	/// <summary>Puts the active children in cells from the top left, a line holding maxPerLine (0: no limit).</summary>
	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in transform) {
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z)
				: new Vector3(cellWidth * y, -cellHeight * x, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}
