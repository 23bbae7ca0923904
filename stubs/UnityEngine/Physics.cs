// Stand-in for Unity's physics: colliders and rigidbodies hold their flags (nothing is simulated),
// a collider's bounds are its box or capsule as an axis-aligned box, Physics.Raycast and the
// overlap queries test those boxes, trigger messages are sent once a frame when boxes start or
// stop overlapping a trigger's, and LayerMask knows the project's layer names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>Each collider has its own copy, as Unity's material getter gives.</summary>
		public PhysicMaterial material = new PhysicMaterial();

		/// <summary>A collider of no shape has an empty box at its position.</summary>
		public Bounds bounds { get { return Box(out Bounds box) ? box : new Bounds(transform.position, Vector3.zero); } }

		internal virtual bool Box(out Bounds box)
		{
			box = new Bounds();
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Box(out Bounds box)
		{
			Vector3 s = transform.lossyScale;
			box = new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
			return true;
		}
	}

	/// <summary>Upright, along y: its box is two radii wide and height tall.</summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		internal override bool Box(out Bounds box)
		{
			Vector3 s = transform.lossyScale;
			float width = 2f * radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			box = new Bounds(transform.TransformPoint(center), new Vector3(width, Math.Max(Math.Abs(height * s.y), width), width));
			return true;
		}
	}

	public class PhysicMaterial : Object
	{
		public float staticFriction = 0.6f;
		public float dynamicFriction = 0.6f;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider.transform; } }
	}

	public struct LayerMask
	{
		/// <summary>Unity's built-in layers, then the project's own from 8 on.</summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Person", "Exit", "Player" };

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		/// <summary>-1 for a name that is no layer.</summary>
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>The enabled colliders with a shape on active objects of the mask's layers, with their boxes.</summary>
		static IEnumerable<(Collider collider, Bounds box)> Colliders(int layerMask)
		{
			foreach (GameObject go in EngineHost.AllObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0))
				foreach (Collider c in go.components.OfType<Collider>().ToList())
					if (c.enabled && c.Box(out Bounds box))
						yield return (c, box);
		}

		/// <summary>The nearest collider on the mask's layers that the ray meets within maxDistance;
		/// a collider the ray starts inside is not met, as in Unity.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float nearest = maxDistance;
			foreach (var (c, box) in Colliders(layerMask))
				if (Entry(origin, dir, box.min, box.max, out float distance) && distance <= nearest)
				{
					nearest = distance;
					hitInfo = new RaycastHit { collider = c };
				}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			return Raycast(origin, direction, out RaycastHit hitInfo, maxDistance, layerMask);
		}

		/// <summary>Where the ray enters the box (slab test); false when it misses or starts inside.</summary>
		static bool Entry(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float distance)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i])
						near = float.PositiveInfinity;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far && near >= 0f;
		}

		/// <summary>Every collider, triggers too, whose box meets the box.</summary>
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
		{
			Bounds query = new Bounds(center, halfExtents * 2f);
			return Colliders(~0).Where(c => c.box.Intersects(query)).Select(c => c.collider).ToArray();
		}

		/// <summary>Every collider, triggers too, whose box comes within radius of the position.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders(~0).Where(c => Vector3.Distance(c.box.ClosestPoint(position), position) <= radius).Select(c => c.collider).ToArray();
		}

		/// <summary>Run once a frame: when the boxes of two colliders of different objects, one of them a
		/// trigger, start or stop overlapping, OnTriggerEnter or OnTriggerExit(other) goes to the scripts
		/// of both objects.</summary>
		internal static void SendTriggerMessages()
		{
			var live = Colliders(~0).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i].collider, b = live[j].collider;
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && live[i].box.Intersects(live[j].box))
						now.Add((a, b));
				}
			foreach (var (a, b) in now)
				if (!touching.Contains((a, b)) && !touching.Contains((b, a)))
					Message(a, b, "OnTriggerEnter");
			foreach (var (a, b) in touching)
				if (!now.Contains((a, b)) && !now.Contains((b, a)))
					Message(a, b, "OnTriggerExit");
			touching = now;
		}

		static void Message(Collider a, Collider b, string message)
		{
			foreach (var (to, other) in new[] { (a, b), (b, a) })
				if (to)
					foreach (MonoBehaviour mb in to.gameObject.components.OfType<MonoBehaviour>().ToList())
						if (mb)
							EngineHost.Send(mb, message, other);
		}
	}
}
