/*
 * Base behaviour for pooled platforms that ping-pong along m_dir, register landings from above,
 * and release a scarab after enough landings. The value of m_moving when setYPosition runs decides
 * whether the platform gets a random start offset and visible gears. Update moves the platform and
 * mirrors any overshoot at either bound, and while resetting it lerps the platform toward a
 * target. Start subscribes OnGameResume to the game manager's resume event, which recentres a used
 * platform over 0.5 s before delayPlatformSnap places it exactly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlatformController : BouncePoolableChild
{
	public float m_speed = 1;
	public float m_min_offset = -0.75f;
	public float m_max_offset = 0.75f;

	

	protected Vector2 m_dir = Vector2.up;
	public bool m_moving;
	protected float m_adjusted_min_offset;
	protected float m_adjusted_max_offset;
	protected int m_player_touches;
	public int m_touches_to_drop_scarab = 3; // Number of times the player needs to step on this platform before removing the scarab

	protected ForegroundScarab m_scarab;

	protected Vector2 m_anim_dir = Vector2.up;

	public bool m_used;

	protected bool m_resetting;
	protected float m_reset_time;
	protected Vector3 m_resetting_start;
	protected Vector3 m_resetting_target;

	public GameObject m_light_gear;
	public GameObject m_dark_gear;

	protected const string ANIMATOR_GEAR_DIRECTION = "direction";
	protected const string ANIMATOR_GEAR_IDLE = "idle";
	protected const string ANIMATOR_GEAR_RESET = "reset";


	public void Start()
	{
		GameManager.Instance.m_resume_event += OnGameResume;
	}

	public override void setup()
	{
		m_dir = Vector2.up;
		m_player_touches = 0;
		m_used = false;
	}



	public override void remove()
	{
		// Removing the platform also removes its scarab.
		if (m_scarab != null)
			m_scarab.remove();
		base.remove();
	}



	protected virtual void Update()
	{
		if (m_moving)
		{
			Vector2 position = transform.localPosition;
			position += m_anim_dir * m_speed * Time.deltaTime;
			// The platform bounces between the adjusted bounds: with a max of 3.75 and a step that
			// reaches 3.8, it ends at 3.7 and heads back.
			if (Vector2.Dot(position, m_dir) > m_adjusted_max_offset)
			{
				m_anim_dir *= -1;
				position += (Vector2.Dot(position, m_dir) - m_adjusted_max_offset) * 2 * m_anim_dir;
				if (m_dark_gear != null)
				{
					m_dark_gear.GetComponent<Animator>().SetInteger(ANIMATOR_GEAR_DIRECTION, 1);
				}
				if (m_light_gear != null)
				{
					m_light_gear.GetComponent<Animator>().SetInteger(ANIMATOR_GEAR_DIRECTION, 1);
				}
			}
			else if (Vector2.Dot(position, m_dir) < m_adjusted_min_offset)
			{
				m_anim_dir *= -1;
				position += (m_adjusted_min_offset - Vector2.Dot(position, m_dir)) * 2 * m_anim_dir;
				if (m_dark_gear != null)
				{
					m_dark_gear.GetComponent<Animator>().SetInteger(ANIMATOR_GEAR_DIRECTION, -1);
				}
				if (m_light_gear != null)
				{
					m_light_gear.GetComponent<Animator>().SetInteger(ANIMATOR_GEAR_DIRECTION, -1);
				}
			}
			transform.localPosition = position;
		}
		if (m_resetting)
		{
			m_reset_time += Time.deltaTime;
			// Lerp clamps t, so after 0.5 s the platform stays on the target until the snap
			// coroutine clears m_resetting.
			transform.position = Vector3.Lerp(m_resetting_start, m_resetting_target, m_reset_time / 0.5f);
		}
	}

	protected virtual void OnCollisionEnter2D(Collision2D other)
	{
		foreach (ContactPoint2D c in other.contacts)
		{
			if (Vector2.Dot(c.normal, Vector2.up) < -0.6)
			{
				m_player_touches++;
				// Landing number m_touches_to_drop_scarab releases the scarab. Earlier landings
				// jiggle it with the number of landings still needed and advance the tutorial,
				// which records the first scarab seen.
				if (m_player_touches >= m_touches_to_drop_scarab && m_scarab != null)
				{
					m_scarab.detachFromPlatform();
				}
				else if (m_scarab != null)
				{
					m_scarab.jiggle(m_touches_to_drop_scarab - m_player_touches);
					if(GameManager.Instance.GetComponent<TutorialController>().m_first_scarab==null && m_scarab != null)
					{
						GameManager.Instance.GetComponent<TutorialController>().m_first_scarab = m_scarab.gameObject;
					}
					GameManager.Instance.GetComponent<TutorialController>().showNextTutorial();
				}

				// Only the first landing scores. It also stops the platform and idles any active
				// gears.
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

	public virtual void setWidth(float width)
	{
		transform.localScale = new Vector3(width, transform.localScale.y, transform.localScale.z);
		GetComponent<BorderedSpriteClipRenderer>().regenerate();
		if (m_dark_gear != null)
		{
			// Gears take the inverse of the platform's world scale, which undoes the width
			// stretch.
			m_dark_gear.transform.localScale = new Vector3(1 / transform.lossyScale.x, 1 / transform.lossyScale.y, 1 / transform.lossyScale.z);
		}
		if (m_light_gear != null)
		{
			m_light_gear.transform.localScale = new Vector3(1 / transform.lossyScale.x, 1 / transform.lossyScale.y, 1 / transform.lossyScale.z);
		}
	}

	public virtual void setYPosition(float y_offset)
	{
		// y_offset shifts the range only through the vertical part of m_dir: min -0.75, max 0.75
		// and a y_offset of 3 give 2.25 to 3.75.
		m_adjusted_min_offset = m_min_offset + y_offset * Mathf.Abs(m_dir.y);
		m_adjusted_max_offset = m_max_offset + y_offset * Mathf.Abs(m_dir.y);
		// A moving platform starts at a random point in its range, and a still one sits at
		// y_offset.
		transform.localPosition = new Vector2(transform.localPosition.x, y_offset) + m_dir * (m_moving ? m_min_offset + UnityEngine.Random.value * (m_max_offset - m_min_offset) : 0);
		// Range(0, 2) returns 0 or 1, so the direction is either m_dir or its opposite.
		m_anim_dir = m_dir * (1 - 2 * UnityEngine.Random.Range(0, 2));
		if (m_dark_gear != null)
		{
			m_dark_gear.SetActive(m_moving);
			if (m_dark_gear.activeSelf)
			{
				m_dark_gear.GetComponent<Animator>().SetBool(ANIMATOR_GEAR_RESET, true);
				// Gear direction is -1 while the platform moves along m_dir and 1 while it moves
				// against it.
				m_dark_gear.GetComponent<Animator>().SetInteger(ANIMATOR_GEAR_DIRECTION, m_anim_dir == m_dir ? -1 : 1);
			}
		}
		if (m_light_gear != null)
		{
			m_light_gear.SetActive(m_moving);
			if (m_light_gear.activeSelf)
			{
				m_light_gear.GetComponent<Animator>().SetBool(ANIMATOR_GEAR_RESET, true);
				m_light_gear.GetComponent<Animator>().SetInteger(ANIMATOR_GEAR_DIRECTION, m_anim_dir == m_dir ? -1 : 1);
			}
		}
		if (m_scarab != null)
		{
			m_scarab.adjustScale();
		}
	}

	public virtual void setMoving(bool is_moving)
	{
		m_moving = is_moving;
	}

	public virtual void setScarab(ForegroundScarab scarab)
	{
		m_scarab = scarab;
	}

	public override void addRenderers(List<Renderer> renderer_list)
	{
		renderer_list.AddRange(GetComponent<BorderedSpriteClipRenderer>().getRenderers());
	}

	protected IEnumerator delayPlatformSnap(float delay)
	{
		yield return new WaitForSeconds(delay);
		// Ends the reset and places the platform exactly on its target once the delay has passed.
		m_resetting = false;
		transform.position = m_resetting_target;
	}

	public virtual void OnGameResume()
	{
		if (gameObject.activeInHierarchy)
		{
			if (m_used)
			{
				m_resetting = true;
				m_resetting_start = transform.position;
				// The target is the middle of the adjusted range in the parent's space: 3 for the
				// 2.25 to 3.75 example.
				m_resetting_target = transform.parent.TransformPoint(new Vector3(transform.localPosition.x, m_adjusted_min_offset + 0.5f*(m_adjusted_max_offset - m_adjusted_min_offset), transform.localPosition.z));
				m_reset_time = 0;
				StartCoroutine(delayPlatformSnap(0.5f));
			}
		}
	}
}
