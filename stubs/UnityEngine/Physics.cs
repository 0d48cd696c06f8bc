// Stand-in for Unity's physics (colliders, raycasts, rigidbodies and their trigger and collision
// messages): a plain replacement with a simple step, only what the game's scripts use.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public class ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		internal bool Live { get { return enabled && gameObject.activeInHierarchy && !gameObject.isAsset; } }

		/// <summary>Distance along the ray to the first surface, or -1. A ray starting inside hits nothing.</summary>
		internal abstract float Intersect(Ray ray);

		/// <summary>The point of this collider nearest to p.</summary>
		internal abstract Vector3 Closest(Vector3 p);
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}

		internal override float Intersect(Ray ray)
		{
			Vector3 o = ray.origin - WorldCenter;
			float r = WorldRadius, b = Vector3.Dot(o, ray.direction), c = o.sqrMagnitude - r * r;
			if (c <= 0)
				return -1;
			float disc = b * b - c;
			if (disc < 0)
				return -1;
			float t = -b - Mathf.Sqrt(disc);
			return t >= 0 ? t : -1;
		}

		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 d = p - WorldCenter;
			return d.magnitude <= WorldRadius ? p : WorldCenter + d.normalized * WorldRadius;
		}
	}

	/// <summary>A box in its transform's space: center and size scaled, rotated and moved with it.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		Vector3 ToLocal(Vector3 p)
		{
			return transform.InverseTransformPoint(p) - center;
		}

		internal override float Intersect(Ray ray)
		{
			Vector3 o = ToLocal(ray.origin), e = ToLocal(ray.origin + ray.direction) - o;
			float[] oo = { o.x, o.y, o.z }, dd = { e.x, e.y, e.z }, hh = { size.x / 2, size.y / 2, size.z / 2 };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(dd[i]) < 1e-9f)
				{
					if (Mathf.Abs(oo[i]) > hh[i])
						return -1;
					continue;
				}
				float t1 = (-hh[i] - oo[i]) / dd[i], t2 = (hh[i] - oo[i]) / dd[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			return near <= far && near > 0 ? near : -1;
		}

		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 l = ToLocal(p);
			l = new Vector3(Mathf.Clamp(l.x, -size.x / 2, size.x / 2), Mathf.Clamp(l.y, -size.y / 2, size.y / 2), Mathf.Clamp(l.z, -size.z / 2, size.z / 2));
			return transform.TransformPoint(l + center);
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1;
		public bool useGravity = true;
		public bool isKinematic;
		public float bounciness = 0.5f;
		Vector3 force, torque;
		internal HashSet<Collider> touching = new HashSet<Collider>();

		/// <summary>Unity's default mode: a force over one physics step.</summary>
		public void AddForce(Vector3 f) { force += f; }
		public void AddTorque(Vector3 t) { torque += t; }

		internal void Step(float dt)
		{
			if (isKinematic)
			{
				force = torque = Vector3.zero;
				return;
			}
			velocity += force / mass * dt;
			// Torque divided by mass raises angularVelocity, but nothing here ever rotates the
			// body. Unity turns the body and divides by the inertia tensor rather than by the
			// mass.
			angularVelocity += torque / mass * dt;
			force = torque = Vector3.zero;
			if (useGravity)
				velocity += Physics.gravity * dt;
			transform.position += velocity * dt;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static IEnumerable<Collider> Colliders()
		{
			return Engine.objects.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float best = distance;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float t = c.Intersect(ray);
				if (t >= 0 && t <= best)
				{
					best = t;
					hit = new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t };
				}
			}
			return hit.collider != null;
		}

		/// <summary>
		/// Moves each rigidbody, then sends OnTriggerEnter when its sphere enters a trigger and
		/// OnCollisionEnter with a bounce when it meets a solid collider, which it then rests on.
		/// </summary>
		internal static void Step(float dt)
		{
			var bodies = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList();
			foreach (Rigidbody body in bodies)
			{
				body.Step(dt);
				// Only rigidbodies with a SphereCollider are tested here. Only entry messages are
				// sent, never the Stay or Exit messages that Unity also sends.
				var sphere = body.GetComponent<SphereCollider>();
				if (sphere == null || !sphere.Live)
					continue;
				foreach (Collider other in Colliders().ToList())
				{
					if (other.gameObject == body.gameObject)
						continue;
					Vector3 p = sphere.WorldCenter, q = other.Closest(p);
					bool inside = (p - q).magnitude <= sphere.WorldRadius;
					if (!inside)
					{
						body.touching.Remove(other);
						continue;
					}
					bool entered = body.touching.Add(other);
					if (other.isTrigger)
					{
						if (entered)
						{
							body.gameObject.SendMessage("OnTriggerEnter", other);
							other.gameObject.SendMessage("OnTriggerEnter", sphere);
						}
						continue;
					}
					Vector3 n = (p - q).normalized;
					if (n == Vector3.zero)
						n = -body.velocity.normalized;
					float vn = Vector3.Dot(body.velocity, n);
					// A solid stops the sphere: it bounces on entry, then rests on the surface while touching.
					if (!body.isKinematic)
					{
						if (vn < 0)
							body.velocity -= n * vn * (entered ? 1 + body.bounciness : 1);
						body.transform.position += q + n * sphere.WorldRadius - p;
					}
					if (entered)
						body.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = other, contacts = new[] { new ContactPoint { point = q, normal = n } } });
				}
			}
		}
	}
}
