// Stand-in for Unity's physics types (UnityEngine): colliders and rigidbodies keep their settings;
// there is no simulation, so a raycast hits nothing.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider { }

	public class Rigidbody : Component
	{
		public bool isKinematic;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
	}

	public struct LayerMask
	{
		// Unity's built-in layers; a project layer gets the next free number the first time it is named.
		static readonly System.Collections.Generic.List<string> s_Names = new System.Collections.Generic.List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			if (!s_Names.Contains(layerName)) s_Names.Add(layerName);
			return s_Names.IndexOf(layerName);
		}
	}
}
