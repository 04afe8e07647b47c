// Stand-in for the Unity engine (not Unity itself): plain physics. Rigidbodies move by their velocity,
// with drag and forces but no gravity and no collision response; overlaps send the enter messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public float mass = 1;
		public float drag;
		internal Vector3 force;
		/// <summary>Applied over the next physics step as force over mass.</summary>
		public void AddForce(Vector3 force) => this.force += force;
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		internal abstract Vector3 Center { get; }
		internal abstract float Bound { get; }
		/// <summary>The nearest point of this collider to a point.</summary>
		internal abstract Vector3 Closest(Vector3 point);
		/// <summary>Where a ray with a unit direction enters; a ray that starts inside is no hit.</summary>
		internal abstract bool Ray(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 Center => transform.TransformPoint(center);
		internal override float Bound => size.magnitude / 2;
		internal Vector3[] HalfAxes => new[] { transform.right * (size.x / 2), transform.up * (size.y / 2), transform.forward * (size.z / 2) };

		internal override Vector3 Closest(Vector3 point)
		{
			var local = transform.InverseTransformPoint(point) - center;
			for (int i = 0; i < 3; i++)
				local[i] = Math.Clamp(local[i], -size[i] / 2, size[i] / 2);
			return transform.TransformPoint(local + center);
		}

		internal override bool Ray(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			var o = transform.InverseTransformPoint(origin) - center;
			var d = Quaternion.Inverse(transform.rotation) * direction;
			float far = float.MaxValue;
			int entered = -1;
			(distance, normal) = (0, Vector3.zero);
			for (int i = 0; i < 3; i++)
			{
				var half = size[i] / 2;
				if (Math.Abs(d[i]) < 1e-7f)
				{
					if (Math.Abs(o[i]) > half)
						return false;
					continue;
				}
				float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
				if (Math.Min(t1, t2) > distance)
					(distance, entered) = (Math.Min(t1, t2), i);
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (entered < 0 || distance > far)
				return false;
			normal[entered] = -Math.Sign(d[entered]);
			normal = transform.rotation * normal;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 Center => transform.TransformPoint(center);
		internal override float Bound => radius;
		internal override Vector3 Closest(Vector3 point) => (point - Center).magnitude <= radius ? point : Center + (point - Center).normalized * radius;

		internal override bool Ray(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			var m = origin - Center;
			float b = Vector3.Dot(m, direction), c = m.sqrMagnitude - radius * radius, disc = b * b - c;
			(distance, normal) = (0, Vector3.zero);
			if (c <= 0 || b > 0 || disc < 0)
				return false;
			distance = -b - MathF.Sqrt(disc);
			normal = (origin + direction * distance - Center).normalized;
			return true;
		}
	}

	public class Collision
	{
		public readonly Collider collider;
		public Collision(Collider collider) => this.collider = collider;
		public GameObject gameObject => collider.gameObject;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> contacts = new();

		/// <summary>The nearest hit among active colliders on the mask's layers.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			direction = direction.normalized;
			foreach (var c in Object.FindObjectsOfType<Collider>())
				if ((layerMask & 1 << c.gameObject.layer) != 0 && c.Ray(origin, direction, out var distance, out var normal) && distance <= maxDistance)
				{
					maxDistance = distance;
					hitInfo = new RaycastHit { point = origin + direction * distance, normal = normal, distance = distance, collider = c };
				}
			return hitInfo.collider is not null;
		}

		/// <summary>Moves the rigidbodies, then sends the enter messages of the pairs that start to overlap.</summary>
		internal static void Step()
		{
			var dt = Time.fixedDeltaTime;
			foreach (var body in Object.FindObjectsOfType<Rigidbody>())
			{
				if (!body.isKinematic)
				{
					body.velocity = (body.velocity + body.force * (dt / body.mass)) * Math.Max(0, 1 - body.drag * dt);
					body.transform.position += body.velocity * dt;
				}
				body.force = Vector3.zero;
			}
			var all = Object.FindObjectsOfType<Collider>();
			var bodies = all.Select(c => c.GetComponentInParent<Rigidbody>()).ToArray();
			var touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					// Unlike Unity, where a kinematic body meeting a collider that has no
					// rigidbody gets no collision message, this stub sends OnCollisionEnter for
					// such a pair too, since it only asks that one side has a rigidbody and that
					// the two rigidbodies differ.
					if ((bodies[i] || bodies[j]) && bodies[i] != bodies[j] && Overlap(a, b) && touching.Add((a, b)) && !contacts.Contains((a, b)))
						Enter(a, b);
				}
			// Here the set only keeps an enter from repeating while a pair stays in contact;
			// unlike Unity, this stub never sends stay or exit messages when a pair keeps touching
			// or parts.
			contacts = touching;
		}

		static bool Overlap(Collider a, Collider b)
		{
			if ((a.Center - b.Center).magnitude >= a.Bound + b.Bound)
				return false;
			if (a is BoxCollider x && b is BoxCollider y)
			{
				// Separating axes: the faces of both boxes and the crossings of their edges.
				var (first, second) = (x.HalfAxes, y.HalfAxes);
				var axes = first.Concat(second).ToArray();
				var d = b.Center - a.Center;
				return axes.Concat(from p in first from q in second select Vector3.Cross(p, q))
					.All(l => l.sqrMagnitude < 1e-9f || Math.Abs(Vector3.Dot(d, l)) < axes.Sum(e => Math.Abs(Vector3.Dot(e, l))));
			}
			var (sphere, other) = a is SphereCollider s ? (s, b) : ((SphereCollider)b, a);
			return (other.Closest(sphere.Center) - sphere.Center).magnitude < sphere.radius;
		}

		static void Enter(Collider a, Collider b)
		{
			if (a.isTrigger || b.isTrigger)
			{
				Engine.Send(a.gameObject, "OnTriggerEnter", b);
				Engine.Send(b.gameObject, "OnTriggerEnter", a);
			}
			else
			{
				Engine.Send(a.gameObject, "OnCollisionEnter", new Collision(b));
				Engine.Send(b.gameObject, "OnCollisionEnter", new Collision(a));
			}
		}
	}
}
