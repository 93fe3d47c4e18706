/*
 * Pooled scarab that rides on a platform until it is detached, then falls with gravity and a
 * random spin. It is consumed when it drops below the screen or lands in a spikes trigger.
 * attachToPlatform and detachFromPlatform keep the scarab's m_platform link and the platform's own
 * reference in step, and jiggle queues a short wobble while attached. Consuming raises the
 * GameManager multiplier, shows the combo popup and removes the scarab after a short delay, with
 * m_dying making that happen once. Update also fades the lit overlay by screen height.
 */
using UnityEngine;
using System.Collections;

public class ForegroundScarab : BouncePoolableObject 
{
    private PlatformController m_platform;

    public SpriteRenderer m_normal_sprite;
    public SpriteRenderer m_lit_sprite;
    public SpriteRenderer m_outline_sprite;

    public float m_jiggle_intensity = 0.05f;
    private float m_jiggle_time = 0;
    private bool m_dying = false;
    public bool IsDying
    {
        get { return m_dying; }
    }

    public AudioClip m_scarab_drop_sound;

    public override void Awake()
    {
        base.Awake();

        m_platform = null;
    }

    public override void setup()
    {
        base.setup();

        // Gravity stays off while attached so the scarab follows the platform instead of falling.
        rigidbody2D.gravityScale = 0;
        transform.localRotation = Quaternion.AngleAxis(0f, Vector3.forward);
        m_jiggle_time = 0;
        m_dying = false;
        m_outline_sprite.gameObject.SetActive(false);
    }

    public void attachToPlatform(PlatformController platform)
    {
        if (m_platform == null)
        {
            transform.SetParent(platform.transform);
            // Dividing by twice the platform's x scale keeps the sideways offset constant in world
            // units, e.g. a scale of 2 gives a local x of 0.021875.
            transform.localPosition = new Vector3(0.0875f / (platform.transform.localScale.x * 2),  0.2f, 0);
            platform.setScarab(this);
            m_platform = platform;
        }
    }

    public void adjustScale()
    {
        // Inverting the parent's world scale gives the scarab an effective scale of 1, whatever
        // platform it sits on.
        transform.localScale = new Vector3(1.0f / transform.parent.transform.lossyScale.x, 1.0f / transform.parent.transform.lossyScale.y, 1.0f / transform.parent.transform.lossyScale.z);
        gameObject.SetActive(true);
    }

    public void detachFromPlatform()
    {
        if (m_platform != null)
        {
            GameManager.Instance.m_google_analytics.LogEvent("Gameplay", "Scarab Detached", "Score at Detach", GameManager.Instance.Score);

            transform.SetParent(null, true);
            rigidbody2D.gravityScale = 1;
            // Random.Range with ints returns 0 or 1, so the sign is +1 or -1 and the torque
            // magnitude runs from 12 to 20.
            rigidbody2D.AddTorque((12 + Random.value * 8) * (1-2*Random.Range(0,2)));
            m_platform.setScarab(null);
            m_platform = null;
            m_jiggle_time = 0;

            var text = GameManager.Instance.m_gem_text_pool.getObject().GetComponent<BounceTextParticle>();
            text.transform.position = transform.position;
            text.text = string.Format("{0}", 1);
            text.gameObject.SetActive(true);
            text.m_combo_text.gameObject.SetActive(false);
            text.m_text_object.color = new Color(1, 1, 0xAA / 255f);
        }
    }

    public void jiggle(int touches = 3)
    {
        if (m_platform != null)
        {
            // Each call adds 0.32 seconds, so repeated jiggles extend the wobble.
            m_jiggle_time += 0.32f;

            var text = GameManager.Instance.m_gem_text_pool.getObject().GetComponent<BounceTextParticle>();
            text.transform.position = transform.position;
            // The popup shows touches + 1, e.g. 4 for the default of 3.
            text.text = string.Format("{0}", touches + 1);
            text.gameObject.SetActive(true);
            text.m_combo_text.gameObject.SetActive(false);
            text.m_text_object.color = new Color(1, 1, 0xAA / 255f);
        }
    }

    void consume()
    {
        if (!m_dying)
        {
            SFXPlayerSingleton.Instance.PlayOneShot(m_scarab_drop_sound, 0.8f);
            
            GameManager.Instance.increaseMultiplier();
            
            var text = GameManager.Instance.m_gem_text_pool.getObject().GetComponent<BounceTextParticle>();
            text.transform.position = transform.position;
            text.text = string.Format("x{0}", GameManager.Instance.Combo);
            text.gameObject.SetActive(true);
            text.m_combo_text.gameObject.SetActive(true);

            // m_dying is set in the same call, so the delayed remove is scheduled only once.
            StartCoroutine(RemoveAfterDelay(0.3f));
            m_dying = true;
        }
    }

    IEnumerator RemoveAfterDelay(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        remove();
    }

    protected override void Update()
    {
        base.Update();

        if (Camera.main.WorldToViewportPoint(transform.position).y < -0.2f)
        {
            consume();
        }

        if (m_jiggle_time > 0)
        {
            // The wobble tilts to -2 degrees while more than 0.24 s remain, to +2 degrees between
            // 0.08 and 0.16 s, and back to 0 otherwise, easing halfway toward that target each
            // frame.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.AngleAxis(m_jiggle_time > 0.24f ? -2.0f : m_jiggle_time < 0.16f && m_jiggle_time > 0.08f ? 2.0f : 0.0f, Vector3.forward), 0.5f);
            transform.position += Vector3.down * Random.value  * m_jiggle_intensity / 400;
            m_jiggle_time -= Time.deltaTime;
        }

        // Mathf.Lerp clamps its factor, so the lit sprite is fully opaque at viewport y 0.3 or
        // below and fully transparent at 0.5 or above; e.g. 0.4 gives alpha 0.5.
        float lit_amount = Mathf.Lerp(0.0f, 1.0f, (Camera.main.WorldToViewportPoint(transform.position).y - 0.3f) / 0.2f);
        m_lit_sprite.color = new Color(1, 1, 1, 1 - lit_amount);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only a detached scarab that is not yet dying splashes, so one still on a platform passes
        // spikes untouched.
        if (other.tag == "Spikes" && other.isTrigger && m_platform == null && !m_dying)
        {
            GameObject splash = GameManager.Instance.m_fire_splash_pool.getObject();
            splash.transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
            splash.SetActive(true);
            consume();
        }
    }

    public override void remove()
    {
        // Detaching first clears the platform's reference; this also logs the detach event and
        // shows the popup.
        if (m_platform != null)
            detachFromPlatform();
        // Restores the parent recorded as m_spawn_parent before the base class recycles the
        // object.
        transform.parent = m_spawn_parent;
        base.remove();
    }
}
