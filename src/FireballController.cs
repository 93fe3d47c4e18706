/*
 * Pooled fireball that is launched straight up on each setup, with a speed derived from the height
 * it should reach. Once its upward speed drops below a threshold, it switches its animator to a
 * turn state and later flips upside down. It spawns a fire splash when it falls into a spikes
 * trigger, and m_falling gates both the one-time turn and the splash.
 */
using UnityEngine;
using System.Collections;

public class FireballController : BouncePoolableObject
{
    private const string ANIMATOR_RESET_TRIGGER = "spawn";
    private const string ANIMATOR_TURN_TRIGGER = "turn";
    public Animator m_animator;

    public float m_turnaround_time = 1.0f;
    public float m_turnaround_trigger_velocity = 0.25f;
    public float m_target_height = 2;
    
    public AudioClip m_fireball_audio_clip;
    
    private bool m_first_time_instantiated = true;

    private bool m_falling;

    public void setTargetHeight(float height)
    {
        m_target_height = height;
    }

    public override void setup()
    {
        base.setup();
        
        rigidbody2D.velocity = Vector2.up * calculateRequiredForce();

        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        m_animator.SetBool(ANIMATOR_RESET_TRIGGER, true);
        
        m_falling = false;

        // The first setup runs on the pool's initial creation, so the launch sound is skipped only
        // that once.
        if (!m_first_time_instantiated)
            SFXPlayerSingleton.Instance.PlayOneShot(m_fireball_audio_clip, 0.65f);
        else
            m_first_time_instantiated = false;
    }

    private IEnumerator rotateOnAnimationEnd()
    {
        yield return new WaitForSeconds(m_turnaround_time);
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
    }

    protected override void Update()
    {
        base.Update ();

        if (!gameObject.activeSelf) return;

        // This runs once per launch, because m_falling stays true until the next setup clears it.
        if (rigidbody2D.velocity.y < m_turnaround_trigger_velocity && !m_falling)
        {
            m_animator.SetBool(ANIMATOR_RESET_TRIGGER, false);
            m_animator.SetBool(ANIMATOR_TURN_TRIGGER, true);

            StartCoroutine(rotateOnAnimationEnd());

            m_falling = true;
        }
    }

    float calculateRequiredForce()
    {
        // Speed grows with the square root of the remaining height: |g| 9.81, target 2 and current
        // y 0 give sqrt(9.81 * 2 * 1.75), about 5.86.
        return Mathf.Sqrt(Mathf.Abs(Physics2D.gravity.y) * (m_target_height - transform.position.y) * 1.75f);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Spikes" && other.isTrigger && m_falling)
        {
            GameObject splash = GameManager.Instance.m_fire_splash_pool.getObject();
            splash.transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
            splash.SetActive(true);
        }
    }
}
