/*
 * A platform with a roof that keeps slamming down toward it and rising again while the platform is
 * idle. Update moves the roof along m_dir in its local space, between the roof offsets that
 * setYPosition computes. Reaching the lower bound is an impact: it spawns side dust, plays a sound
 * and pauses for m_impact_length. Once something lands on the platform, the platform is marked
 * used and the roof retracts at double speed to its upper bound and stops. setMoving always starts
 * the cycle, and OnGameResume is overridden to do nothing.
 */
using UnityEngine;

public class CrushingPlatformController : PlatformController
{
	public GameObject m_roof_obj;
	public GameObject m_roof_light_gear;
	public GameObject m_roof_dark_gear;
	public float m_impact_length = 0.25f;
	public float m_max_particle_scale = 1.2f;
	public float m_min_particle_scale = 0.8f;
	protected float m_impact_timer;
	protected bool m_retracting;

	protected Vector2 m_roof_anim_dir;
	protected float m_adjusted_roof_min_offset;
	protected float m_adjusted_roof_max_offset;

	public AudioClip m_crushing_platform_clip;

	protected override void Update()
	{
		base.Update();
		if (m_moving)
		{
			Vector2 position = m_roof_obj.transform.localPosition;
			position += m_roof_anim_dir * m_speed * Time.deltaTime;
			// At the top the roof turns and the overshoot is mirrored: with a max of 6.75 and a
			// step that reaches 6.85, the roof ends at 6.65.
			if (Vector2.Dot(position, m_dir) > m_adjusted_roof_max_offset)
			{
				m_roof_anim_dir *= -1;
				position += (Vector2.Dot(position, m_dir) - m_adjusted_roof_max_offset) * 2 * m_roof_anim_dir;
				if (m_roof_dark_gear != null)
				{
					m_roof_dark_gear.GetComponent<Animator>().SetInteger(ANIMATOR_GEAR_DIRECTION, 1);
				}
				if (m_roof_light_gear != null)
				{
					m_roof_light_gear.GetComponent<Animator>().SetInteger(ANIMATOR_GEAR_DIRECTION, 1);
				}
			}
			else if (Vector2.Dot(position, m_dir) < m_adjusted_roof_min_offset)
			{
				// Reaching the lower bound is the impact. The roof bounces back by mirroring the
				// overshoot, then stops until m_impact_timer runs out.
				m_roof_anim_dir *= -1;
				position += (m_adjusted_roof_min_offset - Vector2.Dot(position, m_dir)) * 2 * m_roof_anim_dir;
				spawnParticles();

				SFXPlayerSingleton.Instance.PlayOneShot(m_crushing_platform_clip, Random.Range(.3f, .6f));

				// Platform has just impacted.  Start the timer for the impact
				m_moving = false;
				m_impact_timer = m_impact_length;
				if (m_roof_dark_gear != null)
				{
					m_roof_dark_gear.GetComponent<Animator>().SetInteger(ANIMATOR_GEAR_DIRECTION, -1);
				}
				if (m_roof_light_gear != null)
				{
					m_roof_light_gear.GetComponent<Animator>().SetInteger(ANIMATOR_GEAR_DIRECTION, -1);
				}
			}
			m_roof_obj.transform.localPosition = position;
		}
		else if (m_retracting)
		{
			// A retracting roof always heads along m_dir at twice m_speed. When it passes the
			// upper bound the overshoot is removed once, not twice, so the roof rests exactly at
			// the bound.
			m_roof_anim_dir = m_dir;
			Vector2 position = m_roof_obj.transform.localPosition;
			position += m_roof_anim_dir * m_speed * 2 * Time.deltaTime;
			if (Vector2.Dot(position, m_dir) > m_adjusted_roof_max_offset)
			{
				m_roof_anim_dir *= -1;
				position += (Vector2.Dot(position, m_dir) - m_adjusted_roof_max_offset) * m_roof_anim_dir;
				m_retracting = false;
				if (m_roof_dark_gear != null)
				{
					m_roof_dark_gear.GetComponent<Animator>().SetBool(ANIMATOR_GEAR_IDLE, true);
				}
				if (m_roof_light_gear != null)
				{
					m_roof_light_gear.GetComponent<Animator>().SetBool(ANIMATOR_GEAR_IDLE, true);
				}
			}
			m_roof_obj.transform.localPosition = position;
		}
		else if (m_impact_timer > 0)
		{
			// Counts down the pause after an impact. Movement restarts once the timer reaches
			// zero, and the roof goes up first because m_roof_anim_dir was flipped at the impact.
			m_impact_timer -= Time.deltaTime;
			if (m_impact_timer <= 0)
			{
				m_moving = true;
			}
		}
	}

	private void spawnParticles()
	{
		// Two dust particles share one random scale. They go to the left and right edges, a
		// quarter of the height up, rotated -90 and 90 degrees respectively.
		ShakeyCam.Instance.shake(m_impact_length, .1f);

		GameObject dust_particle = GameManager.Instance.m_dust_pool.getObject();
		float scale = m_min_particle_scale + UnityEngine.Random.value * (m_max_particle_scale - m_min_particle_scale);
		dust_particle.transform.position = new Vector3(
		transform.position.x + transform.localScale.x / 2,
		transform.position.y + transform.localScale.y / 4,
		transform.position.z);
		dust_particle.SetActive(true);
		dust_particle.transform.localRotation = Quaternion.AngleAxis(-90, Vector3.forward);
		dust_particle.transform.localScale = new Vector3(scale, scale, 1);
		dust_particle = GameManager.Instance.m_dust_pool.getObject();
		dust_particle.transform.position = new Vector3(
		transform.position.x - transform.localScale.x / 2,
		transform.position.y + transform.localScale.y / 4,
		transform.position.z);
		dust_particle.SetActive(true);
		dust_particle.transform.localRotation = Quaternion.AngleAxis(90, Vector3.forward);
		dust_particle.transform.localScale = new Vector3(scale, scale, 1);
	}

	protected override void OnCollisionEnter2D(Collision2D other)
	{
		foreach (ContactPoint2D c in other.contacts)
		{
			if (Vector2.Dot(c.normal, Vector2.up) < -0.6)
			{
				m_player_touches++;

				if (m_player_touches >= m_touches_to_drop_scarab && m_scarab != null)
				{
					m_scarab.detachFromPlatform();
				}
				else if (m_scarab != null)
				{
					m_scarab.jiggle(m_touches_to_drop_scarab - m_player_touches);
				}

				if (!m_used)
				{
					GameManager.Instance.increasePoints();
					m_moving = false;
					m_used = true;
					// m_moving was just cleared, so this always starts the retraction.
					m_retracting = !m_moving;
					if (m_dark_gear != null && m_dark_gear.activeSelf)
					{
						m_dark_gear.GetComponent<Animator>().SetBool(ANIMATOR_GEAR_IDLE, true);
					}
					if (m_light_gear != null && m_light_gear.activeSelf)
					{
						m_light_gear.GetComponent<Animator>().SetBool(ANIMATOR_GEAR_IDLE, true);
					}
				}
				break;
			}
		}
	}

	public override void setWidth(float width)
	{
		base.setWidth(width);
		m_roof_obj.transform.localScale = new Vector3(width, m_roof_obj.transform.localScale.y, m_roof_obj.transform.localScale.z);
		m_roof_obj.GetComponent<BorderedSpriteClipRenderer>().regenerate();
		if (m_roof_dark_gear != null)
		{
			// Roof gears take the inverse of the platform's world scale, which undoes the width
			// stretch.
			m_roof_dark_gear.transform.localScale = new Vector3(1 / transform.lossyScale.x, 1 / transform.lossyScale.y, 1 / transform.lossyScale.z);
		}
		if (m_roof_light_gear != null)
		{
			m_roof_light_gear.transform.localScale = new Vector3(1 / transform.lossyScale.x, 1 / transform.lossyScale.y, 1 / transform.lossyScale.z);
		}
	}

	public override void setYPosition(float y_offset)
	{
		base.setYPosition(y_offset + 0.5f);
		// With m_dir up and offsets of ±0.75, a y_offset of 0 gives a roof range of 5.25 to 6.75.
		// The roof starts at 6 minus the random offset the base applied, which keeps it inside
		// that range.
		m_adjusted_roof_min_offset = -m_max_offset + (y_offset + 4.5f + m_max_offset * 2) * Mathf.Abs(m_dir.y);
		m_adjusted_roof_max_offset = -m_min_offset + (y_offset + 4.5f + m_max_offset * 2) * Mathf.Abs(m_dir.y);
		m_roof_obj.transform.localPosition = new Vector2(0, 4.5f + y_offset + m_max_offset * 2 - (transform.localPosition.y - (y_offset + 0.5f)));
		// The roof starts out moving opposite to the platform.
		m_roof_anim_dir = m_anim_dir * -1;
		if (m_roof_dark_gear != null)
		{
			m_roof_dark_gear.SetActive(m_moving);
			if (m_roof_dark_gear.activeSelf)
			{
				m_roof_dark_gear.GetComponent<Animator>().SetBool(ANIMATOR_GEAR_RESET, true);
				m_roof_dark_gear.GetComponent<Animator>().SetInteger(ANIMATOR_GEAR_DIRECTION, m_roof_anim_dir == m_dir ? -1 : 1);
			}
		}
		if (m_roof_light_gear != null)
		{
			m_roof_light_gear.SetActive(m_moving);
			if (m_roof_light_gear.activeSelf)
			{
				m_roof_light_gear.GetComponent<Animator>().SetBool(ANIMATOR_GEAR_RESET, true);
				m_roof_light_gear.GetComponent<Animator>().SetInteger(ANIMATOR_GEAR_DIRECTION, m_roof_anim_dir == m_dir ? -1 : 1);
			}
		}
	}

	public override void setMoving(bool is_moving)
	{
		// The argument is ignored. The roof cycle always runs, any retraction is cancelled and a
		// pending impact pause is cleared.
		base.setMoving(true);
		m_retracting = !m_moving;
		m_impact_timer = 0;
	}

	public override void OnGameResume()
	{

	}
}
