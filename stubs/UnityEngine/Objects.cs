// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour and the inspector attributes. Life cycle messages are found by name
// through reflection and run by the player loop in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	/// <summary>
	/// The header text is dropped by this constructor, unlike Unity, where HeaderAttribute keeps it
	/// in its header field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	/// <summary>
	/// The limits are not kept in this stub, unlike Unity, where RangeAttribute stores them as its
	/// min and max fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class ContextMenuItemAttribute : Attribute { public ContextMenuItemAttribute(string name, string function) { } }
	/// <summary>
	/// Nothing here reads this attribute, so AddComponent never adds the named type, unlike Unity,
	/// which adds a missing required component along with the one that asks for it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public enum Space { World = 0, Self = 1 }

	public class Object
	{
		internal bool m_destroyed;
		internal static int s_next_id;
		internal int m_id = ++s_next_id;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool a_null = (object)a == null || a.m_destroyed;
			bool b_null = (object)b == null || b.m_destroyed;
			if (a_null || b_null) return a_null && b_null;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return m_id; }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }
		/// <summary>
		/// The rotation argument is ignored in this stub, unlike Unity, which gives the new object
		/// that rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }

		public static void Destroy(Object obj) { if (obj != null) Engine.s_to_destroy.Add(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			go.transform.root.gameObject.m_dont_destroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.s_objects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_active = true;
		internal bool m_dont_destroy;
		internal bool m_woken;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			attach(m_transform);
			Engine.s_objects.Add(this);
			foreach (Type t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
			Engine.wakeIfActive(this);
		}

		internal void attach(Component c)
		{
			c.m_game_object = this;
			m_components.Add(c);
			Engine.s_components.Add(c);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return !m_destroyed && m_active && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			Engine.changeActive(this, () => m_active = value);
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(m_transform is RectTransform))
			{
				var rect = new RectTransform();
				m_transform.moveTo(rect);
				m_components[m_components.IndexOf(m_transform)] = rect;
				rect.m_game_object = this;
				m_transform = rect;
				return rect;
			}
			var c = (Component)Activator.CreateInstance(type);
			attach(c);
			if (m_woken && activeInHierarchy) Engine.wake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return m_components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			collect(list, includeInactive);
			return list.ToArray();
		}
		void collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(m_components.OfType<T>());
			foreach (Transform child in m_transform.m_children) child.gameObject.collect(list, includeInactive);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public void SendMessage(string method) { SendMessage(method, null); }
		public void SendMessage(string method, object value)
		{
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour) Engine.send(c, method, value == null ? new object[0] : new object[] { value });
		}

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		/// <summary>
		/// A name containing '/' is compared whole here, unlike Unity, which treats it as a path
		/// down the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.s_objects.FirstOrDefault(g => !g.m_destroyed && g.activeInHierarchy && g.name == name);
		}
		/// <summary>
		/// A tag that is not defined anywhere just gives null here, unlike Unity, which throws for
		/// an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.s_objects.FirstOrDefault(g => !g.m_destroyed && g.activeInHierarchy && g.tag == tag);
		}
	}

	public class Component : Object
	{
		internal GameObject m_game_object;

		public GameObject gameObject { get { return m_game_object; } }
		public Transform transform { get { return m_game_object.transform; } }
		public override string name { get { return m_game_object.name; } set { m_game_object.name = value; } }
		public string tag { get { return m_game_object.tag; } set { m_game_object.tag = value; } }

		public Component GetComponent(Type type) { return m_game_object.GetComponent(type); }
		public T GetComponent<T>() { return m_game_object.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_game_object.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_game_object.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_game_object.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_game_object.GetComponentInParent<T>(); }
		public void SendMessage(string method, object value) { m_game_object.SendMessage(method, value); }

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void moveTo(Transform other)
		{
			other.localPosition = localPosition; other.localRotation = localRotation; other.localScale = localScale;
			other.m_parent = m_parent; other.m_children = m_children;
			if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = other;
			foreach (Transform c in m_children) c.m_parent = other;
			Engine.s_components.Remove(this);
			Engine.s_components.Add(other);
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public void SetAsLastSibling()
		{
			if (m_parent == null) return;
			m_parent.m_children.Remove(this);
			m_parent.m_children.Add(this);
		}
		public IEnumerator GetEnumerator() { return m_children.ToList().GetEnumerator(); }

		public void SetParent(Transform new_parent) { SetParent(new_parent, true); }
		public void SetParent(Transform new_parent, bool worldPositionStays)
		{
			if (new_parent == m_parent) return;
			Engine.changeActive(gameObject, () => reparent(new_parent, worldPositionStays));
		}

		void reparent(Transform new_parent, bool worldPositionStays)
		{
			Vector3 world_position = position, world_scale = lossyScale;
			Quaternion world_rotation = rotation;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = new_parent;
			if (m_parent != null) m_parent.m_children.Add(this);
			if (worldPositionStays)
			{
				position = world_position;
				rotation = world_rotation;
				Vector3 parent_scale = m_parent == null ? Vector3.one : m_parent.lossyScale;
				localScale = new Vector3(div(world_scale.x, parent_scale.x), div(world_scale.y, parent_scale.y), div(world_scale.z, parent_scale.z));
			}
		}
		static float div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			// Only the angle about the z axis is kept when setting a world rotation, unlike Unity,
			// which sets the full 3D rotation.
			set { localRotation = m_parent == null ? value : Quaternion.AngleAxis(value.angle - m_parent.rotation.angle, Vector3.forward); }
		}
		public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		/// <summary>
		/// This always gives the world z axis whatever the rotation, unlike Unity, where forward
		/// turns with the transform.
		/// </summary>
		public Vector3 forward { get { return Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
			return m_parent == null ? local : m_parent.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = (m_parent == null ? point : m_parent.InverseTransformPoint(point)) - localPosition;
			p = Quaternion.AngleAxis(-localRotation.angle, Vector3.forward) * p;
			return new Vector3(div(p.x, localScale.x), div(p.y, localScale.y), div(p.z, localScale.z));
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour && gameObject != null && gameObject.activeInHierarchy && ((MonoBehaviour)this).m_awoken)
					Engine.send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal MonoBehaviour m_owner;
		internal bool m_done;
		internal Func<bool> m_wait;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.s_coroutines.RemoveAll(co => co.m_owner == this); }
		public void Invoke(string method, float time) { Engine.s_invokes.Add(new Engine.Invocation { owner = this, method = method, at = Time.time + time, repeat = -1 }); }
		public void InvokeRepeating(string method, float time, float repeatRate) { Engine.s_invokes.Add(new Engine.Invocation { owner = this, method = method, at = Time.time + time, repeat = repeatRate }); }
	}
}
