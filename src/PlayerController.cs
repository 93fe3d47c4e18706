/*
 * Drives a hopping frog that jumps automatically a short delay after landing on a platform with
 * the jump material. Holding the mouse button in the air pushes it right, and further presses dash
 * or smash if those ability bits are set. Game-state callbacks from the base listener reset flags
 * and position on load, start, resume after a death and game over. Update handles input, dash
 * timing, a dotted jump-arc preview, halting, respawn flashing and falling off screen. die picks
 * an animation and physics reaction by source, then a coroutine hides the player after a delay and
 * asks GameManager to pause. Sprites load once in Awake into static tables that SetAnimationFrame
 * indexes by enum value and frame.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : GameStateListener {

    /// <summary>
    /// Names are lowercased into resource paths "hat_&lt;name&gt;" and
    /// "hat_&lt;name&gt;_correction", and the declaration order is the index into the hat tables,
    /// so reordering changes which sprites each value picks.
    /// </summary>
    public enum HatEnum {
        BASIC, CROWN, FEZ, JESTER, PIRATE, TOPHAT, VIKING, WIZARD,
        DUNCE, BEARSKIN, FIREMAN, PARTY, STRIPED, HARDHAT, STEVE, SSUNDEE,
        DERP_SSUNDEE
    };
    /// <summary>
    /// Declaration order is the first index of the body and limb sprite tables.
    /// </summary>
    public enum BodyEnum { FROG, FROG_CHARRED };
    /// <summary>
    /// Bit flags tested with masks, so DASH_AND_SMASH enables both: after the hop's push, one new
    /// press dashes and the next one smashes.
    /// </summary>
    public enum AbilityEnum { NONE = 0, DASH = 1 << 0, SMASH = 1 << 1, DASH_AND_SMASH = DASH | SMASH };
    /// <summary>
    /// Only BURN, FIREBALL and POKE get their own reaction in die; the others take the default
    /// path, which runs changeGameState with no delay.
    /// </summary>
    public enum DeathSource { POKE, BURN, FIREBALL, CRASH, STARVE, OFFSCREEN }

    /// <summary>
    /// Static tables shared by all instances and rebuilt by each Awake; the first index is the enum
    /// value, the second the animation frame.
    /// </summary>
    private static Sprite[][] m_limb_sprites;

    private BodyEnum m_body_state;
    private static Sprite[][] m_hat_sprites;
    /// <summary>
    /// Correction sprites are optional per hat: an empty array makes SetAnimationFrame disable the
    /// correction renderer.
    /// </summary>
    private static Sprite[][] m_correction_sprites;
    public HatEnum m_hat_state;
    /// <summary>
    /// Last frame set by the animation, reused when the body or hat changes so the new sprites
    /// match the current pose.
    /// </summary>
    private int m_current_frame;

    private const string ANIMATOR_Y_VELOCITY = "y_velocity";
    private const string ANIMATOR_LAND_TRIGGER = "landed";
    private const string ANIMATOR_RESET_TRIGGER = "reset";
    private const string ANIMATOR_CRASH_TRIGGER = "crash";
    private const string ANIMATOR_DASH_TRIGGER = "dash";
    private const string ANIMATOR_SMASH_TRIGGER = "smash";
    private const string ANIMATOR_SMASH_LAND_TRIGGER = "smash_land";
    private const string ANIMATOR_BURN_DEATH_TRIGGER = "burn";
    private const string ANIMATOR_POKE_DEATH_TRIGGER = "poke";

    /// <summary>
    /// Input and movement run only while true; die clears it, and OnGameStart or delayRespawnStart
    /// set it again.
    /// </summary>
    private bool m_running = false;
    /// <summary>
    /// Guards die against repeat calls and blocks landing, crash handling and the auto-jump.
    /// </summary>
    private bool m_dead = false;

    /// <summary>
    /// Platform of the last landing; on resume the respawn x is read from its current position.
    /// </summary>
    private GameObject m_last_touched_platform;

    /// <summary>
    /// True from a valid landing until jump(); while set, air input is ignored and the preview uses
    /// the launch speed.
    /// </summary>
    private bool m_landed = false;
    public float m_jump_force = 255f;
    /// <summary>
    /// Seconds between touchdown and the automatic jump, counted by m_time_since_landing in Update.
    /// </summary>
    public float m_land_time = 0.024f;
    private Vector3 m_spawn_position;
    private UnityEngine.Animator m_animator;

    /// <summary>
    /// Set by jump() and cleared on the next FixedUpdate, so the preview keeps using the launch
    /// speed until a physics step has applied the jump force.
    /// </summary>
    private bool m_predict_wait_for_physics = false;

    /// <summary>
    /// Starts at m_land_time so no jump fires until a landing sets it below that value.
    /// </summary>
    private float m_time_since_landing;

    /// <summary>
    /// Edge detector: set once a press has been used and cleared only while the button is up, so
    /// holding the button acts once. Starting true ignores a press already held when play begins.
    /// </summary>
    private bool m_mouse_down = true;
    public float m_push_velocity = 2.5f;
    /// <summary>
    /// Whether this hop's rightward push has been used; jump() resets it.
    /// </summary>
    private bool m_pushed = false;
    public float m_damp_time = 0.25f;
    /// <summary>
    /// Halt sequence: haltAtVelocity arms it, Update waits for the vertical speed to rise above the
    /// target and then fall below it, then freezes the body kinematically and keeps its velocity in
    /// m_stored_velocity until resume().
    /// </summary>
    private bool m_halting = false;
    public GameObject m_pointer_graphic;

    private bool m_halt_ready = false;
    private bool m_halted = false;
    private float m_halt_velocity = 0f;
    private Vector2 m_stored_velocity = Vector2.zero;

    public GoogleAnalyticsV3 m_google_analytics = null;
    public SpriteRenderer m_body_renderer;
    public SpriteRenderer m_limbs_renderer;
    public SpriteRenderer m_hat_renderer;
    public SpriteRenderer m_correction_renderer;
    public ObjectPool m_dust_pool;
    public ObjectPool m_fire_pool;
    public ObjectPool m_jump_dust_pool;
    public ObjectPool m_jump_trail_pool;

    public PhysicsMaterial2D m_jump_material;
    /// <summary>
    /// When set, releasing the button eases horizontal speed to zero, and every press can push
    /// again within the same hop.
    /// </summary>
    public bool m_is_movement_damped = false;

    /// <summary>
    /// While set, Update flashes the sprites between black and white.
    /// </summary>
    private bool m_resetting = false;
    private float m_reset_time;

    public Vector3 touchdown_pos { get { return m_touchdown_pos; } }

    [Header("Sound Effect References")]

    public AudioClip m_hop_audio_clip;
    public AudioClip m_die_chime_clip;
    public AudioClip m_lava_drown_clip;
    public AudioSource m_player_hop_player;
    public AudioClip m_player_splat_clip;
    public bool DisablePlayerInput { get; set; }

    public AbilityEnum m_ability = AbilityEnum.NONE;
    private float m_dash_time = 0;
    public float m_dash_velocity = 7;
    public float m_dash_length = 0.3f;
    public float m_dash_lerp = 0.2f;
    private bool m_dashed = false;

    public float m_smash_drop_force = -255;
    public float m_smash_jump_force = 300;
    private bool m_smashed = false;

    private bool m_spawn_fire_particles = false;
    private Vector3 m_death_direction = Vector3.zero;
    private Vector3 m_touchdown_pos = Vector3.zero;
    /// <summary>
    /// SmoothDamp's running velocity; a landing resets it.
    /// </summary>
    private Vector3 m_velocity = Vector3.zero;

    public ObjectPool m_jump_predict_pool;
    /// <summary>
    /// Number of pushes after which the jump-arc preview fades out.
    /// </summary>
    public int m_predicted_jumps = 5;
    private int m_predicted_jump_count = 0;
    /// <summary>
    /// Number of preview dots; OnGameStart fills the array from the pool.
    /// </summary>
    private const int JUMP_PREDICT_COUNT = 20;
    private PlayerJumpPredict[] m_jump_predict = new PlayerJumpPredict[JUMP_PREDICT_COUNT];

    public BounceAchievementManager m_achievements;

    /// <summary>
    /// Caches components, records the spawn point and loads every sprite table by enum name.
    /// Because the tables are static, each new instance reloads them for all instances.
    /// </summary>
    public override void Awake() {
        base.Awake();

        m_google_analytics = FindObjectOfType<GoogleAnalyticsV3>();

        m_animator = GetComponent<Animator>();

        m_spawn_position = transform.position;
        m_touchdown_pos = transform.position;

        m_time_since_landing = m_land_time;

        string[] body_names = System.Enum.GetNames(typeof(BodyEnum));
        m_body_sprites = new Sprite[body_names.Length][];
        m_limb_sprites = new Sprite[body_names.Length][];
        for (int i = 0; i < body_names.Length; i++) {
            // A name with an underscore becomes "<first>_body_<second>", otherwise "<name>_body";
            // e.g. FROG_CHARRED gives "frog_body_charred" and "frog_limbs_charred".
            if (body_names[i].Split('_').Length > 1) {
                m_body_sprites[i] = Resources.LoadAll<Sprite>(body_names[i].Split('_')[0].ToLower() + "_body_" + body_names[i].Split('_')[1].ToLower());
                m_limb_sprites[i] = Resources.LoadAll<Sprite>(body_names[i].Split('_')[0].ToLower() + "_limbs_" + body_names[i].Split('_')[1].ToLower());
            } else {
                m_body_sprites[i] = Resources.LoadAll<Sprite>(body_names[i].ToLower() + "_body");
                m_limb_sprites[i] = Resources.LoadAll<Sprite>(body_names[i].ToLower() + "_limbs");
            }
        }

        string[] hats = System.Enum.GetNames(typeof(HatEnum));
        m_hat_sprites = new Sprite[hats.Length][];
        m_correction_sprites = new Sprite[hats.Length][];
        for (int i = 0; i < hats.Length; i++) {
            m_hat_sprites[i] = Resources.LoadAll<Sprite>("hat_" + hats[i].ToLower());
            m_correction_sprites[i] = Resources.LoadAll<Sprite>("hat_" + hats[i].ToLower() + "_correction");
        }

        DisablePlayerInput = false;
    }

    /// <summary>
    /// Stops play and marks the mouse as down, so a button already held is not taken as the first
    /// push.
    /// </summary>
    override public void OnGameLoad() {
        base.OnGameLoad();

        m_running = false;
        m_dead = false;
        m_resetting = false;
        m_mouse_down = true;
    }

    /// <summary>
    /// Starts a fresh run and takes the preview dots from the pool, each with a 0.25 offset, so
    /// they exist before Update reads them.
    /// </summary>
    override public void OnGameStart() {
        base.OnGameStart();

        m_running = true;
        m_resetting = false;
        m_dead = false;
        m_landed = false;
        m_pushed = false;
        m_dashed = false;
        m_smashed = false;

        for (int i = 0; i < JUMP_PREDICT_COUNT; i++) {
            m_jump_predict[i] = m_jump_predict_pool.getObject().GetComponent<PlayerJumpPredict>();
            m_jump_predict[i].setOffset(0.25f);
            m_jump_predict[i].gameObject.SetActive(true);
        }
    }

    override public void OnGamePause() {
        base.OnGamePause();
    }

    /// <summary>
    /// Runs after the respawn wait. It restores gravity, clears all per-hop flags and sets the
    /// landing timer to m_land_time, so no auto-jump fires before the next landing.
    /// </summary>
    private IEnumerator delayRespawnStart(float delay) {
        yield return new WaitForSeconds(delay);
        rigidbody2D.gravityScale = 1f;

        m_running = true;

        m_resetting = false;
        m_dead = false;
        m_mouse_down = true;
        m_landed = false;
        m_pushed = false;
        m_dashed = false;
        m_smashed = false;

        m_time_since_landing = m_land_time;
    }

    /// <summary>
    /// Respawns after a death: reactivates the player and places it 1.276 above the last touchdown
    /// point with gravity off, then starts the flashing. Play resumes when delayRespawnStart runs
    /// after GameManager.RESPAWN_TIME.
    /// </summary>
    override public void OnGameResume() {
        base.OnGameResume();

        gameObject.SetActive(true);
        rigidbody2D.gravityScale = 0;

        // Takes x from the platform's current position rather than the stored touchdown x.
        if (m_last_touched_platform != null)
            m_touchdown_pos = new Vector3(m_last_touched_platform.transform.position.x, m_touchdown_pos.y, m_touchdown_pos.z);
        transform.position = m_touchdown_pos + Vector3.up * 1.276f;
        m_animator.SetBool(ANIMATOR_RESET_TRIGGER, true);
        StartCoroutine(delayRespawnStart(GameManager.RESPAWN_TIME));

        m_resetting = true;
        m_reset_time = 0;
    }

    /// <summary>
    /// Full reset to the spawn point with gravity on, zero velocity, the push counter and flags
    /// cleared, and the preview dots returned if they were ever taken. m_running stays false until
    /// the next start.
    /// </summary>
    override public void OnGameOver() {
        base.OnGameOver();

        gameObject.SetActive(true);
        rigidbody2D.gravityScale = 1f;

        m_running = false;
        m_dead = false;
        m_mouse_down = true;
        m_landed = false;
        m_pushed = false;
        m_dashed = false;
        m_smashed = false;
        m_predicted_jump_count = 0;

        m_animator.SetBool(ANIMATOR_RESET_TRIGGER, true);
        transform.position = m_spawn_position;
        m_touchdown_pos = transform.position;
        rigidbody2D.velocity = Vector2.zero;

        m_time_since_landing = m_land_time;

        // Index 0 is null until OnGameStart has filled the array.
        if (m_jump_predict[0] != null) {
            for (int i = 0; i < JUMP_PREDICT_COUNT; i++) m_jump_predict[i].remove();
        }
    }

    private static Sprite[][] m_body_sprites = null;

    /// <summary>
    /// Takes the given frame from each table by body and hat state, so every sprite sheet needs at
    /// least frame+1 entries. The correction layer is shown only when the hat has correction
    /// sprites.
    /// </summary>
    public void SetAnimationFrame(int frame) {
        m_current_frame = frame;
        m_body_renderer.sprite = m_body_sprites[(int) m_body_state][frame];
        m_limbs_renderer.sprite = m_limb_sprites[(int) m_body_state][frame];
        m_hat_renderer.sprite = m_hat_sprites[(int) m_hat_state][frame];
        if (m_correction_sprites[(int) m_hat_state].Length > 0) {
            m_correction_renderer.enabled = true;
            m_correction_renderer.sprite = m_correction_sprites[(int) m_hat_state][frame];
        } else {
            m_correction_renderer.enabled = false;
        }
    }

    /// <summary>
    /// Only arms the halt; Update freezes the body once the vertical speed has risen above velocity
    /// and then fallen below it.
    /// </summary>
    public void haltAtVelocity(float velocity) {
        m_halt_velocity = velocity;
        m_halting = true;
        m_halt_ready = false;
    }

    public bool isHalted() {
        return m_halted;
    }

    /// <summary>
    /// Unfreezes a halted player and adds the stored velocity plus the push speed. It counts as the
    /// hop's push, so the next press goes to dash or smash.
    /// </summary>
    public void resume() {
        m_halted = false;
        rigidbody2D.isKinematic = false;
        rigidbody2D.velocity += m_stored_velocity + Vector2.right * m_push_velocity;
        m_pushed = true;
        m_stored_velocity = Vector2.zero;
    }

    void Update() {
        // Dies once the body falls 5% of the viewport height below the bottom edge.
        Vector3 screen_position = Camera.main.WorldToViewportPoint(transform.position);
        if (screen_position.y <= -0.05f && !m_dead) die(DeathSource.OFFSCREEN);

        Vector2 velocity = rigidbody2D.velocity;

        if (m_running) {
            // A press counts only on its first frame, while airborne, not halting or halted, and
            // with input enabled.
            if (!m_mouse_down && !m_landed && Input.GetMouseButton(0) && !DisablePlayerInput && !m_halting && !m_halted) {
                // The first press in a hop pushes right; with damped movement every press pushes.
                if (!m_pushed || m_is_movement_damped) {
                    velocity.x = m_push_velocity;
                    rigidbody2D.velocity = velocity;
                    m_pushed = true;
                    m_predicted_jump_count++;
                    // On the m_predicted_jumps-th push the preview fades out; while the dots are
                    // active they are told how many pushes remain.
                    if (m_predicted_jump_count == m_predicted_jumps)
                        for (int i = 0; i < JUMP_PREDICT_COUNT; i++) m_jump_predict[i].fadeAway(1f);
                    if (m_jump_predict[0].gameObject.activeSelf)
                        for (int i = 0; i < JUMP_PREDICT_COUNT; i++) m_jump_predict[i].jumpsLeft(m_predicted_jump_count, m_predicted_jumps);
                }
                //dash
                else if (!m_dashed && (m_ability & AbilityEnum.DASH) == AbilityEnum.DASH) {
                    // Dash zeroes vertical speed and turns gravity off; the timed block below
                    // drives x and restores gravity.
                    m_dash_time = 0;

                    velocity.y = 0;
                    rigidbody2D.velocity = velocity;
                    rigidbody2D.gravityScale = 0;

                    m_animator.SetBool(ANIMATOR_DASH_TRIGGER, true);
                    GameObject dust_particle = m_dust_pool.getObject();
                    dust_particle.transform.position = transform.position;
                    dust_particle.SetActive(true);
                    dust_particle.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    dust_particle.rigidbody2D.velocity = Vector2.right * -0.5f;

                    m_dashed = true;

                } else if (!m_smashed && (m_ability & AbilityEnum.SMASH) == AbilityEnum.SMASH) {
                    // Smash stops all motion and applies m_smash_drop_force, which is negative by
                    // default, so the body drops; the landing then jumps with the smash force.
                    velocity.x = 0;
                    velocity.y = 0;
                    rigidbody2D.velocity = velocity;

                    rigidbody2D.AddForce(Vector2.up * m_smash_drop_force);

                    m_animator.SetBool(ANIMATOR_SMASH_TRIGGER, true);
                    GameObject dust_particle = m_dust_pool.getObject();
                    dust_particle.transform.position = transform.position;
                    dust_particle.SetActive(true);
                    dust_particle.rigidbody2D.velocity = Vector2.up * 1.5f;

                    m_smashed = true;
                }
                // Marks the press as used even if no action applied, so the button must be
                // released before the next one.
                m_mouse_down = true;
            } else if (!Input.GetMouseButton(0)) {
                m_mouse_down = false;
                // With damping and no dash ability, releasing after a push eases horizontal speed
                // toward zero over about m_damp_time.
                if (m_is_movement_damped && m_pushed && ((m_ability & AbilityEnum.DASH) == 0)) {
                    velocity.x = 0;
                    rigidbody2D.velocity = Vector3.SmoothDamp(rigidbody2D.velocity, velocity, ref m_velocity, m_damp_time);
                }
            }
            // Dash profile: m_dash_velocity for m_dash_length seconds, then a linear blend back to
            // m_push_velocity over m_dash_lerp. With defaults it holds 7 for 0.3 s, and at 0.4 s
            // the factor is 0.5, giving 4.75. A smash ends it.
            if (m_dashed && !m_smashed && m_dash_time < m_dash_length + m_dash_lerp) {
                if (m_dash_time < m_dash_length) {
                    velocity.x = m_dash_velocity;
                } else {
                    rigidbody2D.gravityScale = 1.0f;
                    velocity.x = Mathf.Lerp(m_dash_velocity, m_push_velocity, (m_dash_time - m_dash_length) / m_dash_lerp);
                }
                rigidbody2D.velocity = velocity;
                m_dash_time += Time.deltaTime;
            } else {
                // Outside an active dash, gravity is set back on every frame.
                rigidbody2D.gravityScale = 1.0f;
            }

            if (m_jump_predict[0].gameObject.activeSelf) {
                // The arc starts a quarter of the collider height below its centre.
                Vector3 position = new Vector3(transform.position.x, transform.position.y - collider2D.bounds.extents.y / 2.0f, transform.position.z);
                // While landed or before physics has applied the jump, the start speed is the
                // force over one fixed step, force / mass × fixedDeltaTime: 255 with mass 1 and a
                // 0.02 s step gives 5.1. Otherwise it is the current speed plus any stored halt
                // speed.
                Vector3 velocity_pred = new Vector3(m_push_velocity, ((m_landed || m_predict_wait_for_physics) ? (m_jump_force / rigidbody2D.mass) * Time.fixedDeltaTime : (rigidbody2D.velocity.y + m_stored_velocity.y)), 0);
                Vector3 acceleration = Physics2D.gravity;
                // Phase cycling from 0 to 5 every 0.05 s; it is passed by reference with position
                // and velocity, so each dot can advance them for the next.
                float time = ((Time.timeSinceLevelLoad % 0.05f) * 100.0f);
                for (int i = 0; i < JUMP_PREDICT_COUNT; i++) {
                    // Dots show only until the hop's push is used.
                    if (!m_pushed) {
                        m_jump_predict[i].show();
                        m_jump_predict[i].reposition(ref position, ref velocity_pred, ref acceleration, ref time);
                    } else {
                        m_jump_predict[i].hide();
                    }
                }

            }
        }

        // After a fireball death, about 40% of frames emit a fire particle spread along the death
        // direction and up to one unit either side across it, scaled by the collider extents.
        if (m_spawn_fire_particles && Random.value > 0.6f) {
            GameObject fiery = m_fire_pool.getObject();
            Vector3 offset = m_death_direction * Random.value + Vector3.Cross(m_death_direction, Vector3.forward) * (1.0f - Random.value * 2.0f);
            fiery.transform.position = transform.position + new Vector3(offset.x * collider2D.bounds.extents.x, offset.y * collider2D.bounds.extents.y, 0);
            fiery.SetActive(true);
            fiery.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Random.value * 360));
        }

        if (m_resetting) {
            m_reset_time += Time.deltaTime;
            // Brightness ramps from black to white over the first 0.25 s of each 0.5 s, then stays
            // white because Lerp clamps the factor at 1.
            Color color = Color.Lerp(Color.black, Color.white, (m_reset_time % 0.5f) * 4.0f);
            m_body_renderer.color = color;
            m_limbs_renderer.color = color;
            m_hat_renderer.color = color;
        } else {
            m_body_renderer.color = Color.white;
            m_limbs_renderer.color = Color.white;
            m_hat_renderer.color = Color.white;
        }

        if (m_halting && !m_halted) {
            // The speed must first pass above the target, so a body already below it is not frozen
            // at once.
            if (!m_halt_ready) {
                if (rigidbody2D.velocity.y > m_halt_velocity) {
                    m_halt_ready = true;
                }
            }

            // Freezes while the speed drops through the target, keeping the velocity for resume().
            if (rigidbody2D.velocity.y < m_halt_velocity && m_halt_ready) {
                m_stored_velocity = rigidbody2D.velocity;
                rigidbody2D.isKinematic = true;
                m_halted = true;
                m_pointer_graphic.SetActive(true);
                m_halting = false;
            }
        }

        // The auto-jump fires only on the frame in which the timer crosses m_land_time. The timer
        // then keeps growing, so it cannot fire again until a landing resets it.
        if (m_time_since_landing < m_land_time && m_time_since_landing + Time.deltaTime > m_land_time && !m_dead)  jump();
        m_time_since_landing += Time.deltaTime;
    }

    /// <summary>
    /// Clears the flag one physics step after jump(), when the force has been applied.
    /// </summary>
    void FixedUpdate() {
        if (m_predict_wait_for_physics) m_predict_wait_for_physics = false;
    }

    void LateUpdate() {
        // Adds the stored halt velocity, so the value includes motion held during a halt.
        m_animator.SetFloat(ANIMATOR_Y_VELOCITY, rigidbody2D.velocity.y + m_stored_velocity.y);
    }

    /// <summary>
    /// Runs after the death animation's delay. It hides and stops the player, returns the body to
    /// normal sprites, stops fire particles, plays the chime and pauses the game through
    /// GameManager.
    /// </summary>
    IEnumerator changeGameState(float delay) {
        yield return new WaitForSeconds(delay);
        this.gameObject.SetActive(false);
        this.rigidbody2D.velocity = new Vector2(0, 0);

        this.m_body_state = BodyEnum.FROG;
        SetAnimationFrame(m_current_frame);

        m_spawn_fire_particles = false;

        SFXPlayerSingleton.Instance.PlayOneShot(m_die_chime_clip, 0.45f);
        GameManager.Instance.pauseGame();
    }

    /// <summary>
    /// The default direction (1,1,1) normalizes to a diagonal and only affects where fireball
    /// particles appear.
    /// </summary>
    public void die(DeathSource source) {
        die(source, Vector3.one);
    }

    /// <summary>
    /// Only the first call while alive reacts: it picks physics and animation by source, schedules
    /// changeGameState, counts the death, hides the preview and logs events. m_running is cleared
    /// on every call.
    /// </summary>
    public void die(DeathSource source, Vector3 death_direction) {
        if (!m_dead) {
            m_dead = true;
            m_death_direction = death_direction.normalized;
            // Burning freezes in place with gravity off, a fireball throws the body up at 6 and
            // chars its sprites, and a poke knocks it up and to the right.
            switch (source) {
                case DeathSource.BURN:
                    SFXPlayerSingleton.Instance.PlayOneShot(m_lava_drown_clip);
                    this.rigidbody2D.gravityScale = 0;
                    this.rigidbody2D.velocity = Vector2.zero;
                    this.m_animator.SetBool(ANIMATOR_BURN_DEATH_TRIGGER, true);
                    StartCoroutine(changeGameState(0.75f));
                    break;
                case DeathSource.FIREBALL:
                    this.rigidbody2D.velocity = Vector2.up * 6.0f;
                    this.m_animator.SetBool(ANIMATOR_POKE_DEATH_TRIGGER, true);
                    StartCoroutine(changeGameState(1.25f));
                    this.m_body_state = BodyEnum.FROG_CHARRED;
                    SetAnimationFrame(m_current_frame);
                    m_spawn_fire_particles = true;
                    m_achievements.reportBurnedComplete();
                    break;
                case DeathSource.POKE:
                    this.rigidbody2D.velocity = new Vector2(2.0f, 2.0f);
                    this.m_animator.SetBool(ANIMATOR_POKE_DEATH_TRIGGER, true);
                    StartCoroutine(changeGameState(0.75f));
                    break;
                default:
                    StartCoroutine(changeGameState(0.0f));
                    break;
            }

            m_achievements.incrementDeaths();

            for (int i = 0; i < JUMP_PREDICT_COUNT; i++) m_jump_predict[i].hide();

            // Logs the source name with the score, then the source code, score and combo as
            // separate events.
            m_google_analytics.LogEvent("Gameplay", "PlayerDeath", source.ToString(), GameManager.Instance.Score);

            m_google_analytics.LogEvent("Gameplay", "Player Death", "Death Source", (int) source);
            m_google_analytics.LogEvent("Gameplay", "Player Death", "Score", GameManager.Instance.Score);
            m_google_analytics.LogEvent("Gameplay", "Player Death", "Scarab Combo", GameManager.Instance.Combo);
        }
        m_running = false;
    }

    /// <summary>
    /// Zeroes velocity before adding the force, so the jump height does not depend on landing
    /// speed; after a smash it uses the larger smash force. It also clears all per-hop flags and
    /// spawns a trail particle just right of the feet.
    /// </summary>
    private void jump() {
        rigidbody2D.velocity = Vector2.zero;
        if (m_smashed) {
            rigidbody2D.AddForce(Vector2.up * m_smash_jump_force);
            m_animator.SetBool(ANIMATOR_SMASH_LAND_TRIGGER, true);
        } else {
            rigidbody2D.AddForce(Vector2.up * m_jump_force);
        }
        m_landed = false;
        m_predict_wait_for_physics = true;
        m_pushed = false;
        m_dashed = false;
        m_smashed = false;
        m_animator.SetBool(ANIMATOR_LAND_TRIGGER, false);

        GameObject jump_particle = m_jump_trail_pool.getObject();
        jump_particle.transform.position = collider2D.bounds.center + Vector3.down * collider2D.bounds.extents.y + Vector3.right * 0.1f;
        jump_particle.SetActive(true);
    }

    /// <summary>
    /// Handles only the first qualifying contact, and only while airborne and alive. A landing
    /// needs the jump material and a normal within about 53° of up (dot &gt; 0.6). A crash needs a
    /// normal pointing left past the same threshold, which is running into a side.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll) {
        if (!m_landed) {
            foreach (ContactPoint2D contact in coll.contacts) {
                Vector2 normal = contact.normal;

                if (m_jump_material == contact.collider.sharedMaterial && Vector2.Dot(normal, Vector2.up) > 0.6 && !m_dead) {
                    m_landed = true;
                    // With the flag cleared, a button still held through the landing pushes again
                    // right after the next jump.
                    if (m_running)
                        m_mouse_down = false;
                    m_velocity = Vector3.zero;
                    rigidbody2D.velocity = Vector3.zero;

                    m_touchdown_pos = transform.position;
                    m_last_touched_platform = contact.collider.gameObject;

                    // A smash landing sets the timer 0.01 s short of m_land_time, so the jump
                    // comes almost at once instead of after the full delay.
                    if (m_smashed) {
                        m_animator.SetBool(ANIMATOR_SMASH_TRIGGER, false);
                        m_time_since_landing = m_land_time - 0.01f;
                    } else {
                        m_time_since_landing = 0;
                        m_animator.SetBool(ANIMATOR_LAND_TRIGGER, true);
                    }

                    m_animator.SetBool(ANIMATOR_RESET_TRIGGER, false);
                    m_animator.SetBool(ANIMATOR_CRASH_TRIGGER, false);

                    GameObject dust_particle = m_jump_dust_pool.getObject();
                    dust_particle.transform.position = collider2D.bounds.center + Vector3.down * collider2D.bounds.extents.y;
                    dust_particle.SetActive(true);

                    // Pitch varies between 0.9 and 1.1 and volume between 0.35 and 0.7 across
                    // hops.
                    m_player_hop_player.pitch = 0.6f + Random.Range(0.3f, 0.5f);
                    m_player_hop_player.PlayOneShot(m_hop_audio_clip, Random.Range(0.35f, 0.7f));
                    return;
                } else if (Vector2.Dot(normal, Vector2.right * -1) > 0.6 && !m_dead) {
                    //crash
                    SFXPlayerSingleton.Instance.PlayOneShot(m_player_splat_clip, 0.8f);
                    m_animator.SetBool(ANIMATOR_CRASH_TRIGGER, true);
                    // Bounces back slightly to the left; m_landed stays false, so a later floor
                    // contact can still land.
                    rigidbody2D.velocity = Vector2.right * -0.7f;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Applies at once by redrawing the current frame.
    /// </summary>
    public void setHat(HatEnum hat) {
        m_hat_state = hat;
        SetAnimationFrame(m_current_frame);
    }

}
