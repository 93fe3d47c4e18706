/*
 * Platform the player can pass through from below. Each frame, Update turns its collider off and
 * dims its sprite while the player's bottom is below the platform's top and the player is
 * horizontally over it; otherwise both are turned back on. Registered listeners are told of
 * collisions that strike the platform's underside.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassthroughPlatform : MonoBehaviour {
    public PlayerController m_player;
    SpriteRenderer m_sprite_renderer;
    
    public List<IPassthroughPlatformListener> m_listeners = new List<IPassthroughPlatformListener>();

	void Start () {
        m_player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        m_sprite_renderer = GetComponentInChildren<SpriteRenderer>();
	}

    // Update is called once per frame
    void Update () 
	{
        // The player's bottom is its position minus half its renderer height, and the platform's
        // top is its position plus half its height.
        if (m_player.gameObject.transform.position.y - m_player.gameObject.renderer.bounds.extents.y < transform.position.y + renderer.bounds.extents.y)
        {
            // The 0.4 margin widens the pass-through zone beyond the platform's half-width on each
            // side.
            if (System.Math.Abs(transform.position.x - m_player.gameObject.transform.position.x) < renderer.bounds.extents.x + 0.4)
            {
                collider2D.enabled = false;

                m_sprite_renderer.color = new Color(0, 0, 0, 0.3f);
            }
            else
            {
                collider2D.enabled = true;
                m_sprite_renderer.color = new Color(0, 0, 0, 1);
            }
        }
        else
        {
            collider2D.enabled = true;
            m_sprite_renderer.color = new Color(0, 0, 0, 1);
        }
	}

    protected virtual void OnCollisionEnter2D(Collision2D other)
    {
        foreach(ContactPoint2D point in other.contacts)
        {
            // A dot product below -0.6 means the contact normal points mostly downward; the break
            // notifies listeners once per collision even when several contacts qualify.
            if(Vector2.Dot(point.normal, Vector2.up) < -0.6)
            {
                foreach (IPassthroughPlatformListener listener in m_listeners)
                {
                    listener.onPassthroughCollision(other);
                }

                break;
            }
        }
    }

    public void addListener(IPassthroughPlatformListener listener)
    {
        m_listeners.Add(listener);
    }
}
