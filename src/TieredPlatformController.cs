/*
 * A two-level platform: the main body sits 0.5 below the spawn height, and a separate tier object
 * with a PassthroughPlatform sits 2 above it in local space. Landing on the body from above, or
 * the tier reporting a collision through the listener callback, awards points once and marks both
 * levels used. setup clears both flags for reuse.
 */
using UnityEngine;

public class TieredPlatformController : PlatformController, IPassthroughPlatformListener
{
    public GameObject m_tier_obj;

    private bool m_tier_used;

    public TieredPlatformController()
    {

    }

    private void Awake()
    {
        // Registers in Awake so that the tier reports collisions from the start; m_tier_obj must
        // carry a PassthroughPlatform.
        m_tier_obj.GetComponent<PassthroughPlatform>().addListener(this);
    }

    public override void setup()
    {
        m_dir = Vector3.up;
        m_used = false;
        m_tier_used = false;
    }

    protected override void Update()
    {
        if (!m_tier_used)
        {
        }
    }

    protected override void OnCollisionEnter2D(Collision2D other)
    {
        // Once used, further landings award nothing.
        if(m_used)
        {
            return;
        }

        foreach (ContactPoint2D contact in other.contacts)
        {
            if (Vector2.Dot(contact.normal, Vector2.up) < -0.6)
            {
                // Both flags are set together, so the passthrough callback also stops awarding
                // points.
                m_tier_used = true;
                m_moving = false;
                m_used = true;
                break;
            }
        }

        if(m_used)
        {
            GameManager.Instance.increasePoints();
        }
    }

    public override void setWidth(float width)
    {
        base.setWidth(width);

        m_tier_obj.transform.localScale = new Vector3(width, m_tier_obj.transform.localScale.y, m_tier_obj.transform.localScale.z);
        // Regenerated after scaling so its sprite matches the new width.
        m_tier_obj.GetComponent<BorderedSpriteClipRenderer>().regenerate();
    }

    public override void setYPosition(float y_offset)
    {
        // An offset of 1.0 puts the body at 0.5 and the tier at local y 3.0.
        base.setYPosition(y_offset - 0.5f);
        m_tier_obj.transform.localPosition = new Vector2(0, y_offset + 2);
    }

    public void onPassthroughCollision(Collision2D other)
    {
        // Whichever level is touched first awards the points; the other then does nothing.
        if(m_tier_used)
        {
            return;
        }

        GameManager.Instance.increasePoints();

        m_tier_used = true;
        m_moving = false;
        m_used = true;
    }

    public override void OnGameResume()
    {
        // nothing to do here
    }
}
