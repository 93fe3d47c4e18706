/*
 * Scatters randomly chosen decals along a horizontal strip between two screen lines, picking from
 * several pools by weight. Camera moves, scaled by the parallax factor, shift both the live decals
 * and the spawn line. Whenever the spawn line comes within 1.5 screen widths, more decals are
 * spawned. OnGameLoad must run after Awake, because spawnStart relies on the world-space lines and
 * the half-screen size that Awake computes.
 */
using UnityEngine;

public class ParallaxDecalManager : GameStateListener, IParallaxCameraListener {

	public CameraController m_camera_controller;
	/// <summary>
	/// Both screen lines are viewport coordinates; Awake turns them into world x and y, then adds
	/// the offsets.
	/// </summary>
	public Vector3 m_min_screen_line = Vector3.zero;
	public Vector3 m_min_offset = Vector3.zero;
	public Vector3 m_max_screen_line = Vector3.zero;
	public Vector3 m_max_offset = Vector3.zero;

	public Vector3 m_parallax_value = Vector3.one;
	public ObjectPool[] m_decal_pools;
	/// <summary>
	/// These weights line up by index with m_decal_pools.
	/// </summary>
	public float[] m_weights;
	public float m_min_horizontal_gap = 0.1f;
	public float m_max_horizontal_gap = 0.5f;

	/// <summary>
	/// The world x where the left edge of the next decal goes; it moves with the parallax movement.
	/// </summary>
	private Vector3 m_active_spawn_line = Vector3.zero;
	private Vector3 m_max_spawn_line;
	private Vector3 m_min_spawn_line;
	private Vector2 m_half_screen = Vector2.zero;
	private float m_max_weight;

	private int m_spawn_count = 1;

	public override void OnGameLoad()
	{
		base.OnGameLoad();
		m_camera_controller.addListener(this);

		// The weights are summed so that a random value in the range 0 to the sum can pick a pool.
		m_max_weight = 0;
		foreach (float weight in m_weights)
		{
			m_max_weight += weight;
		}
		spawnStart();
	}

	public void onCameraMove(Vector3 movement)
	{
		Vector3 parallax_movement = new Vector3(
			movement.x * m_parallax_value.x,
			movement.y * m_parallax_value.y,
			movement.z * m_parallax_value.z);
		// The spawn line moves with the decals, so new decals keep their spacing after the last
		// one.
		m_active_spawn_line += parallax_movement;
		foreach (ObjectPool pool in m_decal_pools)
		{
			// Only active decals that are direct children of each pool's transform are moved.
			foreach (Transform decal in pool.transform)
			{
				if (decal.gameObject.activeSelf)
				{
					decal.position += parallax_movement;
				}
			}
		}

		// Spawns at most one decal per camera move; Update keeps spawning every frame while the
		// line is still close.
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
		// This is half the world-space size of the view, worked out from the viewport corners.
		m_half_screen = Camera.main.ViewportToWorldPoint(Vector3.one) - Camera.main.ViewportToWorldPoint(Vector3.zero);
		m_half_screen /= 2;
		// The z value is not converted: it is the screen line's z plus the offset.
		m_min_spawn_line = new Vector3(
			Camera.main.ViewportToWorldPoint(m_min_screen_line).x + m_min_offset.x,
			Camera.main.ViewportToWorldPoint(m_min_screen_line).y + m_min_offset.y,
			m_min_screen_line.z + m_min_offset.z);

		m_max_spawn_line = new Vector3(
			Camera.main.ViewportToWorldPoint(m_max_screen_line).x + m_max_offset.x,
			Camera.main.ViewportToWorldPoint(m_max_screen_line).y + m_max_offset.y,
			m_max_screen_line.z + m_max_offset.z);
	}

	private void Update()
	{
		if (Camera.main.WorldToViewportPoint(m_active_spawn_line).x < 1.5f)
		{
			spawnObjects();
		}
	}

	private void spawnStart()
	{
		m_active_spawn_line = new Vector3(m_min_spawn_line.x, m_min_spawn_line.y, m_min_spawn_line.z);

		// Filling starts half a screen to the left of the minimum line and goes until x reaches
		// 1.5 half-screens. For example, with a half width of 5, it fills up to x = 7.5.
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
		// Weighted pick example: with weights {1, 3} the sum is 4, so a random value up to 1 picks
		// pool 0 and anything above picks pool 1.
		float random_weight = Random.value * m_max_weight;
		float current_weight = 0;

		for (int i = 0; i < m_weights.Length; ++i)
		{
			current_weight += m_weights[i];
			if (random_weight <= current_weight)
			{
				spawn_object = m_decal_pools[i].getObject();
				break;
			}
		}

		// Every decal of a pool that does not grow is in use: leave a gap instead.
		if (spawn_object == null)
		{
			m_active_spawn_line.x += Random.Range(m_min_horizontal_gap, m_max_horizontal_gap);
			return;
		}

		poolable_object = spawn_object.GetComponent<BouncePoolableObject>();

		spawn_object.SetActive(true);
		// The line moves half a width plus a random gap, the decal is centred there, and then the
		// line moves another half width. Each decal's left edge therefore sits one gap past the
		// previous right edge.
		m_active_spawn_line.x += poolable_object.getRendererBounds().extents.x + Random.Range(m_min_horizontal_gap, m_max_horizontal_gap);
		float min_y = m_min_spawn_line.y + spawn_object.GetComponent<PoolableObject>().getRendererBounds().extents.y;
		float max_y = m_max_spawn_line.y - spawn_object.GetComponent<PoolableObject>().getRendererBounds().extents.y;
		// A decal taller than the band may be centred anywhere inside the band instead of being
		// kept fully within it.
		if (spawn_object.GetComponent<PoolableObject>().getRendererBounds().size.y > (m_max_spawn_line.y - m_min_spawn_line.y))
		{
			min_y = m_min_spawn_line.y;
			max_y = m_max_spawn_line.y;
		}
		spawn_object.transform.position = new Vector3(
			m_active_spawn_line.x,
			min_y + (Random.value * (max_y - min_y)),
			m_active_spawn_line.z);
		m_active_spawn_line.x += poolable_object.getRendererBounds().extents.x;

		m_spawn_count++;
	}
}
