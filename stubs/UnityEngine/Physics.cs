// Stand-in for the engine's physics (UnityEngine.Rigidbody, Collider, SphereCollider, BoxCollider,
// CharacterController, Joint, CharacterJoint, Physics, Ray, RaycastHit, Collision, ForceMode):
// a plain fixed-step integrator with sphere / box overlaps, distance joints and ray casts.
// The stepping itself is in Periphery.Simulate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point, normal;
		public float distance;
		/// <summary>
		/// Always gives the hit collider's own transform, while Unity gives the transform of the
		/// collider's attached rigidbody when it has one, which can be a parent's.
		/// </summary>
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		/// <summary>
		/// In this stub gameObject and transform follow the collider only, while Unity's Collision
		/// returns the attached rigidbody's object and transform when there is a rigidbody.
		/// </summary>
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	[Serializable]
	public struct SoftJointLimit
	{
		public float limit, spring, damper, bounciness;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic, freezeRotation;
		internal Vector3 accel, deltaV, angAccel, deltaW; // pending forces, applied in the next step

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		internal float InvMass { get { return isKinematic || mass <= 0f ? 0f : 1f / mass; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: accel += force * InvMass; break;
				case ForceMode.Acceleration: accel += force; break;
				case ForceMode.Impulse: deltaV += force * InvMass; break;
				default: deltaV += force; break;
			}
		}
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			// Force and Impulse divide the torque by the mass here, while Unity divides by the
			// body's inertia tensor, so turning does not depend on the shape or size.
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) angAccel += mode == ForceMode.Force ? torque * InvMass : torque;
			else deltaW += mode == ForceMode.Impulse ? torque * InvMass : torque;
		}
		/// <summary>
		/// Sets the position at once, while Unity applies MovePosition during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The rigidbody on this object or the nearest parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
				{
					var rb = (Rigidbody)t.GetComponent(typeof(Rigidbody));
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal abstract Shape GetShape();
		internal static float MaxAbs(Vector3 v) { return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z))); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Shape GetShape() { return Shape.Sphere(transform.TransformPoint(center), radius * MaxAbs(transform.lossyScale)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Shape GetShape()
		{
			var t = transform; var s = t.lossyScale; var q = t.rotation;
			var h = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
			return new Shape { c = t.TransformPoint(center), h = h, ax = new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward } };
		}
	}

	// Overlaps as a sphere of its radius around its center.
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		/// <summary>
		/// Adds the motion to the position with no collision check and returns nothing, while
		/// Unity's Move stops or slides at colliders in the way and returns CollisionFlags.
		/// </summary>
		public void Move(Vector3 motion) { transform.position += motion; }
		internal override Shape GetShape() { return Shape.Sphere(transform.TransformPoint(center), radius * MaxAbs(transform.lossyScale)); }
	}

	public class Joint : Component
	{
		Rigidbody connected;
		public float breakForce = Mathf.Infinity, breakTorque = Mathf.Infinity;
		public Vector3 anchor, axis = Vector3.right;
		internal float restLength = -1f; // taken at the first step after connecting
		internal bool broken;
		public Rigidbody connectedBody { get { return connected; } set { connected = value; restLength = -1f; } }
	}

	public class CharacterJoint : Joint
	{
		public Vector3 swingAxis = Vector3.up;
		public SoftJointLimit swing1Limit, swing2Limit, lowTwistLimit, highTwistLimit;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit; return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}
		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit; return Raycast(ray, out hit, distance, layerMask);
		}
		// Nearest hit among enabled sphere / box colliders on active objects in the mask; rays starting
		// inside a shape don't hit it.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			float best = distance;
			foreach (Collider col in Object.FindObjectsOfType(typeof(Collider)))
			{
				if (!col.enabled || ((1 << col.gameObject.layer) & layerMask) == 0) continue;
				float t; Vector3 n;
				if (col.GetShape().Ray(ray, out t, out n) && t <= best)
				{
					best = t;
					hitInfo = new RaycastHit { collider = col, distance = t, point = ray.GetPoint(t), normal = n };
				}
			}
			return hitInfo.collider != null;
		}
	}

	// A world-space sphere (ax == null) or oriented box (axes ax, half extents h).
	internal struct Shape
	{
		public Vector3 c, h;
		public float r;
		public Vector3[] ax;

		public static Shape Sphere(Vector3 c, float r) { return new Shape { c = c, r = r, h = new Vector3(r, r, r) }; }
		static float H(Vector3 h, int i) { return i == 0 ? h.x : i == 1 ? h.y : h.z; }

		// Half size of the world axis-aligned box around the shape.
		public Vector3 Extent()
		{
			if (ax == null) return h;
			var e = Vector3.zero;
			for (int i = 0; i < 3; i++) { var a = ax[i] * H(h, i); e += new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z)); }
			return e;
		}

		// Overlap test; n points from this shape towards the other, depth is the penetration.
		public bool Overlap(Shape o, out Vector3 n, out float depth)
		{
			if (ax == null && o.ax == null)
			{
				var d = o.c - c; float dist = d.magnitude;
				depth = r + o.r - dist; n = dist > 1e-6f ? d / dist : Vector3.up;
				return depth > 0f;
			}
			if (ax == null) { bool hit = o.Overlap(this, out n, out depth); n = -n; return hit; }
			if (o.ax == null) return BoxSphere(o, out n, out depth);
			return BoxBox(o, out n, out depth);
		}

		bool BoxSphere(Shape s, out Vector3 n, out float depth)
		{
			var d = s.c - c; var closest = c; bool inside = true;
			float minPen = float.MaxValue; n = Vector3.up;
			for (int i = 0; i < 3; i++)
			{
				float p = Vector3.Dot(d, ax[i]), hi = H(h, i);
				if (p > hi || p < -hi) inside = false;
				closest += ax[i] * Mathf.Clamp(p, -hi, hi);
				if (hi - Mathf.Abs(p) < minPen) { minPen = hi - Mathf.Abs(p); n = ax[i] * (p >= 0 ? 1f : -1f); }
			}
			if (inside) { depth = s.r + minPen; return true; }
			var diff = s.c - closest; float dist = diff.magnitude;
			depth = s.r - dist; n = dist > 1e-6f ? diff / dist : n;
			return depth > 0f;
		}

		// Separating axis test over the 15 axes of two boxes.
		bool BoxBox(Shape o, out Vector3 n, out float depth)
		{
			n = Vector3.up; depth = float.MaxValue;
			var d = o.c - c;
			for (int k = 0; k < 15; k++)
			{
				Vector3 L = k < 3 ? ax[k] : k < 6 ? o.ax[k - 3] : Vector3.Cross(ax[(k - 6) / 3], o.ax[(k - 6) % 3]);
				if (L.sqrMagnitude < 1e-8f) continue;
				L = L.normalized;
				float ra = 0f, rb = 0f;
				for (int i = 0; i < 3; i++) { ra += H(h, i) * Mathf.Abs(Vector3.Dot(ax[i], L)); rb += H(o.h, i) * Mathf.Abs(Vector3.Dot(o.ax[i], L)); }
				float dist = Vector3.Dot(d, L), pen = ra + rb - Mathf.Abs(dist);
				if (pen <= 0f) return false;
				if (pen < depth) { depth = pen; n = dist >= 0 ? L : -L; }
			}
			return true;
		}

		public bool Ray(Ray ray, out float t, out Vector3 n)
		{
			t = 0f; n = Vector3.zero;
			if (ax == null)
			{
				var m = ray.origin - c; float b = Vector3.Dot(m, ray.direction), cc = Vector3.Dot(m, m) - r * r;
				if (cc <= 0f) return false; // starts inside
				float disc = b * b - cc;
				if (b > 0f || disc < 0f) return false;
				t = -b - Mathf.Sqrt(disc); n = (ray.GetPoint(t) - c).normalized;
				return true;
			}
			float tmin = 0f, tmax = float.MaxValue;
			var o = ray.origin - c;
			for (int i = 0; i < 3; i++)
			{
				float e = Vector3.Dot(o, ax[i]), f = Vector3.Dot(ray.direction, ax[i]), hi = H(h, i);
				if (Mathf.Abs(f) < 1e-9f) { if (e < -hi || e > hi) return false; continue; }
				float t1 = (-hi - e) / f, t2 = (hi - e) / f;
				var ni = ax[i] * (f > 0 ? -1f : 1f);
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tmin) { tmin = t1; n = ni; }
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (n == Vector3.zero) return false; // starts inside
			t = tmin;
			return true;
		}
	}
}
