/*
 * Builds centre, corner, horizontal and vertical child meshes around this object's renderer
 * bounds, with each part drawing its own material and texture while the source renderer stays
 * enabled. regenerate captures the world-space size, and the four Generate methods then fill one
 * child mesh each through GeneratePlaneVertices. Quads are laid out in world units, and each
 * texture is sampled at m_pixels_per_unit. Children are created on first need and reused by later
 * calls. Corner and edge quads sample the texture band on the side opposite to their own position;
 * the top edge, for example, samples the bottom rows of its texture.
 */
using UnityEngine;

public class BorderedSpriteRenderer: MonoBehaviour
{
	/// <summary>
	/// Texture pixels per world unit. It must be nonzero, since every border size is divided by it.
	/// </summary>
	public int m_pixels_per_unit;

	/// <summary>
	/// Each part's mainTexture sizes that part's UV fractions, so a material needs a texture
	/// whenever its part is built.
	/// </summary>
	public Material m_center_material;

	public Material m_corners_material;

	public Material m_horizontal_material;

	public Material m_vertical_material;

	/// <summary>
	/// Border thicknesses in texture pixels. A zero removes that edge and its adjoining corners.
	/// </summary>
	public int m_pixels_top;
	public int m_pixels_bottom;
	public int m_pixels_left;
	public int m_pixels_right;

	/// <summary>
	/// Created lazily and reused across regenerate calls. Corner and edge children stay null while
	/// no border would produce a quad for them.
	/// </summary>
	private GameObject m_center_obj;

	private GameObject m_corners_obj;

	private GameObject m_horizontal_obj;

	private GameObject m_vertical_obj;

	private float m_width_units;

	private float m_height_units;

	/// <summary>
	/// When false, regenerate must be called elsewhere before any part exists.
	/// </summary>
	public bool m_generate_on_awake = true;

	void Awake()
	{
		if (m_generate_on_awake)
		{
			regenerate();
		}
	}

	/// <summary>
	/// Reads the size from this object's Renderer but leaves that renderer drawing, so the
	/// generated parts render alongside it.
	/// </summary>
	public void regenerate()
	{
		m_width_units = GetComponent<Renderer>().bounds.size.x;
		m_height_units = GetComponent<Renderer>().bounds.size.y;
		
		GenerateCenterObject();
		GenerateCornersObject();
		GenerateHorizontalObject();
		GenerateVerticalObject();
	}

	/// <summary>
	/// Builds one quad inside the borders. Its UVs start at the texture's top-left (u 0, v 1) and
	/// span the inner size at m_pixels_per_unit. Example: 1.5 inner units, ppu 32 and a 64-pixel
	/// texture give a span of 0.75, so u runs 0..0.75 and v runs 1..0.25.
	/// </summary>
	void GenerateCenterObject()
	{
		if (m_center_obj == null)
		{
			m_center_obj = CreateEmptyChildObject("center");
		}
		
		m_center_obj.GetComponent<MeshRenderer>().material = m_center_material;
		// Cancels this object's scale so coordinates taken from world-space bounds keep their
		// world size.
		m_center_obj.transform.localScale = new Vector3(1f / this.transform.localScale.x, 1f / this.transform.localScale.y, 1f / this.transform.localScale.z);
		
		Mesh mesh;
		// Reused meshes are cleared first so stale triangles cannot reference vertices past the
		// new array.
		if (m_center_obj.GetComponent<MeshFilter>().mesh != null)
		{
			m_center_obj.GetComponent<MeshFilter>().mesh.Clear();
			mesh = m_center_obj.GetComponent<MeshFilter>().mesh;
		}
		else
		{
			mesh = new Mesh();
		}
		
		var vertices = new Vector3[4];
		var uv = new Vector2[4];
		var triangles = new int[6];
		
		float new_width = m_width_units - ((float)m_pixels_left / (float)m_pixels_per_unit) - ((float)m_pixels_right / (float)m_pixels_per_unit);
		float new_height = m_height_units - ((float)m_pixels_top / (float)m_pixels_per_unit) - ((float)m_pixels_bottom / (float)m_pixels_per_unit);
		
		float top = (m_height_units / 2f) - ((float)m_pixels_top / (float)m_pixels_per_unit);
		float left = -(m_width_units / 2f) + ((float)m_pixels_left / (float)m_pixels_per_unit);
		float height = new_height;
		float width = new_width;
		
		float uv_top = 1f;
		float uv_left = 0f;
		float uv_height = new_height * m_pixels_per_unit / m_center_material.mainTexture.height;
		float uv_width = new_width * m_pixels_per_unit / m_center_material.mainTexture.width;
		
		GeneratePlaneVertices(ref vertices, ref uv, ref triangles, 
		                      0, 
		                      top, left, height, width, 
		                      uv_top, uv_left, uv_height, uv_width);
		
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		
		m_center_obj.GetComponent<MeshFilter>().mesh = mesh;
	}

	/// <summary>
	/// Emits corner quads in the order top-left, top-right, bottom-right, bottom-left, each only
	/// when both adjoining borders are nonzero. current_plane packs them into arrays sized for
	/// exactly that count.
	/// </summary>
	void GenerateCornersObject()
	{
		int corner_top_left = (m_pixels_top != 0 && m_pixels_left != 0) ? 1 : 0;
		int corner_top_right = (m_pixels_top != 0 && m_pixels_right != 0) ? 1 : 0;
		int corner_bottom_left = (m_pixels_bottom != 0 && m_pixels_left != 0) ? 1 : 0;
		int corner_bottom_right = (m_pixels_bottom != 0 && m_pixels_right != 0) ? 1 : 0;
		int num_planes = corner_top_left + corner_top_right + corner_bottom_left + corner_bottom_right;
		int current_plane = 0;
		if (num_planes > 0)
		{
			if (m_corners_obj == null)
			{
				m_corners_obj = CreateEmptyChildObject("corners");
			}
			
			m_corners_obj.GetComponent<MeshRenderer>().material = m_corners_material;
			m_corners_obj.transform.localScale = new Vector3(1f / this.transform.localScale.x, 1f / this.transform.localScale.y, 1f / this.transform.localScale.z);
			
			Mesh mesh;
			if (m_corners_obj.GetComponent<MeshFilter>().mesh != null)
			{
				m_corners_obj.GetComponent<MeshFilter>().mesh.Clear();
				mesh = m_corners_obj.GetComponent<MeshFilter>().mesh;
			}
			else
			{
				mesh = new Mesh();
			}
			
			Vector3[] vertices = new Vector3[4 * num_planes];
			Vector2[] uv = new Vector2[4 * num_planes];
			int[] triangles = new int[6 * num_planes];
			
			float left_width = (float)m_pixels_left / (float)m_pixels_per_unit;
			float right_width = (float)m_pixels_right / (float)m_pixels_per_unit;
			float top_height = (float)m_pixels_top / (float)m_pixels_per_unit;
			float bottom_height = (float)m_pixels_bottom / (float)m_pixels_per_unit;
			
			float top = m_height_units / 2f;
			float left = -(m_width_units / 2f);
			float height = top_height;
			float width = left_width;
			
			// Top-left samples the texture's bottom-right block: v runs from top/texH down to 0
			// and u from 1 - left/texW to 1. With 8 px borders on a 64x64 texture, that is v
			// 0.125..0 and u 0.875..1.
			float uv_top = ((float)m_pixels_top / (float)m_corners_material.mainTexture.height);
			float uv_left = 1f - ((float)m_pixels_left / (float)m_corners_material.mainTexture.width);
			float uv_width = ((float)m_pixels_left / (float)m_corners_material.mainTexture.width);
			float uv_height = ((float)m_pixels_top / (float)m_corners_material.mainTexture.height);
			if (m_pixels_top != 0 && m_pixels_left != 0)
			{
				GeneratePlaneVertices(ref vertices, ref uv, ref triangles, 
				                      current_plane, top, left, height, width, 
				                      uv_top, uv_left, uv_height, uv_width);
				current_plane++;
			}
			
			// top right
			left = m_width_units / 2f - right_width;
			width = right_width;
			
			// Top-right keeps the bottom rows and moves to the left columns, u 0..right/texW.
			uv_left = 0f;
			uv_width = ((float)m_pixels_right / (float)m_corners_material.mainTexture.width);
			if (m_pixels_top != 0 && m_pixels_right != 0)
			{
				GeneratePlaneVertices(ref vertices, ref uv, ref triangles, 
				                      current_plane, top, left, height, width, 
				                      uv_top, uv_left, uv_height, uv_width);
				current_plane++;
			}
			
			// bottom right
			top = -m_height_units / 2f + bottom_height;
			height = bottom_height;
			
			// The bottom row switches to the top rows, v from 1 down by bottom/texH. Bottom-right
			// still uses the left columns.
			uv_top = 1f;
			uv_height = ((float)m_pixels_bottom / (float)m_corners_material.mainTexture.height);
			if (m_pixels_bottom != 0 && m_pixels_right != 0)
			{
				GeneratePlaneVertices(ref vertices, ref uv, ref triangles, 
				                      current_plane, top, left, height, width, 
				                      uv_top, uv_left, uv_height, uv_width);
				current_plane++;
			}
			
			// bottom left
			left = -(m_width_units / 2f);
			width = left_width;
			
			// Bottom-left returns to the right columns, so it samples the top-right block.
			uv_left = 1f - ((float)m_pixels_left / (float)m_corners_material.mainTexture.width);
			uv_width = ((float)m_pixels_left / (float)m_corners_material.mainTexture.width);
			if (m_pixels_bottom != 0 && m_pixels_left != 0)
			{
				GeneratePlaneVertices(ref vertices, ref uv, ref triangles, 
				                      current_plane, top, left, height, width, 
				                      uv_top, uv_left, uv_height, uv_width);
				current_plane++;
			}
			
			mesh.vertices = vertices;
			mesh.uv = uv;
			mesh.triangles = triangles;
			
			m_corners_obj.GetComponent<MeshFilter>().mesh = mesh;
		}
	}

	/// <summary>
	/// The top and bottom strips share one width and a u range starting at 0. The top strip samples
	/// the bottom rows of its texture and the bottom strip the top rows.
	/// </summary>
	void GenerateHorizontalObject()
	{
		int top_edge = (m_pixels_top != 0) ? 1 : 0;
		int bottom_edge = (m_pixels_bottom != 0) ? 1 : 0;
		int num_planes = top_edge + bottom_edge;
		int current_plane = 0;
		if (num_planes > 0)
		{
			if (m_horizontal_obj == null)
			{
				m_horizontal_obj = CreateEmptyChildObject("horizontal");
			}
			
			m_horizontal_obj.GetComponent<MeshRenderer>().material = m_horizontal_material;
			m_horizontal_obj.transform.localScale = new Vector3(1f / this.transform.localScale.x, 1f / this.transform.localScale.y, 1f / this.transform.localScale.z);
			
			Mesh mesh;
			if (m_horizontal_obj.GetComponent<MeshFilter>().mesh != null)
			{
				m_horizontal_obj.GetComponent<MeshFilter>().mesh.Clear();
				mesh = m_horizontal_obj.GetComponent<MeshFilter>().mesh;
			}
			else
			{
				mesh = new Mesh();
			}
			
			Vector3[] vertices = new Vector3[4 * num_planes];
			Vector2[] uv = new Vector2[4 * num_planes];
			int[] triangles = new int[6 * num_planes];
			
			float new_width = m_width_units - ((float)m_pixels_left / (float)m_pixels_per_unit) - ((float)m_pixels_right / (float)m_pixels_per_unit);
			
			float top = (m_height_units / 2f);
			float left = -(m_width_units / 2f) + ((float)m_pixels_left / (float)m_pixels_per_unit);
			float height = ((float)m_pixels_top / (float)m_pixels_per_unit);
			float width = new_width;
			
			float uv_top = ((float)m_pixels_top / (float)m_horizontal_material.mainTexture.height);
			float uv_left = 0f;
			// The u span follows world width at m_pixels_per_unit, as in the centre.
			float uv_width = new_width * m_pixels_per_unit / m_horizontal_material.mainTexture.width;
			float uv_height = ((float)m_pixels_top / (float)m_horizontal_material.mainTexture.height);
			if (m_pixels_top != 0)
			{
				GeneratePlaneVertices(ref vertices, ref uv, ref triangles, 
				                      current_plane, top, left, height, width, 
				                      uv_top, uv_left, uv_height, uv_width);
				current_plane++;
			}
			
			// bottom
			top = -(m_height_units / 2f) + ((float)m_pixels_bottom / (float)m_pixels_per_unit);
			height = ((float)m_pixels_bottom / (float)m_pixels_per_unit);
			
			uv_top = 1f;
			uv_height = ((float)m_pixels_bottom / (float)m_horizontal_material.mainTexture.height);
			if (m_pixels_bottom != 0)
			{
				GeneratePlaneVertices(ref vertices, ref uv, ref triangles, 
				                      current_plane, top, left, height, width, 
				                      uv_top, uv_left, uv_height, uv_width);
				current_plane++;
			}
			
			mesh.vertices = vertices;
			mesh.uv = uv;
			mesh.triangles = triangles;
			
			m_horizontal_obj.GetComponent<MeshFilter>().mesh = mesh;
		}
	}

	/// <summary>
	/// The left and right strips share one height and a v range starting at 1. The left strip
	/// samples the texture's right columns and the right strip its left columns.
	/// </summary>
	void GenerateVerticalObject()
	{
		int left_edge = (m_pixels_left != 0) ? 1 : 0;
		int right_edge = (m_pixels_right != 0) ? 1 : 0;
		int num_planes = left_edge + right_edge;
		int current_plane = 0;
		if (num_planes > 0)
		{
			if (m_vertical_obj == null)
			{
				m_vertical_obj = CreateEmptyChildObject("vertical");
			}
			
			m_vertical_obj.GetComponent<MeshRenderer>().material = m_vertical_material;
			m_vertical_obj.transform.localScale = new Vector3(1f / this.transform.localScale.x, 1f / this.transform.localScale.y, 1f / this.transform.localScale.z);
			
			Mesh mesh;
			if (m_vertical_obj.GetComponent<MeshFilter>().mesh != null)
			{
				m_vertical_obj.GetComponent<MeshFilter>().mesh.Clear();
				mesh = m_vertical_obj.GetComponent<MeshFilter>().mesh;
			}
			else
			{
				mesh = new Mesh();
			}
			
			Vector3[] vertices = new Vector3[4 * num_planes];
			Vector2[] uv = new Vector2[4 * num_planes];
			int[] triangles = new int[6 * num_planes];
			
			float new_height = m_height_units - ((float)m_pixels_top / (float)m_pixels_per_unit) - ((float)m_pixels_bottom / (float)m_pixels_per_unit);
			
			float top = (m_height_units / 2) - ((float)m_pixels_top / (float)m_pixels_per_unit);
			float left = -(m_width_units / 2);
			float height = new_height;
			float width = (float)m_pixels_left / (float)m_pixels_per_unit;
			
			float uv_top = 1f;
			float uv_left = 1f - ((float)m_pixels_left / (float)m_vertical_material.mainTexture.width);
			// The v span follows the inner height. With 1.5 units, ppu 32 and a 64-pixel texture
			// it is 0.75.
			float uv_height = new_height * m_pixels_per_unit / m_vertical_material.mainTexture.height;
			float uv_width = ((float)m_pixels_left / (float)m_vertical_material.mainTexture.width);
			if (m_pixels_left != 0)
			{
				GeneratePlaneVertices(ref vertices, ref uv, ref triangles, 
				                      current_plane, top, left, height, width, 
				                      uv_top, uv_left, uv_height, uv_width);
				current_plane++;
			}
			
			// right
			width = (float)m_pixels_right / (float)m_pixels_per_unit;
			// Placed so the strip ends flush with the right side of the bounds.
			left = m_width_units / 2 - width;
			
			uv_left = 0f;
			uv_width = ((float)m_pixels_right / (float)m_vertical_material.mainTexture.width);
			if (m_pixels_right != 0)
			{
				GeneratePlaneVertices(ref vertices, ref uv, ref triangles, 
				                      current_plane, top, left, height, width, 
				                      uv_top, uv_left, uv_height, uv_width);
				current_plane++;
			}
			
			// UVs match the vertices in length, and triangles are set last because they index the
			// vertices.
			mesh.vertices = vertices;
			mesh.uv = uv;
			mesh.triangles = triangles;
			
			m_vertical_obj.GetComponent<MeshFilter>().mesh = mesh;
		}
	}

	/// <summary>
	/// Adds a MeshRenderer and MeshFilter at this object's origin. The sorting order here is fixed
	/// at 51 rather than read from a field.
	/// </summary>
	GameObject CreateEmptyChildObject(string name)
	{
		var child = new GameObject(name);
		child.transform.parent = this.transform;
		child.transform.localPosition = Vector3.zero;
		child.AddComponent<MeshRenderer>();
		child.GetComponent<MeshRenderer>().sortingOrder = 51;
		child.AddComponent<MeshFilter>();
		return child;
	}

	/// <summary>
	/// Writes one quad into slot offset: vertices 4*offset..4*offset+3 as top-left, bottom-left,
	/// top-right, bottom-right at z 0, UVs in the same order, and triangle entries from 6*offset as
	/// 0-1-2 and 2-1-3 within that slot. Callers must size the arrays for offset+1 quads.
	/// </summary>
	private void GeneratePlaneVertices(ref Vector3[] vertices, ref Vector2[] uv, ref int[] triangles, 
	                                   int offset,
	                                   float top, float left, float height, float width,
	                                   float uv_top, float uv_left, float uv_height, float uv_width)
	{
		vertices[(offset * 4)] = new Vector3(left, top, 0);
		vertices[(offset * 4) + 1] = new Vector3(left, top - height, 0);
		vertices[(offset * 4) + 2] = new Vector3(left + width, top, 0);
		vertices[(offset * 4) + 3] = new Vector3(left + width, top - height, 0);

		uv[(offset * 4)] = new Vector2(uv_left, uv_top);
		uv[(offset * 4) + 1] = new Vector2(uv_left, uv_top - uv_height);
		uv[(offset * 4) + 2] = new Vector2(uv_left + uv_width, uv_top);
		uv[(offset * 4) + 3] = new Vector2(uv_left + uv_width, uv_top - uv_height);
		
		triangles[(offset * 6)] = (offset * 4);
		triangles[(offset * 6) + 1] = (offset * 4) + 1;
		triangles[(offset * 6) + 2] = (offset * 4) + 2;
		triangles[(offset * 6) + 3] = (offset * 4) + 2;
		triangles[(offset * 6) + 4] = (offset * 4) + 1;
		triangles[(offset * 6) + 5] = (offset * 4) + 3;
	}
}
