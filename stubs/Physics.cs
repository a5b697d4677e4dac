// A stand-in for the game engine's 2D physics: bodies moved by velocity and gravity, boxes oriented by their
// transforms, trigger and collision messages, push-out from solids, and ray and circle queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1;
		public bool isKinematic;
		/// <summary>How fast the body's velocity dies away, per second.</summary>
		public float drag;
		public PhysicsMaterial2D sharedMaterial;

		public Vector2 position
		{
			get => transform.position;
			set => transform.position = new Vector3(value.x, value.y, transform.position.z);
		}

		/// <summary>A force on a body of mass 1, over this physics step.</summary>
		public void AddForce(Vector2 force) => velocity += force * Time.deltaTime;
	}

	public class PhysicsMaterial2D
	{
		/// <summary>0 stops the body at a surface, 1 sends it back at full speed.</summary>
		public float bounciness;
	}

	public class Collider2D : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector2 offset;

		internal Rigidbody2D attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
				return null;
			}
		}

		internal virtual Vector2 halfSize => Vector2.zero;

		/// <summary>The box in world space: centre, its two axes, and half its size along each.</summary>
		internal (Vector2 c, Vector2 ux, Vector2 uy, float hx, float hy) Box()
		{
			var s = transform.lossyScale;
			var r = transform.rotation;
			Vector2 ux = (r * Vector3.right).normalized, uy = (r * Vector3.up).normalized;
			return (transform.TransformPoint(offset), ux, uy, Math.Abs(halfSize.x * s.x), Math.Abs(halfSize.y * s.y));
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 halfSize => size / 2;
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

		/// <summary>Names a layer, as the project's settings would.</summary>
		public static void SetLayerName(int layer, string name) => layers[name] = layer;

		public static int GetMask(params string[] layerNames) =>
			layerNames.Where(layers.ContainsKey).Aggregate(0, (mask, n) => mask | 1 << layers[n]);
	}

	public static class Physics2D
	{
		public static readonly Vector2 gravity = new Vector2(0, -9.81f);

		static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

		/// <summary>Colliders on these two layers pass through each other, as the project's settings say.</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

		// The pairs that overlapped at the last step.
		internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		static List<Collider2D> Colliders() =>
			Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

		internal static void Step()
		{
			var dt = Time.deltaTime;
			foreach (var rb in Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
			{
				if (!rb.isKinematic) rb.velocity = (rb.velocity + gravity * rb.gravityScale * dt) / (1 + rb.drag * dt);
				rb.position += rb.velocity * dt;
				if (rb.angularVelocity != 0) rb.transform.Rotate(Vector3.forward, rb.angularVelocity * dt);
			}

			// Every overlap is found first, and the solids' pushes applied after.
			var colliders = Colliders();
			var now = new HashSet<(Collider2D, Collider2D)>();
			var messages = new List<Action>();
			var pushes = new List<(Rigidbody2D, Vector2)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (a.gameObject == b.gameObject || ra != null && ra == rb) continue;
					int la = a.gameObject.layer, lb = b.gameObject.layer;
					if (ignoredLayers.Contains((Math.Min(la, lb), Math.Max(la, lb)))) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && ra == null && rb == null) continue;
					if (!Overlap(a, b, out var push)) continue;
					var pair = (a, b);
					now.Add(pair);
					bool entered = !contacts.Contains(pair);
					if (trigger)
					{
						if (entered) messages.Add(() => { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); });
						messages.Add(() => { Send(a, "OnTriggerStay2D", b); Send(b, "OnTriggerStay2D", a); });
						continue;
					}
					if (entered)
						messages.Add(() =>
						{
							Send(a, "OnCollisionEnter2D", new Collision2D { collider = b });
							Send(b, "OnCollisionEnter2D", new Collision2D { collider = a });
						});
					// Two dynamic bodies share the push.
					bool movesA = ra != null && !ra.isKinematic, movesB = rb != null && !rb.isKinematic;
					if (movesA) pushes.Add((ra, movesB ? push / 2 : push));
					if (movesB) pushes.Add((rb, movesA ? -push / 2 : -push));
				}
			foreach (var pair in contacts)
				if (!now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger))
				{
					var (a, b) = pair;
					messages.Add(() => { Send(a, "OnTriggerExit2D", b); Send(b, "OnTriggerExit2D", a); });
				}
			foreach (var (body, push) in pushes) PushOut(body, push);
			contacts.Clear();
			contacts.UnionWith(now);
			foreach (var m in messages) m();
		}

		/// <summary>Moves the body out of the solid and takes away its velocity into it, or turns it back by its bounciness.</summary>
		static void PushOut(Rigidbody2D body, Vector2 push)
		{
			body.position += push;
			var n = push.normalized;
			var into = Vector2.Dot(body.velocity, n);
			if (into < 0) body.velocity -= n * into * (1 + (body.sharedMaterial?.bounciness ?? 0));
		}

		static void Send(Collider2D to, string message, object other)
		{
			if (to.destroyed || !to.gameObject.activeInHierarchy) return;
			var receivers = new List<GameObject> { to.gameObject };
			var body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject) receivers.Add(body.gameObject);
			foreach (var g in receivers)
				foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
					if (b.enabled) Engine.Call(b, message, other);
		}

		/// <summary>Separating axes: on overlap, push is the shortest move of a out of b.</summary>
		static bool Overlap(Collider2D a, Collider2D b, out Vector2 push)
		{
			var A = a.Box();
			var B = b.Box();
			push = Vector2.zero;
			float least = float.MaxValue;
			foreach (var axis in new[] { A.ux, A.uy, B.ux, B.uy })
			{
				float ca = Vector2.Dot(A.c, axis), cb = Vector2.Dot(B.c, axis);
				float ea = A.hx * Math.Abs(Vector2.Dot(A.ux, axis)) + A.hy * Math.Abs(Vector2.Dot(A.uy, axis));
				float eb = B.hx * Math.Abs(Vector2.Dot(B.ux, axis)) + B.hy * Math.Abs(Vector2.Dot(B.uy, axis));
				float depth = ea + eb - Math.Abs(ca - cb);
				if (depth <= 0) return false;
				if (depth < least)
				{
					least = depth;
					push = axis * (ca >= cb ? depth : -depth);
				}
			}
			return true;
		}

		/// <summary>Where the ray enters the box, or -1; 0 when it starts inside.</summary>
		static float Enter(Collider2D c, Vector2 origin, Vector2 direction, float distance)
		{
			var box = c.Box();
			var o = origin - box.c;
			float near = 0, far = distance;
			foreach (var (axis, half) in new[] { (box.ux, box.hx), (box.uy, box.hy) })
			{
				float p = Vector2.Dot(o, axis), d = Vector2.Dot(direction, axis);
				if (Math.Abs(d) < 1e-6f)
				{
					if (Math.Abs(p) > half) return -1;
					continue;
				}
				float t1 = (-half - p) / d, t2 = (half - p) / d;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return -1;
			}
			return near;
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask = -1)
		{
			direction = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (var c in Colliders())
			{
				if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
				var d = Enter(c, origin, direction, distance);
				if (d >= 0) hits.Add(new RaycastHit2D { collider = c, distance = d, point = origin + direction * d });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		/// <summary>The first hit; its collider is null when nothing is hit.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
			RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
		{
			return Colliders().Where(c =>
			{
				var box = c.Box();
				var o = point - box.c;
				float x = Vector2.Dot(o, box.ux), y = Vector2.Dot(o, box.uy);
				var nearest = new Vector2(x - Math.Clamp(x, -box.hx, box.hx), y - Math.Clamp(y, -box.hy, box.hy));
				return nearest.magnitude <= radius;
			}).ToArray();
		}
	}
}
