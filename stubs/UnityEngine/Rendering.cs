// Stand-in for the Unity engine's rendering side: renderers, sprites, meshes, materials,
// textures and the orthographic camera. Nothing is drawn; bounds and visibility are computed as
// Unity does for 2D, which spawning and clean-up in the game rely on.
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		[SerializeField] int m_width, m_height;
		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
		internal Texture(int width, int height) { m_width = width; m_height = height; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : base(width, height) { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		/// <summary>
		/// The pivot is not stored, so the sprite's bounds are always centred on its position,
		/// unlike Unity, where the pivot places the centre.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public Material material;
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public int sortingOrder;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>True while the bounds overlap the main camera's view.</summary>
		public bool isVisible
		{
			get
			{
				Camera camera = Camera.main;
				if (!m_enabled || !gameObject.activeInHierarchy || camera == null) return false;
				// Only the main camera counts here, unlike Unity, where a renderer seen by any
				// camera, the editor's scene view included, is visible.
				return camera.viewBounds().Intersects2D(bounds);
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 scale = transform.lossyScale;
				Vector3 size = sprite.bounds.size;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
		public override Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter == null || filter.mesh == null || filter.mesh.vertices.Length == 0) return base.bounds;
				Vector3 first = transform.TransformPoint(filter.mesh.vertices[0]);
				var b = new Bounds(first, Vector3.zero);
				foreach (Vector3 v in filter.mesh.vertices) b.Encapsulate(transform.TransformPoint(v));
				return b;
			}
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				return Engine.s_components.OfType<Camera>().FirstOrDefault(c => !c.m_destroyed && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera");
			}
		}

		internal Bounds viewBounds()
		{
			Vector3 centre = transform.position;
			centre.z = 0;
			return new Bounds(centre, new Vector3(orthographicSize * 2f * aspect, orthographicSize * 2f, float.MaxValue));
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 p = transform.position;
			return new Vector3((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
	}
}
