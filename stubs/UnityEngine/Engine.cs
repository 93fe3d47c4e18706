// Stand-in for the Unity engine's player loop: life cycle messages, coroutines, Invoke,
// Instantiate, Destroy, scene loading, and UnityHost, the calls through which the host program
// (example/) builds scenes, runs frames and delivers input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<Component> s_components = new List<Component>();
		internal static List<Object> s_to_destroy = new List<Object>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static List<Invocation> s_invokes = new List<Invocation>();
		internal static bool s_loading;
		internal static float s_fixed_accumulator;
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

		// The most derived method of that name, of any visibility, taking the given arguments.
		static MethodInfo findMethod(Type type, string name, int arg_count)
		{
			string key = type.FullName + "." + name + "/" + arg_count;
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arg_count);
			s_methods[key] = found;
			return found;
		}

		internal static object send(Component c, string name, params object[] args)
		{
			MethodInfo method = findMethod(c.GetType(), name, args.Length);
			if (method == null) return null;
			try
			{
				return method.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static IEnumerable<MonoBehaviour> behaviours(GameObject go)
		{
			return go.m_components.OfType<MonoBehaviour>().ToList();
		}

		internal static void wake(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || b.m_awoken || b.m_destroyed) return;
			b.m_awoken = true;
			send(b, "Awake");
			if (b.enabled && b.gameObject.activeInHierarchy) send(b, "OnEnable");
		}

		internal static void wakeIfActive(GameObject go)
		{
			if (s_loading || !go.activeInHierarchy) return;
			go.m_woken = true;
			foreach (MonoBehaviour b in behaviours(go)) wake(b);
		}

		static List<GameObject> subtree(GameObject go)
		{
			var list = new List<GameObject> { go };
			foreach (Transform child in go.transform.m_children.ToList()) list.AddRange(subtree(child.gameObject));
			return list;
		}

		// Makes a change, then runs Awake/OnEnable or OnDisable on the objects whose
		// activeInHierarchy it changed.
		internal static void changeActive(GameObject go, Action change)
		{
			var before = new HashSet<GameObject>(subtree(go).Where(g => g.activeInHierarchy));
			change();
			if (s_loading) return;
			foreach (GameObject g in subtree(go))
			{
				bool was_active = before.Contains(g);
				if (g.activeInHierarchy == was_active) continue;
				if (was_active)
				{
					s_coroutines.RemoveAll(c => c.m_owner.gameObject == g);
					foreach (MonoBehaviour b in behaviours(g))
						if (b.m_awoken && b.enabled) send(b, "OnDisable");
				}
				else
				{
					g.m_woken = true;
					foreach (MonoBehaviour b in behaviours(g))
					{
						if (!b.m_awoken) wake(b);
						else if (b.enabled) send(b, "OnEnable");
					}
				}
			}
		}

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { m_owner = owner };
			co.m_stack.Push(routine);
			// A coroutine started on an inactive object comes back already done, and nothing is
			// logged; Unity also refuses to start it, but logs an error.
			if (!owner.gameObject.activeInHierarchy) { co.m_done = true; return co; }
			s_coroutines.Add(co);
			step(co);
			return co;
		}

		// Runs a coroutine to its next yield and records what it waits for.
		static void step(Coroutine co)
		{
			co.m_wait = null;
			while (co.m_stack.Count > 0)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; co.m_stack.Clear(); break; }
				if (!more) { co.m_stack.Pop(); continue; }
				object y = top.Current;
				if (y is WaitForSeconds)
				{
					float until = Time.time + ((WaitForSeconds)y).m_seconds;
					co.m_wait = () => Time.time >= until;
				}
				else if (y is WWW) co.m_wait = () => ((WWW)y).finish();
				else if (y is AsyncOperation) co.m_wait = () => ((AsyncOperation)y).isDone;
				else if (y is Coroutine) co.m_wait = () => ((Coroutine)y).m_done;
				else if (y is IEnumerator) { co.m_stack.Push((IEnumerator)y); continue; }
				else
				{
					int frame = Time.frameCount;
					co.m_wait = () => Time.frameCount > frame;
				}
				return;
			}
			co.m_done = true;
			s_coroutines.Remove(co);
		}

		static bool alive(MonoBehaviour b) { return !b.m_destroyed && b.gameObject.activeInHierarchy; }

		static void runCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToList())
			{
				if (co.m_done || !s_coroutines.Contains(co)) continue;
				if (!alive(co.m_owner)) { s_coroutines.Remove(co); co.m_done = true; continue; }
				if (co.m_wait == null || co.m_wait()) step(co);
			}
		}

		static void runInvokes()
		{
			foreach (Invocation inv in s_invokes.ToList())
			{
				if (!s_invokes.Contains(inv) || Time.time < inv.at) continue;
				if (inv.repeat < 0) s_invokes.Remove(inv);
				else inv.at += Math.Max(inv.repeat, 0.0001f);
				if (!inv.owner.m_destroyed) send(inv.owner, inv.method);
			}
		}

		static List<MonoBehaviour> running()
		{
			return s_components.OfType<MonoBehaviour>().Where(b => b.m_awoken && b.enabled && alive(b)).ToList();
		}

		static void runStarts()
		{
			foreach (MonoBehaviour b in running())
			{
				if (b.m_started || !b.enabled || !alive(b)) continue;
				b.m_started = true;
				// The value that Start returns is dropped, so a Start declared as IEnumerator only
				// builds its enumerator and none of its body runs; Unity runs such a Start as a
				// coroutine.
				send(b, "Start");
			}
		}

		static void broadcast(string message)
		{
			foreach (MonoBehaviour b in running())
				if (b.m_started && b.enabled && alive(b)) send(b, message);
		}

		internal static void frame()
		{
			Input.beginFrame();
			runStarts();
			// Every frame counts as exactly 1/60 second, whereas in Unity the frame time follows
			// the real time that each frame takes.
			float dt = 1f / 60f;
			Time.advance(dt);
			s_fixed_accumulator += dt * Time.timeScale;
			while (s_fixed_accumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				s_fixed_accumulator -= Time.fixedDeltaTime;
				broadcast("FixedUpdate");
				Physics2D.step(Time.fixedDeltaTime);
			}
			runStarts();
			broadcast("Update");
			runInvokes();
			runCoroutines();
			broadcast("LateUpdate");
			destroyPending();
			Application.activatePendingLevel();
		}

		internal static void destroyPending()
		{
			while (s_to_destroy.Count > 0)
			{
				Object obj = s_to_destroy[0];
				s_to_destroy.RemoveAt(0);
				if (obj.m_destroyed) continue;
				if (obj is GameObject) destroyObject((GameObject)obj);
				else if (obj is Component) destroyComponent((Component)obj, true);
				else obj.m_destroyed = true;
			}
		}

		static void destroyComponent(Component c, bool detach)
		{
			var b = c as MonoBehaviour;
			if (b != null && b.m_awoken)
			{
				if (b.enabled && b.gameObject.activeInHierarchy) send(b, "OnDisable");
				send(b, "OnDestroy");
			}
			if (detach) c.gameObject.m_components.Remove(c);
			s_components.Remove(c);
			s_coroutines.RemoveAll(co => co.m_owner == c);
			s_invokes.RemoveAll(i => i.owner == c);
			c.m_destroyed = true;
		}

		static void destroyObject(GameObject go)
		{
			foreach (GameObject g in subtree(go))
			{
				foreach (Component c in g.m_components.ToList()) destroyComponent(c, false);
				s_objects.Remove(g);
				g.m_destroyed = true;
			}
			Transform parent = go.transform.m_parent;
			if (parent != null) parent.m_children.Remove(go.transform);
		}

		static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		internal static void registerScene(string name, Action build) { s_scenes[name] = build; }

		internal static void loadScene(string name)
		{
			foreach (GameObject go in s_objects.ToList())
				if (go.transform.parent == null && !go.m_dont_destroy) s_to_destroy.Add(go);
			destroyPending();
			int first = s_objects.Count;
			s_loading = true;
			try { s_scenes[name](); }
			finally { s_loading = false; }
			List<GameObject> built = s_objects.Skip(first).ToList();
			foreach (GameObject go in built)
				foreach (Component c in go.m_components) Cloner.fillEmpty(c);
			foreach (GameObject go in built)
				if (!go.m_destroyed && go.activeInHierarchy) wakeIfActive(go);
			Time.levelLoaded();
			UnityHost.sceneLoaded(name);
		}
	}

	// Instantiate: clones a hierarchy, copying the fields Unity serializes and pointing references
	// inside the hierarchy at the clone's own objects.
	internal static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool was_loading = Engine.s_loading;
			Engine.s_loading = true;
			GameObject clone;
			try { clone = cloneObject(source, null, map); }
			finally { Engine.s_loading = was_loading; }
			foreach (var pair in map)
				if (pair.Key is Component) copyFields((Component)pair.Key, (Component)pair.Value, map);
			if (position.HasValue) clone.transform.position = position.Value;
			clone.name = source.name + "(Clone)";
			foreach (GameObject g in map.Values.OfType<GameObject>()) Engine.wakeIfActive(g);
			return original is GameObject ? (Object)clone : map[original];
		}

		static GameObject cloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.m_active = source.m_active;
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			if (source.transform is RectTransform) ((RectTransform)clone.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
			if (parent != null) { clone.transform.m_parent = parent; parent.m_children.Add(clone.transform); }
			foreach (Component c in source.m_components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType());
				clone.attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_children) cloneObject(child.gameObject, clone.transform, map);
			return clone;
		}

		// As after Unity's deserialization: serialized arrays, lists and strings are never null.
		internal static void fillEmpty(Component c)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!serialized(f) || f.GetValue(c) != null) continue;
					if (f.FieldType == typeof(string)) f.SetValue(c, "");
					else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
		}

		static bool serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return copyable(f.FieldType);
		}

		static bool copyable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return copyable(t.GetGenericArguments()[0]);
			return t.IsValueType || (t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType);
		}

		static object remap(object value, Dictionary<Object, Object> map)
		{
			var obj = value as Object;
			if (obj != null) { Object mapped; return map.TryGetValue(obj, out mapped) ? mapped : obj; }
			var array = value as Array;
			if (array != null)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(remap(array.GetValue(i), map), i);
				return copy;
			}
			var list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(remap(item, map));
				return copy;
			}
			// Any other value, including an instance of a serializable class, is handed back as it
			// is, so the clone and the original share that instance; Unity's Instantiate gives the
			// clone its own copy of serializable class fields.
			return value;
		}

		static void copyFields(Component source, Component target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (serialized(f)) f.SetValue(target, remap(f.GetValue(source), map));
		}
	}

	/// <summary>
	/// The host program's side of the engine stand-in (what Unity's player does): registering and
	/// loading scenes, running frames, delivering input, quitting.
	/// </summary>
	public static class UnityHost
	{
		public static event Action<string> SceneLoaded;
		internal static void sceneLoaded(string name) { if (SceneLoaded != null) SceneLoaded(name); }

		public static bool DevelopmentBuild { get; set; }

		public static void RegisterScene(string name, Action build) { Engine.registerScene(name, build); }
		public static void LoadScene(string name) { Engine.loadScene(name); }
		public static void RunFrame() { Engine.frame(); }
		public static void Seed(int seed) { Random.InitState(seed); }
		public static void SetPointer(bool down) { Input.s_pointer_down = down; }
		public static void AddTouch(float x, float y) { Input.s_pending_touches.Add(new Vector2(x, y)); }

		static GameObject s_prefab_holder;
		/// <summary>An active object kept under an inactive holder: a prefab that Instantiate clones.</summary>
		public static GameObject CreatePrefab(string name)
		{
			if (s_prefab_holder == null)
			{
				s_prefab_holder = new GameObject("Prefabs");
				s_prefab_holder.SetActive(false);
				s_prefab_holder.m_dont_destroy = true;
			}
			var prefab = new GameObject(name);
			prefab.transform.SetParent(s_prefab_holder.transform, false);
			return prefab;
		}

		public static void Quit()
		{
			foreach (Component c in Engine.s_components.OfType<MonoBehaviour>().ToList())
				if (!c.m_destroyed) Engine.send(c, "OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}
}
