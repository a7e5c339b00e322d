// Stand-in for Unity's rendering components (UnityEngine): cameras, lights, renderers, text meshes and
// canvas groups keep the values set on them; nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public RenderTexture targetTexture;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main {
			get {
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, ScreenDirection(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + ScreenDirection(position) * position.z; }

		// Perspective: the way through a screen point, one unit along the view.
		Vector3 ScreenDirection(Vector3 position)
		{
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = (2f * position.x / Screen.width - 1f) * t * Screen.width / Screen.height;
			float y = (2f * position.y / Screen.height - 1f) * t;
			return transform.forward + transform.right * x + transform.up * y;
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public static class RenderSettings
	{
		public static float ambientIntensity = 1f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public static class QualitySettings
	{
		public static float shadowDistance = 150f;
	}

	/// <summary>material and materials give this renderer its own copies of the shared materials on first use, as Unity does.</summary>
	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials = new Material[0];
		[NonSerialized] bool m_Instanced;

		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { m_Materials = new[] { value }; }
		}
		public Material material {
			get { MakeOwn(); return sharedMaterial; }
			set { m_Materials = new[] { value }; m_Instanced = true; }
		}
		public Material[] materials {
			get { MakeOwn(); return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); m_Instanced = true; }
		}

		void MakeOwn()
		{
			if (m_Instanced) return;
			m_Instanced = true;
			m_Materials = Array.ConvertAll(m_Materials, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
	}
}
