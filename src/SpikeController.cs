/*
 * A spike hazard that kills the player on contact. While m_spawn_fireball is set, it repeats a
 * timed cycle: a warning bubble appears at the spike's top, and after m_warning_time a fireball
 * launches toward the stored platform height. After m_spawn_cooldown more the cycle restarts.
 * setup clears the timer and flags for pooled reuse, and a game resume turns fireballs off for
 * active spikes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpikeController : BouncePoolableChild
{
    public float m_width_multiplier = 1.0f;

    public bool m_spawn_fireball = true;
    public float m_warning_time = 0.5f;
    /// <summary>
    /// One fireball cycle lasts m_warning_time + m_spawn_cooldown, 2.2 s by default.
    /// </summary>
    public float m_spawn_cooldown = 1.7f;

    public float m_min_bubble_scale = 0.8f;
    public float m_max_bubble_scale = 1.2f;

    /// <summary>
    /// Set by PoolableMapObjectController.generate to the spawn offset plus 2, and handed to each
    /// fireball as its target height.
    /// </summary>
    private float m_platform_height;
    private bool m_launched_fireball;
    private bool m_spawned_warning;
    private float m_time;

    public override void setup()
    {
        m_time = 0.0f;
        m_launched_fireball = false;
        m_spawned_warning = false;
    }

    public void Start()
    {
        GameManager.Instance.m_resume_event += OnGameResume;
    }

    public void Update()
    {
        if (m_spawn_fireball)
        {
            // Runs on the first frame of a cycle, while m_time is still near 0.
            if (m_time <= m_warning_time && !m_spawned_warning)
            {
                GameObject bubble = GameManager.Instance.m_fire_bubble_pool.getObject();
                // The bubble sits 0.05 above the top of the spike, which is half its y scale above
                // its centre.
                bubble.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + this.transform.localScale.y / 2 + 0.05f, this.transform.position.z);
                bubble.SetActive(true);

                // A uniform scale between 0.8 and 1.2 by default.
                float scale = m_min_bubble_scale + Random.value * (m_max_bubble_scale - m_min_bubble_scale);
                bubble.transform.localScale = new Vector3(scale, scale, 1);
                m_spawned_warning = true;
            }
            else if (m_time >= m_warning_time && !m_launched_fireball)
            {
                GameObject fireball = GameManager.Instance.m_fireball_pool.getObject();
                fireball.transform.position = this.transform.position;
                fireball.GetComponent<FireballController>().setTargetHeight(m_platform_height);

                fireball.SetActive(true);
                m_launched_fireball = true;
            }

            m_time += Time.deltaTime;

            if (m_time > (m_warning_time + m_spawn_cooldown))
            {
                // Subtracting rather than zeroing keeps the overshoot: m_time 2.23 becomes 0.03,
                // so the period stays 2.2 s.
                m_time -= (m_warning_time + m_spawn_cooldown);
                m_launched_fireball = false;
                m_spawned_warning = false;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The isTrigger check means only the player's solid collider counts.
        if (other.tag == "Player" && !other.isTrigger)
        {
            other.GetComponent<PlayerController>().die(PlayerController.DeathSource.BURN);
        }
    }

    public virtual void setWidth(float width)
    {
        // Only x is scaled, by the multiplier, so spikes can be sized relative to the platform
        // width.
        this.transform.localScale = new Vector3(width * m_width_multiplier, this.transform.localScale.y, this.transform.localScale.z);
    }

    public virtual void setPlatformHeight(float height)
    {
        m_platform_height = height;
    }

    public override void addRenderers(List<Renderer> renderer_list)
    {
        renderer_list.Add(this.renderer);
    }

    public void OnGameResume()
    {
        // Only spikes active at the moment of resuming stop launching fireballs.
        if (this.gameObject.activeInHierarchy)
        {
            m_spawn_fireball = false;
        }
    }
}
