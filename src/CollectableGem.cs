/*
 * Collectable gem that, when the player touches it, shows a "+N" popup, then flies along a curve
 * in viewport space to the on-screen gem icon over m_lerp_time seconds and credits the gems to the
 * GameManager on arrival. Start caches the icon's viewport position. OnTriggerEnter2D records the
 * start and control points and sets the animating flag, and Update advances along the curve each
 * frame. setup resets the timer and re-enables the collider so a pooled gem can be collected
 * again.
 */
using UnityEngine;

public class CollectableGem : BouncePoolableObject
{
    public int m_amount = 1;

    // inspector references
    [Header("Sound Effect References")]
    public AudioClip m_gem_collect_audio_clip;

    public ParticleSystem m_collect_gem_particle_system;

    protected PlayerController m_player_controller;
    
    private bool m_animating;
    private float m_current_time = 0;
    public float m_lerp_time = 2;
    private Vector3 m_start_position = Vector3.zero;
    private Vector3 m_control_position = Vector3.zero;
    private Vector3 m_end_position = Vector3.zero;

    public override void Awake()
    {
        base.Awake();
        m_player_controller = FindObjectOfType<PlayerController>();
    }

    public void Start()
    {
        var point = GameObject.FindGameObjectWithTag("GemImage").transform as RectTransform;
        // The icon's RectTransform position is treated as a screen point and stored in viewport
        // units, the same space the flight curve is evaluated in.
        m_end_position = Camera.main.ScreenToViewportPoint(point.position);
    }

    public override void setup()
    {
        base.setup();
        m_current_time = 0;
        collider2D.enabled = true;
    }

    protected int getAdjustedAmount()
    {
        // With the FEZ hat the payout doubles, e.g. m_amount 1 gives 2; the popup and the credited
        // total both use this value.
        return m_player_controller.m_hat_state == PlayerController.HatEnum.FEZ ? m_amount * 2 : m_amount;
    }

    protected override void Update()
    {
        base.Update();

        if (m_animating)
        {
            m_current_time += Time.deltaTime;

            if (m_current_time >= m_lerp_time)
            {
                m_animating = false;
                GameManager.Instance.increaseGems(getAdjustedAmount());
                remove();
            }

            float t = m_current_time / m_lerp_time;
            // Quadratic Bezier curve: at t 0.5 the point is 0.25 of the start, 0.5 of the control
            // and 0.25 of the end.
            Vector3 point = (1 - t) * (1 - t) * m_start_position + 2 * t * (1 - t) * m_control_position + t * t * m_end_position;
            transform.position = Camera.main.ViewportToWorldPoint(point);

            GameManager.Instance.m_player_collect_gem_particle_system.transform.position = transform.position;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!gameObject.activeSelf) return;

        if (other.tag == "Player")
        {
            if (!m_animating)
            {
                SFXPlayerSingleton.Instance.PlayOneShot(m_gem_collect_audio_clip, Random.Range(0.2f, 0.4f));

                var text = GameManager.Instance.m_gem_text_pool.getObject().GetComponent<BounceTextParticle>();
                text.transform.position = transform.position;
                text.text = string.Format("+{0}", getAdjustedAmount());
                text.gameObject.SetActive(true);
                text.m_combo_text.gameObject.SetActive(false);

                m_animating = true;
                m_start_position = Camera.main.WorldToViewportPoint(transform.position);

                // Disabling the collider, together with the m_animating check, keeps a second
                // touch from paying out twice during the flight.
                collider2D.enabled = false;

                // The control point sits at the left edge of the viewport just below the icon's
                // height, so the path bows left before reaching the icon.
                m_control_position = new Vector3(0, m_end_position.y - 0.02f, 0);

                GameManager.Instance.m_player_collect_gem_particle_system.Play();
            }
        }
    }
}
