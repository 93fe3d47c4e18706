/*
 * Tiles one pooled layer sprite edge to edge along a horizontal line and can also stack copies in
 * m_fill_direction to cover the screen height. Camera moves, scaled by the parallax factor, shift
 * the active tiles and the spawn line, and a new tile is added when the line comes within 1.5
 * screen widths. OnGameLoad must run after Awake, because spawnStart relies on m_spawn_line and
 * m_half_screen.
 */
using UnityEngine;

public class ParallaxLayerManager : GameStateListener, IParallaxCameraListener {
	public CameraController m_camera_controller;
	public Vector3 m_screen_line = Vector3.zero;
	public Vector3 m_spawn_offset = Vector3.zero;
	/// <summary>
	/// Each stacked copy steps by one prefab height in this direction.
	/// </summary>
	public Vector3 m_fill_direction = Vector3.up;

	public Vector3 m_parallax_value = Vector3.one;
	public ObjectPool m_layer_pool;
	public bool m_fill_screen = false;

	private Vector3 m_active_spawn_line = Vector3.zero;
	private Vector3 m_spawn_line;
	private Vector2 m_half_screen = Vector2.zero;

	private int m_spawn_count = 1;

	public override void OnGameLoad()
	{
		base.OnGameLoad();
		m_camera_controller.addListener(this);

		spawnStart();
	}

	public void onCameraMove(Vector3 movement)
	{
		Vector3 parallax_movement = new Vector3(
			movement.x * m_parallax_value.x,
			movement.y * m_parallax_value.y,
			movement.z * m_parallax_value.z);
		m_active_spawn_line += parallax_movement;
		// This moves this object's own active children, so tiles must be parented under this
		// transform to follow the parallax.
		foreach (Transform decal in transform)
		{
			if (decal.gameObject.activeSelf)
			{
				decal.position += parallax_movement;
			}
		}

		if (Camera.main.WorldToViewportPoint(m_active_spawn_line).x < 1.5f)
		{
			spawnObjects();
		}
	}

	public void onCameraReset()
	{
		spawnStart();
	}


	public override void Awake()
	{
		base.Awake();
		m_half_screen = Camera.main.ViewportToWorldPoint(Vector3.one) - Camera.main.ViewportToWorldPoint(Vector3.zero);
		m_half_screen /= 2;
		m_spawn_line = new Vector3(
			Camera.main.ViewportToWorldPoint(m_screen_line).x + m_spawn_offset.x,
			Camera.main.ViewportToWorldPoint(m_screen_line).y + m_spawn_offset.y,
			m_screen_line.z + m_spawn_offset.z);
	}

	private void spawnStart()
	{
		// Like the decal manager, it starts half a screen to the left and fills until x reaches
		// 1.5 half-screens.
		m_active_spawn_line = new Vector3(m_spawn_line.x, m_spawn_line.y, m_spawn_line.z);

		m_active_spawn_line.x -= m_half_screen.x;
		while (m_active_spawn_line.x < m_half_screen.x + (m_half_screen.x / 2))
		{
			spawnObjects();
		}
	}

	private void spawnObjects()
	{
		GameObject spawn_object = null;
		BouncePoolableObject poolable_object = null;
		spawn_object = m_layer_pool.getObject();
		poolable_object = spawn_object.GetComponent<BouncePoolableObject>();

		spawn_object.SetActive(true);
		// The line moves half a width, the tile is centred there, and then the line moves another
		// half width, so the tiles touch with no gap.
		m_active_spawn_line.x += poolable_object.getRendererBounds().extents.x;
		spawn_object.transform.position = m_active_spawn_line;
		Vector3 fill_line = m_active_spawn_line;
		// The step uses the prefab's renderer height rather than the pooled instance's bounds.
		fill_line += m_fill_direction * m_layer_pool.m_object.renderer.bounds.size.y;

		// When stacking is enabled, copies are added until the fill line's y reaches the full
		// screen height, that is, twice the half height.
		while (fill_line.y < m_half_screen.y * 2 && m_fill_screen)
		{
			spawn_object = m_layer_pool.getObject();
			
			spawn_object.SetActive(true);
			spawn_object.transform.position = fill_line;
			fill_line += m_fill_direction * m_layer_pool.m_object.renderer.bounds.size.y;
		}

		m_active_spawn_line.x += poolable_object.getRendererBounds().extents.x;

		m_spawn_count++;
	}
}
