/*
 * Makes a platform sink each time the player lands on it from above. A landing resets
 * m_action_time to 0. Update then lowers the platform, the touching player and any scarab by
 * m_shrink_rate over m_shrink_time, and further landings are ignored until m_action_time reaches
 * m_shrink_cooldown_time. Each of the first few landings raises the sink rate, and the first
 * records the start position that OnGameResume restores. Landings also drive scarab detaching,
 * points and gear animation.
 */
using UnityEngine;

public class ShrinkingPlatformController : PlatformController
{
    public float m_base_shrink_rate;
    public int m_max_growth;
    public float m_growth_multiplier;
    public float m_shrink_time;
    public float m_shrink_cooldown_time;

    private float m_shrink_rate;
    /// <summary>
    /// Time since the last landing; values at or above the cooldown mean the platform is idle.
    /// </summary>
    private float m_action_time;

    /// <summary>
    /// Vector3.zero means no start position has been recorded yet, both at landing and on resume.
    /// </summary>
    private Vector3 m_starting_position;
    private int m_growth;

    private PlayerController m_player;
    private bool m_player_touching;

    /// <summary>
    /// False from a landing until the cooldown has elapsed.
    /// </summary>
    private bool m_can_fall;

    /// <summary>
    /// These are defaults; in Unity, serialized inspector values replace the public ones when the
    /// object is loaded.
    /// </summary>
    public ShrinkingPlatformController()
    {
        m_base_shrink_rate = 0.1f;
        m_max_growth = 3;
        m_growth_multiplier = 1.5f;
        m_shrink_time = 0.1f;
        m_shrink_cooldown_time = 0.5f;

        m_starting_position = Vector3.zero;
        m_growth = 1;

        m_can_fall = true;
    }

    public override void setup()
    {
        base.setup();
        m_starting_position = Vector3.zero;
        m_growth = 1;
        m_shrink_rate = m_base_shrink_rate;
        // Starting the timer past the cooldown puts the platform in the idle state, so the first
        // landing is accepted.
        m_action_time = m_shrink_time + m_shrink_cooldown_time;
        m_player_touching = false;
    }

    protected override void Update()
    {
        base.Update();

        // With the defaults (0.1 shrink, 0.5 cooldown) the timer runs as follows: below 0.1 the
        // platform sinks, from 0.1 to 0.5 it waits, and from 0.5 on it accepts landings again.
        if (m_action_time >= m_shrink_cooldown_time)
        {
            m_can_fall = true;
        }
        else if (m_action_time < m_shrink_time)
        {
            // Clamps the last step so the total drop is exactly m_shrink_rate: frames of 0.04 s
            // give fractions 0.4, 0.4, then 0.02/0.1 = 0.2.
            float adjustment = (m_action_time + Time.deltaTime > m_shrink_time) ? (m_shrink_time - m_action_time) : Time.deltaTime;
            adjustment /= m_shrink_time;

            m_action_time += Time.deltaTime;
            this.rigidbody2D.position += Vector2.up * m_shrink_rate * adjustment * -1;
            if (m_player != null && m_player_touching)
            {
                // The player is carried down only while still touching the platform.
                m_player.rigidbody2D.position += Vector2.up * m_shrink_rate * adjustment * -1;
            }
            if (m_scarab != null)
            {
                m_scarab.transform.position += Vector3.up * m_shrink_rate * adjustment * -1;
            }
        }
        else
        {
            m_action_time += Time.deltaTime;
        }

        // During a base-class reset, on frames where m_reset_time is still 0, the player is
        // shifted by the full distance the platform moves back to its start.
        if (m_resetting && m_reset_time == 0)
        {
            m_player.transform.position += (m_resetting_target - m_resetting_start);
        }
	}

    protected override void OnCollisionEnter2D(Collision2D other)
    {
        foreach (ContactPoint2D contact in other.contacts)
        {
            // Reassigned for every contact, so a collision with a non-player object sets it to
            // null.
            m_player = other.gameObject.GetComponent<PlayerController>();

            // A dot product below -0.6 means the contact normal points mostly downward; only a
            // player landing while m_can_fall is true counts.
            if (Vector2.Dot(contact.normal, Vector2.up) < -0.6 && m_player != null && m_can_fall)
            {
                m_player_touching = true;

                // Only the first landing after setup records the start position.
                if (m_starting_position == Vector3.zero)
                    m_starting_position = this.transform.position;
                ShakeyCam.Instance.shake(m_shrink_time, 0.03f);                    
                m_action_time = 0;
                m_can_fall = false;

                // With the defaults the rate becomes 0.15, 0.225, then 0.3375 over the first three
                // landings; m_growth then reaches 4 and the rate stays at 0.3375.
                if (m_growth <= m_max_growth)
                {
                    m_shrink_rate *= m_growth_multiplier;
                    m_growth++;
                }

                m_player_touches++;
                // The scarab detaches once touches reach the threshold; before that, jiggle gets
                // the number of touches still needed.
                if (m_player_touches >= m_touches_to_drop_scarab && m_scarab != null)
                {
                    m_scarab.detachFromPlatform();
                }
                else if (m_scarab != null)
                {
                    m_scarab.jiggle(m_touches_to_drop_scarab - m_player_touches);
                }

                // Points and gear idling happen only on the first landing.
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

                // Break so that one collision counts as at most one landing.
                break;
            }
        }
    }

    protected void OnCollisionExit2D(Collision2D other)
    {
        foreach (ContactPoint2D contact in other.contacts)
        {
            // Takes effect only while m_can_fall is true, that is after the cooldown; it then
            // stops carrying the player and sets the timer back to idle.
            if (Vector2.Dot(contact.normal, Vector2.up) < -0.6 && other.gameObject.GetComponent<PlayerController>() != null && m_can_fall)
            {
                m_player_touching = false;
                m_action_time = m_shrink_time + m_shrink_cooldown_time;
                break;
            }
        }
    }

    public override void OnGameResume()
    {
        // Resets only a platform that is active, has met a player and has a recorded start
        // position.
        if (this.gameObject.activeInHierarchy && m_player != null && m_starting_position != Vector3.zero)
        {
            m_resetting = true;
            m_resetting_start = this.transform.position;
            m_resetting_target = m_starting_position;
            m_reset_time = 0;

            // Growth, rate and timer go back to their setup values, so after resuming the platform
            // sinks at the base rate again.
            m_growth = 1;
            m_shrink_rate = m_base_shrink_rate;
            m_action_time = m_shrink_time + m_shrink_cooldown_time;
            m_player_touching = false;

            // delayPlatformSnap comes from the base class and is started with a 0.5 argument.
            StartCoroutine(delayPlatformSnap(0.5f));
        }
    }
}
