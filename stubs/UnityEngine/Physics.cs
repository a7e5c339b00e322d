// Stand-in for Unity's physics types (UnityEngine): colliders and rigidbodies keep their settings;
// there is no simulation, so a raycast hits nothing. Triggers do work: at each fixed step a trigger
// box that starts to overlap another box (world axis-aligned, rotation ignored) gets OnTriggerEnter.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal bool Overlaps(BoxCollider o)
		{
			Vector3 a = transform.TransformPoint(center), b = o.transform.TransformPoint(o.center);
			Vector3 ea = Vector3.Scale(size, transform.lossyScale) * 0.5f, eb = Vector3.Scale(o.size, o.transform.lossyScale) * 0.5f;
			return Mathf.Abs(a.x - b.x) < Mathf.Abs(ea.x) + Mathf.Abs(eb.x) && Mathf.Abs(a.y - b.y) < Mathf.Abs(ea.y) + Mathf.Abs(eb.y)
				&& Mathf.Abs(a.z - b.z) < Mathf.Abs(ea.z) + Mathf.Abs(eb.z);
		}
	}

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

		static System.Collections.Generic.HashSet<System.Tuple<BoxCollider, BoxCollider>> s_Touching = new System.Collections.Generic.HashSet<System.Tuple<BoxCollider, BoxCollider>>();

		internal static void Step()
		{
			BoxCollider[] boxes = Object.FindObjectsOfType<BoxCollider>();
			var now = new System.Collections.Generic.HashSet<System.Tuple<BoxCollider, BoxCollider>>();
			foreach (BoxCollider t in boxes) {
				if (!t.isTrigger || !t.enabled) continue;
				foreach (BoxCollider o in boxes) {
					if (o == t || !o.enabled || !t.Overlaps(o)) continue;
					var pair = System.Tuple.Create(t, o);
					now.Add(pair);
					if (!s_Touching.Contains(pair)) t.gameObject.SendMessage("OnTriggerEnter", o, SendMessageOptions.DontRequireReceiver);
				}
			}
			s_Touching = now;
		}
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
