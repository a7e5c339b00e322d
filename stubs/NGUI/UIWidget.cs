// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture): they keep their values; nothing is drawn
// and anchors are kept, not laid out.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	[SerializeField] protected Color mColor = Color.white;
	/// <summary>
	/// Plain fields with no lower bound. NGUI's width and height setters raise a value below the
	/// widget's minimum.
	/// </summary>
	public int width = 100;
	public int height = 100;
	public int depth;
	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public void SetAnchor(GameObject go) { SetAnchor(go != null ? go.transform : null); }
	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	[SerializeField] string mText = "";
	public Effect effectStyle;
	public Color effectColor = Color.black;

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	/// <summary>Takes the sprite's own size from the atlas.</summary>
	public void MakePixelPerfect()
	{
		UISpriteData sp = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (sp == null) return;
		width = sp.width;
		height = sp.height;
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
