// Stand-in for Unity's art assets: blank placeholders that keep the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>Keeps its pixels (all clear at first); nothing is uploaded or drawn.</summary>
	public class Texture2D : Texture
	{
		[System.NonSerialized] Color[] m_Pixels;

		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public Color[] GetPixels() { return m_Pixels != null ? (Color[])m_Pixels.Clone() : new Color[width * height]; }
		public void SetPixels(Color[] colors) { m_Pixels = (Color[])colors.Clone(); }
		public void Apply() { }
		/// <summary>Nothing is rendered, so there is nothing to read: the pixels stay as they are.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		[System.NonSerialized] Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		public Material() { }
		public Material(Material source)
		{
			mainTexture = source.mainTexture;
			color = source.color;
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
		}
		public void SetTexture(string name, Texture value)
		{
			if (name == "_MainTex") mainTexture = value;
			else m_Textures[name] = value;
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}
}
