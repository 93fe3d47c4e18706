/*
 * Base class for sprite buttons. On mouse-down a button sinks and shows its pressed sprite. On
 * mouse-up it springs back and runs the subclass's onClick. setLocked holds a button in the
 * pressed pose and ignores clicks.
 */
using UnityEngine;

public abstract class MenuButton : MonoBehaviour
{
    /// <summary>
    /// Subtracted on press and added back on release, so each bumpDown needs a matching bumpUp to
    /// keep the resting position.
    /// </summary>
    private Vector3 BUMP_AMOUNT = new Vector3(-0.02f, 0.03f, 0.0f);

    public GameManager m_manager;
    public Sprite m_up;
    public Sprite m_down;

    protected bool m_locked = false;
    protected SpriteRenderer m_sprite_renderer;

    protected abstract void onClick();

    protected virtual void OnMouseDown()
    {
        if (!m_locked)
        {
            bumpDown();
            m_sprite_renderer.sprite = m_down;
        }
    }

    protected virtual void OnMouseUp()
    {
        if (!m_locked)
        {
            bumpUp();
            m_sprite_renderer.sprite = m_up;
            onClick();
        }
    }

    protected virtual void Start()
    {
        m_sprite_renderer = renderer as SpriteRenderer;
        if (m_down != null)
        {
            m_sprite_renderer.sprite = m_up;
        }
    }

    protected void bumpDown()
    {
        transform.position -= BUMP_AMOUNT;
    }

    protected void bumpUp()
    {
        transform.position += BUMP_AMOUNT;
    }

    public void setLocked(bool locked)
    {
        // Only an actual change of lock state moves the button, so repeating the same flag leaves
        // position and sprite untouched.
        if (!locked && m_locked)
        {
            bumpUp();
            m_sprite_renderer.sprite = m_up;
        }
        if (locked && !m_locked)
        {
            bumpDown();
            m_sprite_renderer.sprite = m_down;
        }
        m_locked = locked;
    }
}
