// The game engine's plain stand-in: rigid bodies, box colliders, contacts and one physics step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyConstraints { None }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public bool useGravity = true;
		public Vector3 velocity, angularVelocity;
		public float maxAngularVelocity = 7;
		public RigidbodyConstraints constraints;
		internal Vector3 force;

		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 f) { force += f; }
	}

	public class PhysicMaterial
	{
		/// <summary>
		/// Physics.Step in this stub never reads either friction, while Unity applies both at
		/// contacts.
		/// </summary>
		public float dynamicFriction, staticFriction;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		PhysicMaterial made;
		public PhysicMaterial material { get { return made ?? (made = new PhysicMaterial()); } }
		internal virtual Vector3 Size { get { return Vector3.zero; } }

		public Vector3 ClosestPointOnBounds(Vector3 point) {
			Vector3 centre = transform.position;
			for (int i = 0; i < 3; i++) {
				point[i] = System.Math.Clamp(point[i], centre[i] - Size[i] / 2, centre[i] + Size[i] / 2);
			}
			return point;
		}

		/// <summary>How deep the two boxes overlap along each world axis (negative where apart).</summary>
		internal Vector3 Overlap(Collider other) {
			Vector3 depth = (Size + other.Size) / 2;
			for (int i = 0; i < 3; i++) depth[i] -= Mathf.Abs(transform.position[i] - other.transform.position[i]);
			return depth;
		}
	}

	/// <summary>A box of its size around its object's position, along the world axes.</summary>
	public class BoxCollider : Collider
	{
		/// <summary>
		/// Unlike Unity's BoxCollider, this box has no center offset and ignores the object's
		/// rotation.
		/// </summary>
		public Vector3 size = new Vector3(1, 1, 1);
		internal override Vector3 Size { get { return size; } }
	}

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		internal Collision(Collider other, Vector3 normal) {
			collider = other;
			contacts = new[] { new ContactPoint { normal = normal } };
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() { touching.Clear(); }

		/// <summary>Moves each body by its forces, gravity and velocities, then settles its contacts.</summary>
		internal static void Step(float dt) {
			var now = new HashSet<(Collider, Collider)>();
			foreach (GameObject o in EngineHost.objects.ToArray()) {
				Rigidbody body = o.GetComponent<Rigidbody>();
				if (body == null) continue;
				body.velocity += (body.force / body.mass + (body.useGravity ? gravity : Vector3.zero)) * dt;
				body.force = Vector3.zero;
				o.transform.position += body.velocity * dt;
				if (body.angularVelocity.magnitude > body.maxAngularVelocity) {
					body.angularVelocity = body.angularVelocity.normalized * body.maxAngularVelocity;
				}
				if (body.angularVelocity != Vector3.zero) {
					body.rotation = Quaternion.AngleAxis(body.angularVelocity.magnitude * dt, body.angularVelocity) * body.rotation;
				}
				foreach (Collider a in o.components.OfType<Collider>().ToArray()) {
					foreach (GameObject other in EngineHost.objects.ToArray()) {
						if (other == o) continue;
						foreach (Collider b in other.components.OfType<Collider>().ToArray()) {
							Vector3 depth = a.Overlap(b);
							if (depth.x > 0 && depth.y > 0 && depth.z > 0) {
								now.Add((a, b));
								Contact(body, a, b, depth, !touching.Contains((a, b)));
							}
						}
					}
				}
			}
			foreach ((Collider a, Collider b) in touching) {
				if (now.Contains((a, b))) continue;
				bool trigger = a.isTrigger || b.isTrigger;
				a.gameObject.SendMessage(trigger ? "OnTriggerExit" : "OnCollisionExit", trigger ? (object)b : new Collision(b, Vector3.zero));
				b.gameObject.SendMessage(trigger ? "OnTriggerExit" : "OnCollisionExit", trigger ? (object)a : new Collision(a, Vector3.zero));
			}
			touching = now;
		}

		/// <summary>
		/// A trigger only reports its start. A solid contact pushes the body out along the axis of
		/// least overlap, takes its speed into the surface and is reported on each step.
		/// </summary>
		static void Contact(Rigidbody body, Collider a, Collider b, Vector3 depth, bool starts) {
			// Unity also sends OnTriggerStay on each step that a trigger overlaps; this stub never
			// sends it.
			if (a.isTrigger || b.isTrigger) {
				if (starts) {
					a.gameObject.SendMessage("OnTriggerEnter", b);
					b.gameObject.SendMessage("OnTriggerEnter", a);
				}
				return;
			}
			int k = depth.x < depth.y ? (depth.x < depth.z ? 0 : 2) : (depth.y < depth.z ? 1 : 2);
			Vector3 normal = Vector3.zero, position = a.transform.position, velocity = body.velocity;
			normal[k] = position[k] >= b.transform.position[k] ? 1 : -1;
			position[k] += normal[k] * depth[k];
			if (velocity[k] * normal[k] < 0) velocity[k] = 0;
			a.transform.position = position;
			body.velocity = velocity;
			foreach (string message in starts ? new[] { "OnCollisionEnter", "OnCollisionStay" } : new[] { "OnCollisionStay" }) {
				a.gameObject.SendMessage(message, new Collision(b, normal));
				b.gameObject.SendMessage(message, new Collision(a, -normal));
			}
		}
	}
}
