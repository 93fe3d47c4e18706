// Stand-in for Unity's 2D physics: rigid bodies under gravity and forces, axis-aligned box
// colliders that push dynamic bodies out and report collisions and triggers, Raycast at a point,
// and the hinge joint's stored motor values.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// This class has no friction or bounciness, unlike Unity's, and the physics step here does not
	/// read it.
	/// </summary>
	public class PhysicsMaterial2D : Object
	{
	}

	public class Rigidbody2D : Component
	{
		public float mass = 1f;
		public float gravityScale = 1f;
		[SerializeField] bool m_is_kinematic;
		// A body turned kinematic stops where it is: it moves only when set.
		public bool isKinematic
		{
			get { return m_is_kinematic; }
			set
			{
				if (value && !m_is_kinematic) { velocity = Vector2.zero; angularVelocity = 0; }
				m_is_kinematic = value;
			}
		}
		public Vector2 velocity;
		public float angularVelocity;
		internal Vector2 m_pending_force;
		internal float m_pending_torque;

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}
		public void AddForce(Vector2 force) { m_pending_force += force; }
		public void AddTorque(float torque) { m_pending_torque += torque; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;
		public Vector2 center { get { return offset; } set { offset = value; } }

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 centre = transform.TransformPoint(offset);
				// The transform's rotation only moves the centre, so the box stays axis-aligned,
				// unlike Unity's, which turns with the body.
				return new Bounds(new Vector3(centre.x, centre.y, 0), new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0));
			}
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
		public Collider2D collider;
	}

	public class Collision2D
	{
		public GameObject gameObject;
		public Collider2D collider;
		public Transform transform { get { return gameObject.transform; } }
		public ContactPoint2D[] contacts;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct JointMotor2D
	{
		public float motorSpeed;
		public float maxMotorTorque;
	}

	/// <summary>
	/// Nothing in the physics step here reads useMotor, motor or connectedBody, unlike Unity, where
	/// the motor drives the joined bodies.
	/// </summary>
	public class HingeJoint2D : Behaviour
	{
		public bool useMotor;
		public JointMotor2D motor;
		public Rigidbody2D connectedBody;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		const float CONTACT_SLOP = 0.01f;

		class Contact { public Collider2D a, b; public Vector2 normal; public bool trigger; }
		static List<Contact> s_contacts = new List<Contact>();

		static bool live(Collider2D c) { return !c.m_destroyed && c.enabled && c.gameObject.activeInHierarchy; }

		/// <summary>
		/// The direction is ignored and the first live collider whose bounds hold the origin is
		/// returned, unlike Unity, which casts along the direction and returns the nearest hit.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			foreach (Collider2D c in Engine.s_components.OfType<Collider2D>())
			{
				Bounds b = c.bounds;
				if (live(c) && origin.x >= b.min.x && origin.x <= b.max.x && origin.y >= b.min.y && origin.y <= b.max.y)
					return new RaycastHit2D { collider = c };
			}
			return new RaycastHit2D();
		}

		static bool dynamic(Rigidbody2D body) { return body != null && !body.isKinematic && !body.m_destroyed && body.gameObject.activeInHierarchy; }

		internal static void step(float dt)
		{
			var bodies = Engine.s_components.OfType<Rigidbody2D>().Where(dynamic).ToList();
			foreach (Rigidbody2D body in bodies)
			{
				body.velocity += gravity * body.gravityScale * dt + body.m_pending_force / body.mass * dt;
				// Torque is divided by mass here, unlike Unity, which divides it by the body's
				// inertia.
				body.angularVelocity += body.m_pending_torque / body.mass * dt * Mathf.Rad2Deg;
				body.m_pending_force = Vector2.zero;
				body.m_pending_torque = 0;
				body.transform.position += (Vector3)(body.velocity * dt);
				if (body.angularVelocity != 0)
					body.transform.rotation = Quaternion.AngleAxis(body.transform.rotation.angle + body.angularVelocity * dt, Vector3.forward);
			}

			var colliders = Engine.s_components.OfType<Collider2D>().Where(live).ToList();
			var touching = new List<Contact>();
			foreach (Collider2D mover in colliders)
			{
				Rigidbody2D body = mover.attachedRigidbody;
				if (mover.isTrigger || !dynamic(body)) continue;
				foreach (Collider2D solid in colliders)
				{
					if (solid == mover || solid.isTrigger || solid.attachedRigidbody == body) continue;
					Vector2 normal;
					if (separate(mover, solid, body, out normal)) touching.Add(new Contact { a = mover, b = solid, normal = normal });
				}
			}
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if (!(a.isTrigger || b.isTrigger) || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
					if (a.bounds.Intersects2D(b.bounds)) touching.Add(new Contact { a = a, b = b, trigger = true });
				}

			var previous = s_contacts;
			s_contacts = touching;
			foreach (Contact c in touching)
			{
				if (previous.Any(p => same(p, c))) continue;
				if (c.trigger) { send(c.a, "OnTriggerEnter2D", c.b); send(c.b, "OnTriggerEnter2D", c.a); }
				else collide(c, "OnCollisionEnter2D");
			}
			foreach (Contact p in previous)
			{
				if (touching.Any(c => same(p, c)) || p.a.m_destroyed || p.b.m_destroyed) continue;
				if (p.trigger) { send(p.a, "OnTriggerExit2D", p.b); send(p.b, "OnTriggerExit2D", p.a); }
				else collide(p, "OnCollisionExit2D");
			}
		}

		static bool same(Contact p, Contact c) { return p.trigger == c.trigger && ((p.a == c.a && p.b == c.b) || (p.a == c.b && p.b == c.a)); }

		// Pushes the mover out of the solid along the shallowest axis; true while they touch.
		static bool separate(Collider2D mover, Collider2D solid, Rigidbody2D body, out Vector2 normal)
		{
			normal = Vector2.zero;
			Bounds m = mover.bounds, s = solid.bounds;
			float left = m.max.x - s.min.x, right = s.max.x - m.min.x, down = m.max.y - s.min.y, up = s.max.y - m.min.y;
			if (left < -CONTACT_SLOP || right < -CONTACT_SLOP || down < -CONTACT_SLOP || up < -CONTACT_SLOP) return false;
			float least = Mathf.Min(Mathf.Min(left, right), Mathf.Min(down, up));
			Vector2 push;
			if (least == up) { normal = Vector2.up; push = new Vector2(0, up); }
			else if (least == down) { normal = -Vector2.up; push = new Vector2(0, -down); }
			else if (least == left) { normal = -Vector2.right; push = new Vector2(-left, 0); }
			else { normal = Vector2.right; push = new Vector2(right, 0); }
			if (least > 0) body.transform.position += (Vector3)push;
			float into = Vector2.Dot(body.velocity, normal);
			if (into < 0) body.velocity -= normal * into;
			return true;
		}

		static void send(Collider2D receiver, string message, object argument)
		{
			foreach (GameObject go in receivers(receiver))
				foreach (MonoBehaviour b in go.m_components.OfType<MonoBehaviour>().ToList())
					if (b.enabled && go.activeInHierarchy) Engine.send(b, message, argument);
		}

		static IEnumerable<GameObject> receivers(Collider2D c)
		{
			yield return c.gameObject;
			Rigidbody2D body = c.attachedRigidbody;
			if (body != null && body.gameObject != c.gameObject) yield return body.gameObject;
		}

		// The mover gets the contact normal as found; the solid gets it reversed.
		static void collide(Contact c, string message)
		{
			send(c.a, message, collision(c.b, c.a, c.normal));
			send(c.b, message, collision(c.a, c.b, -c.normal));
		}

		static Collision2D collision(Collider2D other, Collider2D self, Vector2 normal)
		{
			var point = new ContactPoint2D { normal = normal, collider = other, point = self.bounds.center };
			return new Collision2D { gameObject = other.gameObject, collider = other, contacts = new[] { point } };
		}
	}
}
