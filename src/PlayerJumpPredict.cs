/*
 * Shows one marker on the player's predicted jump arc. reposition moves it along the arc and
 * advances the caller's state, and hide, show, jumpsLeft and fadeAway drive its transparency over
 * time. Fading out ends with the marker being returned to its pool.
 */
using UnityEngine;

public class PlayerJumpPredict : PoolableObject {

	public float m_hide_time = 2;

	private SpriteRenderer m_renderer;
	private float m_player_distance_offset;

	/// <summary>
	/// Once set, fading replaces the hide/show behaviour until the marker is removed.
	/// </summary>
	private bool m_fading;
	private float m_fade_time;

	/// <summary>
	/// Counts toward m_hide_time while hiding or showing, and toward m_fade_time while fading.
	/// </summary>
	private float m_time;
	private bool m_hiding;

	private Color m_visible_color = Color.white;
	private Color m_invisible_color = new Color(1, 1, 1, 0);

	public override void Awake()
	{
		base.Awake();
		m_renderer = GetComponent<SpriteRenderer>();
		// Visible markers are drawn at 60% alpha.
		m_visible_color = new Color(1, 1, 1, 0.6f);
	}

	public override void setup()
	{
		base.setup();
		m_fading = false;
		m_time = 0;
		m_hiding = false;
		// The alpha is reset because jumpsLeft may have lowered it during the last use.
		m_visible_color = new Color(1, 1, 1, 0.6f);
		m_renderer.color = m_visible_color;
	}

	public void Update()
	{
		if (m_fading)
		{
			m_renderer.color = Color.Lerp(m_visible_color, m_invisible_color, m_time / m_fade_time);

			m_time += Time.deltaTime;
			if (m_time >= m_fade_time)
			{
				// Removal deactivates the object, which gives it back to the pool.
				remove();
				m_fading = false;
			}
		}
		else
		{
			// Hiding counts m_time up to m_hide_time, and showing counts it back down four times
			// as fast. For example, with m_hide_time 2, after 1 s of hiding the alpha is halfway
			// to invisible.
			if (m_hiding && m_time < m_hide_time)
			{
				m_time += Time.deltaTime;
			}
			else if (!m_hiding && m_time > 0)
			{
				m_time -= Time.deltaTime * 4f;
			}
			m_renderer.color = Color.Lerp(m_visible_color, m_invisible_color, m_time / m_hide_time);
		}
	}

	public void setOffset(float distance_offset)
	{
		m_player_distance_offset = distance_offset;
	}

	public void reposition(
		ref Vector3 position,
		ref Vector3 velocity,
		ref Vector3 acceleration,
		ref float time)
	{
		// offset_time works out to m_player_distance_offset divided by speed. For example, with
		// velocity (3,4) and offset 1, the normalized x is 0.6 and 0.6/3 = 0.2 = 1/5. The ref
		// values are advanced so that the caller can chain several markers along one arc.
		if (!m_fading)
		{
			// Normalizing velocity
			Vector3 normalized_velocity = velocity.normalized;

			// Offset time using normalized_velocity vector and dividing by velocity such that,
			//   x: x position = X offset
			//   y: y position = Y offset
			float offset_time = (normalized_velocity * m_player_distance_offset).x / velocity.x;

			// Position after offset_time
			position = position + velocity * offset_time + acceleration * offset_time * offset_time / 2;
			
			// Offset velocity and time counters
			velocity = velocity + (acceleration * offset_time);
			time = time + offset_time;
			
			// Repositioning
			transform.position = position;

			// Calculating angle
			float fake_time = 0.001f;
			// A tiny step ahead gives the direction of motion. 90 minus atan2(dx, dy) in degrees
			// is the heading angle, so the sprite's x axis points along the path.
			Vector3 fake_position = position + velocity * fake_time + acceleration * fake_time * fake_time / 2;
			transform.rotation = Quaternion.AngleAxis(-Mathf.Atan2(fake_position.x - position.x, fake_position.y - position.y) * 180 / Mathf.PI + 90, Vector3.forward);
		}
	}

	internal void jumpsLeft(int jumps, int max)
	{
		// Example: with max 3 and jumps 1, alpha is (2/3) × 0.6 = 0.4.
		m_visible_color = new Color(1, 1, 1, ((float)(max - jumps) / max) * 0.6f);
	}

	internal void fadeAway(float time)
	{
		m_fading = true;
		m_fade_time = time;
		// The hide progress is rescaled onto the fade timeline, so the fade continues from the
		// current alpha. For example, m_time 1 of hide 2 with a fade time of 0.5 becomes 0.25.
		m_time = (m_time / m_hide_time) * time;
	}

	internal void hide()
	{
		m_hiding = true;
	}

	internal void show()
	{
		m_hiding = false;
	}
}
