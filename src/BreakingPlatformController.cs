/*
 * A platform that cracks each time something lands on it from above and crumbles after
 * m_touches_allowed landings. OnCollisionEnter2D counts a landing, spawns dust and switches to the
 * breaking material. OnCollisionExit2D plays a crack sound or, once the count is reached, a
 * crumble sound, and sets m_to_delete, which LateUpdate turns into deactivation. On game resume a
 * crumbled platform is reactivated and rises back into place, and setWidth restores the normal
 * material when the platform is reused.
 */
using UnityEngine;

public class BreakingPlatformController : PlatformController
{
	public int m_touches_allowed = 3; // Number of touches before breaking
	public float m_max_particle_scale = 1.2f;
	public float m_min_particle_scale = 0.8f;

	/// <summary>
	/// Dust counts are indexed by landings remaining, so index 0 is the final break.
	/// </summary>
	private int[] m_particle_count = { 10, 7, 4, 3 };
	public Material m_normal_material;
	public Material m_breaking_material;

	private bool m_to_delete;

	private int m_touches;

	public AudioClip m_cracking_clip;
	public AudioClip m_crumbling_clip;



	public override void setup()
	{
		base.setup();
		gameObject.SetActive(true);
		m_touches = 0;
		m_to_delete = false;
	}

	protected override void Update()
	{
		base.Update();
		if (m_resetting)
		{
			m_reset_time += Time.deltaTime;
			transform.position = Vector3.Lerp(m_resetting_start, m_resetting_target, m_reset_time / 0.5f);
		}
	}

	protected override void OnCollisionEnter2D(Collision2D other)
	{
		foreach (ContactPoint2D c in other.contacts)
		{
			// Only contacts whose normal is within about 53 degrees of straight down count as a
			// landing, and the break below makes one collision count once.
			if (Vector2.Dot(c.normal, Vector2.up) < -0.6)
			{
				m_touches++;

				spawnParticles();
				GetComponent<BorderedSpriteClipRenderer>().setMaterial(m_breaking_material);
				// Jiggle scarab if the platform will be broken soon
				if (m_touches < m_touches_allowed && m_scarab != null)
				{
					m_scarab.jiggle(m_touches_allowed - m_touches);
				}

				if (!m_used)
				{
					GameManager.Instance.increasePoints();
					m_moving = false;
					m_used = true;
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

	protected void OnCollisionExit2D(Collision2D other)
	{
		if (m_touches >= m_touches_allowed)
		{
			SFXPlayerSingleton.Instance.PlayOneShot(m_crumbling_clip, Random.Range(.5f, .75f));
			m_to_delete = true;
			// If the scarab hasn't fallen by the time the platform crumbles, it will plummet as well
			if (m_scarab != null)
			{
				m_scarab.detachFromPlatform();
			}
		}
		else
		{
			SFXPlayerSingleton.Instance.PlayOneShot(m_cracking_clip, Random.Range(.5f, .75f));
		}
	}

	private void spawnParticles()
	{
		// With 3 allowed, landings 1, 2 and 3 use indices 2, 1 and 0, which gives 4, 7 and 10
		// particles and shakes of about 0.107, 0.15 and 0.193.
		if (m_touches_allowed - m_touches < m_particle_count.Length)
		{
			ShakeyCam.Instance.shake(.05f + (m_particle_count[m_touches_allowed - m_touches] / 70.0f), .05f);
			for (int i = 0; i < m_particle_count[m_touches_allowed - m_touches]; i++)
			{
				GameObject dust_particle = GameManager.Instance.m_dust_pool.getObject();
				dust_particle.transform.position = new Vector3(
				transform.position.x + (UnityEngine.Random.value - 0.5f) * transform.localScale.x / 2,
				transform.position.y + UnityEngine.Random.value * transform.localScale.y / 4,
				transform.position.z);
				dust_particle.SetActive(true);
				float scale = m_min_particle_scale + UnityEngine.Random.value * (m_max_particle_scale - m_min_particle_scale);
				dust_particle.transform.localScale = new Vector3(scale, scale, 1);
			}
		}
	}

	void LateUpdate()
	{
		// Deactivation waits for LateUpdate instead of happening inside the collision callback.
		if (m_to_delete)
		{
			gameObject.SetActive(false);
			m_to_delete = false;
		}
	}

	public override void OnGameResume()
	{
		// Only a crumbled, inactive platform is brought back. It starts 2 units lower, is lerped
		// up over 0.5 s and is then snapped by delayPlatformSnap. The base recentring is not
		// called.
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			if (gameObject.activeInHierarchy)
			{
				m_resetting = true;
				m_resetting_start = transform.position + Vector3.down * 2;
				m_resetting_target = transform.position;
				m_reset_time = 0;
				transform.position += Vector3.down * 2;
				StartCoroutine(delayPlatformSnap(0.5f));
			}
		}
		m_touches = 0;


	}

	public override void setWidth(float width)
	{
		base.setWidth(width);
		GetComponent<BorderedSpriteClipRenderer>().setMaterial(m_normal_material);
	}
}
