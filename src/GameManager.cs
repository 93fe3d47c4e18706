/*
 * Runs the endless scrolling round: it loads saved gems and best score, lays out a strip of
 * platforms from zone objects as the camera advances, and moves through title, playing, paused and
 * post-game states via the event methods of its base class. Spawning keeps a running x position,
 * count, y offset and scarab countdown, which Zone.spawnMapElement updates by reference, and it
 * picks a new zone by weighted roll every m_zone_length elements. pauseGame offers one revive per
 * round, paid with gems or a rewarded ad, before endGame saves progress, reports scores, clears
 * pooled objects and rebuilds the starting strip. Shop, settings, audio toggles, purchases and ad
 * visibility are handled here too, with settings and progress written through Encryption.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using NordeVex.Ads.Util;
using NordeVex.Ads;
using NordeVex.Encryption;

public class GameManager : GameControllerBase
{
	public const float RESPAWN_TIME = 1f;
	/// <summary>
	/// Keys for values stored through Encryption; Awake reads the gem and best-score keys, and
	/// endGame and OnApplicationQuit write them back.
	/// </summary>
	public const string PREFS_GEM_COUNT = "BOUNCE_GEMS";
	public const string PREFS_BEST_SCORE = "BEST_SCORE";
	public const string PREFS_ADS_REMOVED = "REMOVED_ADS";
	
	const string GOOGLE_PLAY_LEADERBOARD_ID = "LEADERBOARD_ID_PLACEHOLDER";
	const string IOS_LEADERBOARD_ID = "player_score";

    public const string ENCRYPTION_TOKEN = "ENCRYPTION_TOKEN_PLACEHOLDER";

    const string PREFS_SFX_OFF = "SFX_OFF";
    const string PREFS_BGM_OFF = "BGM_OFF";

    const float CAMERA_ZOOM_DURATION = 1f;

    /// <summary>
    /// Set by startGame and cleared at the end of endGame; while it is true, another startGame call
    /// only reshows the banner.
    /// </summary>
    bool m_running;
	/// <summary>
	/// Given in viewport coordinates in the inspector and converted to world space in Awake; after
	/// that its x follows the right edge of the last spawned element, so Update can tell when to
	/// spawn more.
	/// </summary>
	public Vector3 m_spawn_line = Vector3.zero;
	
	public int m_scarab_gap = 11;

    /// <summary>
    /// When false, spawnObject asks the zone for no food at all.
    /// </summary>
    public bool m_spawn_food = true;

    /// <summary>
    /// Gem price of one revive in resumeGame; with 25 gems and a cost of 20 the player pays and
    /// keeps 5.
    /// </summary>
    public int m_respawn_cost = 20;

    public int m_video_value = 33;

	#region UI Elements
	[Header("Canvas UI Elements")]
	public Text m_best_score_text;
	public Text m_your_score_text;
	public Text m_tutorial_text;
	public Text m_revive_text;
	public Text m_pay_gems_text;
	public Text m_gems_text;
	public PopAnimator m_gems_image;
	public Text m_score_text;
	public Text m_combo_text;
	public PopAnimator m_combo_image;
	public Button m_pay_gems_button;
	public Button m_watch_ad_button;
	public Button m_remove_ads_button;
    public Button m_no_thanks_button;
    public Toggle m_bgm_toggle;
    public Toggle m_sfx_toggle;
	#endregion

	#region Analytics and Social
	[Header("Google Analytics")]
	public GoogleAnalyticsV3 m_google_analytics;
	
	[Header("Social")]
	public BounceAchievementManager m_achievements;
	#endregion

	#region Camera and Environment
	[Space(2f)]
	[Header("Basic Settings")]
	public CameraController m_camera_controller;
	public GameObject m_ground;
	public GameObject m_black_shadow;
	public GameObject m_spotlight;
	public GameObject m_spotlight_particles;
	#endregion

	#region Object Pools
    [Header("Particle Pools")]
    [Space(2f)]
	public ObjectPool m_dust_pool;
	public ObjectPool m_fire_bubble_pool;
	public ObjectPool m_fire_splash_pool;
	public ObjectPool m_gem_text_pool;
	
	
	[Space(2f)]
    [Header("Map Object Pools")]
	public ObjectPool m_platform_pool;
	public ObjectPool m_spikes_pool;
	public ObjectPool m_horizontal_platform_pool;
	public ObjectPool m_shrinking_platform_pool;
	public ObjectPool m_breaking_platform_pool;
	public ObjectPool m_crushing_platform_pool;
	public ObjectPool m_tiered_platform_pool;
    public ObjectPool m_rotating_platform_pool;

	[Space(2f)]
    [Header("Map Obstacle Pools")]
	public ObjectPool m_food_pool;
	public ObjectPool m_fireball_pool;
	public ObjectPool m_scarab_pool;
	/// <summary>
	/// Parallel arrays: m_gem_weights[i] is the weight of m_gem_pools[i], and m_gem_weight_total is
	/// their sum, built once in Awake.
	/// </summary>
	public ObjectPool[] m_gem_pools;
	public int[] m_gem_weights;
	int m_gem_weight_total = 0;
	#endregion

	#region Private Properties

	//Gem container
	public NordeVex.Encryption.ProtectedInt m_gem_countdown = 0;
	/// <summary>
	/// m_gem_countdown drops by one on each getGemObject call; a gem is rolled only when it reaches
	/// zero, and it is then reset to a random value between the min and the max.
	/// </summary>
	public NordeVex.Encryption.ProtectedInt m_gem_countdown_max = 7;
	public NordeVex.Encryption.ProtectedInt m_gem_countdown_min = 3;

	//Zone vars
	[Header("Zone Spawn Rates")]
	[ContextMenuItem("Reset", "resetZones")]
    [Space(2f)]
    public ZoneWeights[] m_zone_weights = { new ZoneWeights(typeof(FireballZone)), new ZoneWeights(typeof(BreakingZone)), new ZoneWeights(typeof(ShrinkingZone)), new ZoneWeights(typeof(CrushingZone)), new ZoneWeights(typeof(HorizontalZone)), new ZoneWeights(typeof(TiltingZone)), new ZoneWeights(typeof(RippleZone)), new ZoneWeights(typeof(FireWaveZone)), new ZoneWeights(typeof(RandomZone)), new ZoneWeights(typeof(MovementZone)), new ZoneWeights(typeof(SpinZone)), new ZoneWeights(typeof(UnstableZone))};
	/// <summary>
	/// The zone weight list has one entry per zone type, with easy, medium and hard weights, and
	/// the inspector Reset item rebuilds it through resetZones. A new zone is rolled whenever the
	/// spawn count is a multiple of this length.
	/// </summary>
	public int m_zone_length = 20;
	/// <summary>
	/// Spawn-count thresholds for the weight tier in getWeightedZone: with 20 and 30, counts up to
	/// 20 use easy weights, 21 to 50 use medium, and counts above 50 use hard.
	/// </summary>
	public int m_easy_platforms = 20;
	public int m_medium_platforms = 30;
    /// <summary>
    /// Per-tier sums of m_zone_weights, filled by countZoneWeights in Awake and used as the upper
    /// bound of each zone roll.
    /// </summary>
    ZoneWeights m_total_weight = new ZoneWeights();

	//Gameplay vars
    NordeVex.Encryption.ProtectedInt m_scarab_countdown = 10;
	NordeVex.Encryption.ProtectedInt m_score = 0;
	/// <summary>
	/// Starts at -1, but Awake replaces it with the saved value, which defaults to 0.
	/// </summary>
	NordeVex.Encryption.ProtectedInt m_best_score = -1;
	NordeVex.Encryption.ProtectedInt m_multiplier = 1;
	public NordeVex.Encryption.ProtectedInt m_gems = 0;
	
	/// <summary>
	/// Half the visible world size, so x is the distance from the screen centre to either side
	/// edge.
	/// </summary>
	Vector2 m_half_screen = Vector2.zero;
	
	//spawn vars
	NordeVex.Encryption.ProtectedInt m_spawn_count = 0;
	/// <summary>
	/// m_spawn_count is the index of the next element along the strip; spawnStart leaves it at 1
	/// after the first platform. m_spawn_pos is the world x of the right edge of the last placed
	/// element.
	/// </summary>
	float m_spawn_pos;
	/// <summary>
	/// Vertical offset carried from spawn to spawn and updated by the zone through ref; it returns
	/// to 0 for each new round.
	/// </summary>
	float m_spawn_y_offset;
	/// <summary>
	/// Records whether this round's one revive has been used; pauseGame ends the game on the second
	/// pause.
	/// </summary>
	bool m_respawned;
	
	//Tutorial
	bool m_shown_jump_tutorial;
	/// <summary>
	/// Each tutorial is shown once per session, because this class sets these flags but never
	/// clears them.
	/// </summary>
	bool m_shown_angle_tutorial;

    //Camera Zoom
    bool m_is_camera_in_shop;
    /// <summary>
    /// m_is_camera_in_shop drives the zoom in Update: true moves the camera toward the shop zoom,
    /// false moves it back out.
    /// </summary>
    float m_camera_zoom_time;
    float m_zoomed_camera_ortho_size = 3.75f; // Final orthographic size when camera zooms in. The default is 5.

    //Game Music
    public AudioSource m_calm_music;
    public AudioSource m_ingame_music;
    public AudioSource m_intense_music;

    /// <summary>
    /// Counted in startGame and sent with the exit event in OnApplicationQuit.
    /// </summary>
    int m_rounds_played; //for analytics purposes
    #endregion

    #region Sounds
    public AudioSource m_player_hop_sfx_source;
    
    public ParticleSystem m_player_collect_gem_particle_system;
    #endregion
	
	#region Serialized Private Properties
	//backtrackign spawn properties
	Zone m_start_zone;
	/// <summary>
	/// m_start_zone is the SpawnZone built in Awake; endGame puts m_current_zone back to it before
	/// rebuilding the strip.
	/// </summary>
	Zone m_current_zone;

	#endregion

	#region FeedbackPrompts/Promotions
	public RateManager m_rate_manager;
	public CrossAppPromo m_cross_app_promo;
	#endregion

	#region Ads
	/// <summary>
	/// Static, so every GameManager shares them; this class never assigns them, so each use is
	/// guarded against null.
	/// </summary>
	public static DockyardBannerAd m_banner;
	public static DockyardIterativeInterstitial m_interstitial;
	public static DockyardRewardInterstitial m_reward_interstitial;
	#endregion

	// Singleton instance
	static GameManager m_instance = null;
	/// <summary>
	///  Returns the single GameManager instance.
	/// </summary>
	public static GameManager Instance {
		// m_instance is set in Awake, so this returns null before any GameManager has woken.
		get { return m_instance; }
	}

	/// <summary>
	/// Invoked from the inspector context item on m_zone_weights. It replaces the list with default
	/// entries but leaves m_total_weight unchanged, since only countZoneWeights in Awake fills
	/// that.
	/// </summary>
	private void resetZones()
	{
        m_zone_weights = new ZoneWeights[] { new ZoneWeights(typeof(FireballZone)), new ZoneWeights(typeof(BreakingZone)), new ZoneWeights(typeof(ShrinkingZone)), new ZoneWeights(typeof(CrushingZone)), new ZoneWeights(typeof(HorizontalZone)), new ZoneWeights(typeof(TiltingZone)), new ZoneWeights(typeof(RippleZone)), new ZoneWeights(typeof(FireWaveZone)), new ZoneWeights(typeof(RandomZone)), new ZoneWeights(typeof(MovementZone)), new ZoneWeights(typeof(SpinZone)), new ZoneWeights(typeof(UnstableZone)) };
	}
	//Encapsulation

	/// <summary>
	/// The zone that the user is currently playing in.
	/// </summary>
	public Zone CurrentZone {
		get { return m_current_zone; }
	}

	/// <summary>
	/// The number of gems collected on this session.
	/// </summary>
	public int Gems {
		get { return m_gems; }
	}

	/// <summary>
	/// The score value for this session.
	/// </summary>
	public int Score {
		get { return m_score; }
	}

	/// <summary>
	/// The combo multiplier for this session
	/// </summary>
	public int Combo {
		get { return m_multiplier; }
	}

    /// <summary>
    /// Returns true if the user has purchased the remove ads IAP, and false otherwise.
    /// </summary>
    public static bool AdsRemoved {
        // Static and held in memory; this class writes it under PREFS_ADS_REMOVED but does not
        // read that key.
        get;
        set;
    }

	//Methods
	#region Unity
	void Awake()
	{
		m_instance = this;
		// Both reads default to 0 when nothing has been saved yet.
		m_gems = Encryption.ReadEncrypted(PREFS_GEM_COUNT, 0);
		m_best_score = Encryption.ReadEncrypted(PREFS_BEST_SCORE, 0);

		//Screen measurements
		m_half_screen = (Vector2)(Camera.main.ViewportToWorldPoint(Vector3.one) - Camera.main.ViewportToWorldPoint(Vector3.zero));
		// Subtracting the world points of the viewport corners (0,0) and (1,1) gives the full
		// visible width and height; halving that gives the distance from the centre to each edge.
		m_half_screen /= 2f;
		
		// Converts the inspector's viewport value to world space; from here on only its y is kept,
		// because spawnStart overwrites x.
		m_spawn_line = Camera.main.ViewportToWorldPoint(m_spawn_line);
		m_spawn_y_offset = 0f;
		m_scarab_countdown = 3;
		
		//setup zones
		m_start_zone = new SpawnZone(this);
		m_current_zone = m_start_zone;
		// Sum of the gem weights, used as the top of the roll in getGemObject; weights 5, 3 and 2
		// give 10.
		foreach (int i in m_gem_weights)
		{
			m_gem_weight_total += i;
		}
		// The first gem appears after a random number of getGemObject calls within the min/max
		// range.
		m_gem_countdown = Random.Range(m_gem_countdown_min, m_gem_countdown_max);
		// Must run before any zone roll, because getWeightedZone uses these totals as its range.
		countZoneWeights();

		if (m_banner != null && !AdsRemoved) {
			m_banner.show();
		}

		m_achievements.initialize();

        // When the store finishes initialising, onStoreInitComplete hides the banner and the
        // remove-ads button if ads are already marked removed.
        IAPStoreFront.init_completed += onStoreInitComplete;
	}
	
	void Start()
	{
		m_google_analytics = FindObjectOfType<GoogleAnalyticsV3>();
		//Position GameObjects
		m_ground.transform.localScale = new Vector3(m_ground.transform.localScale.x * ((m_half_screen.x * 2f) / m_ground.renderer.bounds.size.x), m_half_screen.y*(4f/5f), 0f);
		// The ground's x scale is multiplied by screen width over its rendered width, so a ground
		// 5 units wide on a 10-unit screen doubles in x. Its y scale becomes four fifths of the
		// half screen height. It is then placed at the height 10% up the viewport.
		m_ground.transform.position = new Vector3(0f, Camera.main.ViewportToWorldPoint(new Vector3(0f, 0.1f, 0f)).y, m_ground.transform.position.z);
		
		//Draw pre game objects
		m_best_score_text.gameObject.SetActive(false);
		m_your_score_text.gameObject.SetActive(false);
		m_tutorial_text.gameObject.SetActive(false);
		m_revive_text.gameObject.SetActive(false);
		m_gems_text.text = m_gems.ToString();
		updateGemTextScaleToGemCount();
		m_score_text.text = m_score.ToString();
		m_combo_text.text = m_multiplier.ToString();
		m_remove_ads_button.gameObject.SetActive(!AdsRemoved);
		
		ShareSheetManager.m_instance.setValue("0");
        // A stored 1 means muted; the toggles are set from these values here, and toggleSFX and
        // toggleBGM write them.
        m_sfx_toggle.isOn = Encryption.ReadEncrypted(PREFS_SFX_OFF, 0) == 1;
        m_bgm_toggle.isOn = Encryption.ReadEncrypted(PREFS_BGM_OFF, 0) == 1;

		//GameFunctions	
		spawnStart();
        // The opening strip is already built when the pre-game state begins.
        preGameEvent();
	}
	
	void Update()
	{
		// While on the title screen, titleScreenEvent is called every frame.
		if (m_game_state == GameStateListener.GameState.TITLESCREEN)
		{
			titleScreenEvent();
		}

        // Update the value for moving in/out of the in-game shop.
        m_camera_zoom_time += ((m_is_camera_in_shop)?1:-1)*Time.deltaTime;
        // The zoom time moves toward the duration while the shop is open and toward 0 otherwise,
        // and is held within that range.
        m_camera_zoom_time = Mathf.Min(Mathf.Max(m_camera_zoom_time, 0f), CAMERA_ZOOM_DURATION);
        float percent = m_camera_zoom_time/CAMERA_ZOOM_DURATION;
        // Ease-in-out quadratic: the first half speeds up and the second half slows down. At 0.25
        // s of a 1 s zoom, percent is 0.25, doubled to 0.5, giving 0.5 × 0.5 × 0.5 = 0.125.
        if((percent/=.5f)<1)
            percent = .5f*percent*percent;
        else
            percent = -.5f * ((--percent)*(percent-2) - 1);
        
		// Interpolates from the default size of 5 down to the zoomed size; with 0.125 and 3.75 the
		// size is 5 − 1.25 × 0.125 ≈ 4.84, and at 1 it reaches 3.75.
		Camera.main.orthographicSize = 5 - (5 - m_zoomed_camera_ortho_size)*percent*CAMERA_ZOOM_DURATION;

		//spawn more platforms if viewport is at this point
		if (Camera.main.WorldToViewportPoint(m_spawn_line).x < 1.5f)
		{
			// While the spawn line is less than half a screen past the right edge (viewport x
			// 1.5), one more element is added each frame, keeping content ahead of the camera.
			spawnObject();
		}
	}
	#endregion
	#region GamePlay
	/// <summary>
	/// Builds a strip around x = 0: one platform centred at 0, then platforms to its left until the
	/// left screen edge is covered, then spawnObject calls to the right until x passes 1.5
	/// half-widths. It expects m_spawn_count at 0 and m_current_zone at the start zone, as Awake
	/// and endGame leave them.
	/// </summary>
	void spawnStart()
	{
		m_spawn_pos = 0f; 
		
		// The zone may change m_spawn_y_offset and m_scarab_countdown through ref.
		GameObject platform_object = m_current_zone.spawnMapElement(m_spawn_count, ref m_spawn_y_offset, ref m_scarab_countdown);
		PoolableMapObjectController platform_controller = platform_object.GetComponent<PoolableMapObjectController>();
		platform_object.transform.position = new Vector3(m_spawn_pos, m_spawn_line.y, 0f);
		// Advances to the platform's right edge, where the next element starts.
		m_spawn_pos += platform_controller.getRendererBounds().extents.x;
		m_spawn_count++;
		m_spawn_line.x = m_spawn_pos;
		
		//enough to cover the left side of the screen
		float x_pos = -platform_controller.getRendererBounds().extents.x;
		// x_pos starts at the first platform's left edge; each platform to the left steps half its
		// width to its centre, is placed there, then steps another half width to its own left
		// edge.
		float y_off =  m_spawn_y_offset;
		// The left side uses its own y offset and a countdown of 100, leaving the shared offset
		// and scarab countdown of later spawns untouched.
		NordeVex.Encryption.ProtectedInt scarab_countdown = 100;
		// Elements on the left get indices -1, -2 and so on, so they never share an index with the
		// right side.
		int temp_count = -m_spawn_count;
		while (x_pos > -m_half_screen.x)
		{
			GameObject platform_object2 = m_current_zone.spawnMapElement(temp_count, ref y_off, ref scarab_countdown);
			PoolableMapObjectController platform_controller2 = platform_object2.GetComponent<PoolableMapObjectController>();
			x_pos -= platform_controller2.getRendererBounds().extents.x;
			platform_object2.transform.position = new Vector3(x_pos, m_spawn_line.y, 0f);
			x_pos -= platform_controller2.getRendererBounds().extents.x;
			temp_count--;
		}
		
		//more spawns...
		while (m_spawn_pos < m_half_screen.x + m_half_screen.x/2f)
		{
			// This loop fills to the right until the spawn position passes 1.5 half-widths from
			// the centre; with a half width of 4 that is x = 6.
			spawnObject();
		}
	}
	
	/// <summary>
	/// Spawns more objects offscreen
	/// </summary>
	void spawnObject()
	{
		// Places the next element right after the last one: the platform, optional food and gem
		// come from the current zone for this spawn count, and all share the platform's centre x.
		GameObject platform_object = null;
		GameObject food_object = null;
		GameObject gem_object = null;
		PoolableMapObjectController platform_controller = null;
		
		platform_object = m_current_zone.spawnMapElement(m_spawn_count, ref m_spawn_y_offset, ref m_scarab_countdown);
		
        if (m_spawn_food)
            food_object = m_current_zone.spawnFoodElement(m_spawn_count, m_spawn_y_offset);
		gem_object = m_current_zone.spawnGemElement(m_spawn_count, m_spawn_y_offset);
		
		// The switch comes after this element was drawn from the old zone, so with a length of 20
		// the element at count 20 still belongs to the previous zone and the new zone starts at
		// 21.
		if (m_spawn_count % m_zone_length == 0)
			m_current_zone = getWeightedZone();

		platform_controller = platform_object.GetComponent<PoolableMapObjectController>();

		// Steps to the new element's centre before placing it, then past its right edge
		// afterwards, so neighbouring elements touch.
		m_spawn_pos += platform_controller.getRendererBounds().extents.x;
		platform_object.transform.position = new Vector3(m_spawn_pos, m_spawn_line.y, 0f);
		// Food and gems keep the height the zone gave them; only their x is set.
		if (food_object != null)
			food_object.transform.position = new Vector3(m_spawn_pos, food_object.transform.position.y, 0f);
		if (gem_object != null)
			gem_object.transform.position = new Vector3(m_spawn_pos, gem_object.transform.position.y, 0f);
		
		m_spawn_pos += platform_controller.getRendererBounds().extents.x;
		m_spawn_count++;
		// Counted down once per right-side spawn; the zone receives the new value by ref on the
		// next spawn.
		m_scarab_countdown--;
		m_spawn_line.x = m_spawn_pos;
	}
	
	/// <summary>
	/// Handles Gem spawning, randomly spawning gem types
	/// </summary>
	/// <returns>Returns a Gem based on spawn weights</returns>
	public GameObject getGemObject()
	{
		// Returns null on every call where the countdown has not yet reached zero.
		m_gem_countdown--;
		if (m_gem_countdown <= 0)
		{
			m_gem_countdown = Random.Range(m_gem_countdown_min, m_gem_countdown_max);
			// Early in a run the roll lies between the spawn count and the weight total, so pools
			// with low indices become less likely as the count rises. Once the count reaches the
			// total, the roll equals the total and picks the first entry whose running sum reaches
			// it. With weights 5, 3, 2 and a spawn count of 4, a roll of 7 gives sums 5 then 8 and
			// picks index 1.
			float roll = m_gem_weight_total;
			if (m_spawn_count < m_gem_weight_total)
				roll = Random.Range(m_spawn_count, m_gem_weight_total);
			float current_weight = 0f;

			for (int i = 0; i < m_gem_weights.Length; i++)
			{
				current_weight += m_gem_weights[i];
				// The >= comparison means a roll exactly on a boundary picks the earlier pool.
				if (current_weight >= roll)
					return m_gem_pools[i].getObject();
			}
		}

		return null;
	}
	
	/// <summary>
	/// Used in spawning
	/// </summary>
	/// <returns>A newly instantiated random zone based on the weighted values</returns>
	Zone getWeightedZone()
	{
		// Chooses the weight tier by spawn count. Each branch rolls a float between 0 and that
		// tier's total and returns the first zone whose running sum exceeds it. With hard weights
		// 2, 0, 3 and a roll of 2.5, the sums 2, 2, 5 select the third zone; a zone with weight 0
		// is never picked.
		if (m_spawn_count > m_easy_platforms + m_medium_platforms)
		{
            float weight = Random.Range(0f, m_total_weight.hard_weight);
            float current_weight = 0f;
            foreach (ZoneWeights zone in m_zone_weights)
            {
                current_weight += zone.hard_weight;
                if (current_weight > weight)
                    return zone.getZone(this);
            }
		}
		else if (m_spawn_count > m_easy_platforms)
		{
            float weight = Random.Range(0f, m_total_weight.medium_weight);
            float current_weight = 0f;
            foreach (ZoneWeights zone in m_zone_weights)
            {
                current_weight += zone.medium_weight;
                if (current_weight > weight)
                    return zone.getZone(this);
            }
		}
		else
		{
            float weight = Random.Range(0f, m_total_weight.easy_weight);
            float current_weight = 0f;
            foreach (ZoneWeights zone in m_zone_weights)
            {
                current_weight += zone.easy_weight;
                if (current_weight > weight)
                    return zone.getZone(this);
            }
		}
		// Reached only if no running sum exceeds the roll, as when every weight in the tier is 0.
		return null;
	}

    /// <summary>
    /// Adds each zone's three weights onto whatever m_total_weight already holds; Awake calls it
    /// once.
    /// </summary>
    void countZoneWeights()
    {
        foreach (ZoneWeights zone in m_zone_weights)
        {
            m_total_weight.easy_weight += zone.easy_weight;
            m_total_weight.medium_weight += zone.medium_weight;
            m_total_weight.hard_weight += zone.hard_weight;
        }
    }

	/// <summary>
	/// Start the game
	/// </summary>
	public void startGame()
	{
		// The banner is shown even if a round is already running; everything else is guarded by
		// m_running.
		if (m_banner != null && !AdsRemoved) {
			m_banner.show();
		}

		if (!m_running)
		{
            BlackFadeSpriteController.lightsOn();
			m_is_camera_in_shop = false;
            // Fades the calm music out and the in-game music in over 2 seconds, up to volume 0.45;
            // endGame runs the reverse.
            StartCoroutine(crossFadeSources(m_calm_music, m_ingame_music, 2f, 0.45f));
            m_ingame_music.Play();
			
			m_running = true;
			
			// A new round gets its revive back, and the score and combo restart at 0 and 1.
			m_respawned = false;
			m_score = 0;
			m_multiplier = 1;
			
			m_best_score_text.gameObject.SetActive(false);
			m_your_score_text.gameObject.SetActive(false);
			m_gems_text.text = m_gems.ToString();
			updateGemTextScaleToGemCount();
			m_score_text.text = m_score.ToString();
			m_combo_text.text = m_multiplier.ToString();
			
			m_spotlight.gameObject.SetActive(false);
			m_spotlight_particles.SetActive(false);
			
			playingEvent();
			//show the jump tutorial
			if (!m_shown_jump_tutorial)
			{
				// The jump tutorial appears only on the first start; the angle tutorial follows in
				// increasePoints.
				m_shown_jump_tutorial = true;
				GetComponent<TutorialController>().showNextTutorial();
			}

			m_google_analytics.LogScreen("StartGame");
			m_rounds_played++;
		}
	}
	
	
	/// <summary>
	/// Pause the game
	/// </summary>
	public void pauseGame()
	{		
		// Re-enables the revive buttons; the watch-ad button is enabled only when
		// DockyardAdSettings reports a network connection.
		m_pay_gems_button.interactable = true;
        m_no_thanks_button.interactable = true;
        if (DockyardAdSettings.HasNetworkConnection) {
            m_watch_ad_button.interactable = true;
        } else {
            m_watch_ad_button.interactable = false;
        }
		
        BlackFadeSpriteController.lightsOff();
		GetComponent<TutorialController>().hideTutorialText();
		m_revive_text.gameObject.SetActive(true);
		m_spotlight.gameObject.SetActive(false);
		m_spotlight_particles.SetActive(false);
		m_google_analytics.LogScreen("PausedGame");
		// The share sheet receives the score as it stands at this moment.
		ShareSheetManager.m_instance.setValue(m_score.ToString());

		// One revive per round: the first pause enters the paused state and marks the revive as
		// used, and a second pause ends the game.
		if (m_respawned)
		{
			//fall into an early grave
			endGame();
		}
		else
		{
			pausedEvent();
			m_respawned = true;
		}
	}
	
	/// <summary>
	/// Resume game.
	/// </summary>
	public void resumeGame()
	{
        // Disabled at once, and enabled again below only when the player has too few gems.
        m_pay_gems_button.interactable = false;

		//can pass valid check
		if (m_gems >= m_respawn_cost)
		{
            m_no_thanks_button.interactable = false;
            m_revive_text.gameObject.SetActive(false);
			BlackFadeSpriteController.lightsOn();
			m_google_analytics.LogEvent("Gameplay", "Resume Game", "Pay Gems", m_respawn_cost);
			// Subtracts the cost and refreshes the counter; the new count is saved only later, by
			// endGame or OnApplicationQuit.
			m_gems-=m_respawn_cost;
			m_gems_text.text = m_gems.ToString();
			updateGemTextScaleToGemCount();
			resumedEvent();
		}
		//can't pass valid check
		else
		{
			//tell the user that they don't have enough gems
			GemShopController.Instance.IsOnscreen = true;
			// With too few gems the gem shop opens and the game state is left as it is.
			m_pay_gems_button.interactable = true;
		}
    }

    public void logNoThanksButton() {
        m_google_analytics.LogEvent("Gameplay", "Resume Game", "No Thanks", 0);
    }

	public void watchAdResumeGame() {
		m_google_analytics.LogEvent("Gameplay", "Resume Game", "Watch Ad", 0);
		m_watch_ad_button.interactable = false;

		if (m_banner != null) {
			m_banner.hide();
		}

		// The order of the checks matters: the rewarded ad is shown only when it exists, and the
		// interstitial count is reset only if show returned true and an interstitial exists.
		// processWatchedAd is passed as the ad's callback.
		if (m_reward_interstitial != null && m_reward_interstitial.show("retry", processWatchedAd) && m_interstitial != null) {
			//reset the count for banner based removal ads if the user watches a banner for regular removal ads
			m_interstitial.resetCount();
		}
	}

	/// <summary>
	/// Process the watched ad.
	/// </summary>
	void processWatchedAd(RewardInterstitialOutcome outcome, string returnedAdValue) {
		//turn off the sprite
        m_revive_text.gameObject.SetActive(false);
        BlackFadeSpriteController.lightsOn();

		//respawn in the game
		if (m_banner != null && !AdsRemoved) {
			m_banner.show();
		}
		
		// The outcome is ignored unless the game is still paused; any outcome other than SKIPPED
		// revives the player, and SKIPPED ends the round.
		if (m_game_state == GameStateListener.GameState.PAUSED) {
			if (outcome != RewardInterstitialOutcome.SKIPPED) {
                m_no_thanks_button.interactable = false;
				resumedEvent();
			} else {
                m_no_thanks_button.interactable = false;
				endGame();
			}
		}
	}
	
	/// <summary>
	/// End the game
	/// </summary>
	public void endGame()
	{
        // Write gems and score in case they were overwritten
        Encryption.WriteEncrypted(PREFS_GEM_COUNT, m_gems.ToString());
        // Together with the gem write above, this saves progress before this round's score is
        // compared with the best.
        Encryption.WriteEncrypted(PREFS_BEST_SCORE, m_best_score.ToString());

		// increaseCounter runs only when an interstitial exists and ads are not removed; when it
		// returns true, the banner is hidden.
		if (m_interstitial != null && !AdsRemoved && m_interstitial.increaseCounter()) {
			if (m_banner != null) {
				m_banner.hide();
			}
		}

		//turn off the sprite
        m_revive_text.gameObject.SetActive(false);
        BlackFadeSpriteController.lightsOff();
        StartCoroutine(crossFadeSources(m_ingame_music, m_calm_music, 2f, 0.45f));

		// A new best is saved at once, and the rate prompt is considered only for a new best above
		// 50.
		if (m_score > m_best_score)
		{
			m_best_score = m_score;
			Encryption.WriteEncrypted(PREFS_BEST_SCORE, m_best_score.ToString());
			//Determine if app rate needs to be shown
			if (m_best_score > 50 && m_rate_manager.isRatePromptTime()) {
				m_rate_manager.showRatePopup(false);
			}
		}
		m_best_score_text.text = m_best_score.ToString();
		m_your_score_text.text = m_score.ToString();
		m_best_score_text.gameObject.SetActive(true);
		m_your_score_text.gameObject.SetActive(true);
		
		//report score to Google Play
		if (Social.localUser.authenticated) {
            // Reported only for an authenticated user; the result callback does nothing.
            Social.ReportScore((int)m_score, GOOGLE_PLAY_LEADERBOARD_ID, success => { } );
		}

		//game was played
		if (m_score == 0) {
			// A round that ends with 0 points reports its own achievement.
			m_achievements.reportZeroScoreComplete();
		}
		
		//Report high score to Achievements
		m_achievements.reportHighScore(m_score);

		//Report high combo to Achievements
		m_achievements.reportHighCombo(m_multiplier);
		
		//clean up the objects
		foreach (BouncePoolableObject obj in FindObjectsOfType<BouncePoolableObject>())
		{
			// Every BouncePoolableObject in the scene is removed here, before spawnStart builds a
			// fresh strip below.
			obj.remove();
		}
		
		gameObject.GetComponent<TutorialController>().m_first_scarab = null;
		
		//post game call
		postgameEvent ();
		
		//reset the camera
		m_camera_controller.reset();
		
		//reset the spawning
		m_current_zone = m_start_zone;
		// Returns spawning to the state Awake set up, so spawnStart begins again at index 0 in the
		// start zone.
		m_spawn_y_offset = 0f;
		m_spawn_count = 0;
		m_scarab_countdown = 3;
		spawnStart();
		
		m_running = false;
		
		m_google_analytics.LogScreen("EndGame");
	}
	
	/// <summary>
	/// Turns on the shop zoom in Update and the spotlight, and hides the result texts.
	/// </summary>
	public void showInGameShop()
	{
		BlackFadeSpriteController.lightsOff();
		m_is_camera_in_shop = true;
		m_spotlight.gameObject.SetActive(true);
		m_spotlight_particles.SetActive(true);
		m_best_score_text.gameObject.SetActive(false);
		m_your_score_text.gameObject.SetActive(false);
		
		GetComponent<InGameShopManager>().updateStoreFrontView();
		m_google_analytics.LogScreen("InGameShop");
		
		ingameshopEvent();
		
	}
	
	public void exitInGameShop()
	{
		// Restores the last owned hat before saving its index under shopIndex and logging the
		// selected hat.
		GetComponent<InGameShopManager>().setPlayerHatToLastOwned();
		
		BlackFadeSpriteController.lightsOn();
		m_is_camera_in_shop = false;
		NordeVex.Encryption.Encryption.WriteEncrypted ("shopIndex", GetComponent<InGameShopManager> ().LastOwnedHatIndex.ToString ());
		m_google_analytics.LogEvent("Metagame", "Select Purchased Hat", GetComponent<InGameShopManager> ().CurrentShopItem.Hat.ToString (), 0L);
		BlackFadeSpriteController.lightsOn();
		titleScreenEvent();
	}

	public void openGemShop() {
		m_google_analytics.LogScreen("GemShop");
		GemShopController.Instance.IsOnscreen = true;
	}

	public void closeGemShop() {
		m_google_analytics.LogScreen("InGameShop");
		GemShopController.Instance.IsOnscreen = false;
	}
	
	public void showLeaderboard()
	{
		m_google_analytics.LogEvent(new EventHitBuilder ().SetEventAction("Opened Leaderboards").SetEventCategory("Metagame"));
		// When the player is not signed in, it authenticates first and shows the leaderboard only
		// on success; a failed sign-in does nothing more.
		if (Social.localUser.authenticated) {
			Social.ShowLeaderboardUI();
		} else {
			Social.localUser.Authenticate(success => {
				if (success) {
					Social.ShowLeaderboardUI();
				}
			});
		}
	}
	
	/// <summary>
	/// Leaves the shop view: the spotlight goes off and the camera zoom reverses.
	/// </summary>
	public void openSettings()
	{
		m_google_analytics.LogScreen("Settings");
		m_spotlight.SetActive(false);
		m_spotlight_particles.SetActive(false);
		m_is_camera_in_shop = false;
		BlackFadeSpriteController.lightsOn();
		settingsEvent();
	}
	
	public void closeSettings()
	{
		titleScreenEvent();
	}
	
	public void increasePoints()
	{
		// Each point adds the current combo; with a combo of 3, a score of 10 becomes 13.
		m_score+= m_multiplier;
		m_score_text.text = m_score.ToString();
		
		//show the angle tutorial
		if (!m_shown_angle_tutorial)
		{
			// The angle tutorial shows after the first point scored in this session.
			m_shown_angle_tutorial = true;
			GetComponent<TutorialController>().showNextTutorial();
		}
		
	}
	
	public void increaseMultiplier()
	{
		// Rises by one per call; only startGame sets it back to 1.
		m_multiplier ++;
		m_combo_text.text = m_multiplier.ToString();
		m_combo_image.pop();
	}
	public void increaseGems(int value)
	{
		// Updates the in-memory count and the counter; saving happens in endGame or
		// OnApplicationQuit.
		m_gems += value;
		m_gems_text.text = m_gems.ToString();
		updateGemTextScaleToGemCount();
		m_gems_image.pop();
	}


	
	public int getGemCount()
	{
		return m_gems;
	}
	#endregion
	
	#region Sounds
	/// <summary>
	/// Toggles the checking that mutes SFX 
	/// </summary>
	public void toggleSFX()
	{
		// The hop sound source follows the global SFX mute, and the new state is saved as 1 for
		// muted or 0 otherwise.
		SFXPlayerSingleton.Instance.mute = !SFXPlayerSingleton.Instance.mute;
		m_player_hop_sfx_source.mute = SFXPlayerSingleton.Instance.mute;
        Encryption.WriteEncrypted(PREFS_SFX_OFF, SFXPlayerSingleton.Instance.mute ? "1" : "0");
		m_google_analytics.LogEvent("Configuration", "Toggle Sound Effects", SFXPlayerSingleton.Instance.mute.ToString(), 0);
	}
	
	/// <summary>
	/// Toggles the checking that mutes BGM
	/// </summary>
	public void toggleBGM()
	{
        // The calm music holds the state, and the other two sources copy it so all three stay in
        // step.
        m_calm_music.mute = !m_calm_music.mute;
        m_ingame_music.mute = m_calm_music.mute;
        m_intense_music.mute = m_calm_music.mute;
        Encryption.WriteEncrypted(PREFS_BGM_OFF, m_calm_music.mute ? "1" : "0");
        m_google_analytics.LogEvent("Configuration", "Toggle Music", m_calm_music.mute.ToString(), 0);
	}
    #endregion

    /// <summary>
    /// Changes both volumes linearly over the duration, one step per frame. With a duration of 2
    /// and volume 0.45, after 0.5 s percent is 0.25, giving 0.3375 to the first source and 0.1125
    /// to the second.
    /// </summary>
    IEnumerator crossFadeSources(AudioSource source1, AudioSource source2, float duration, float volume) {
        float startTime = Time.time;
        float endTime = startTime + duration;
        while (Time.time < endTime) {
            float percent = (Time.time - startTime)/duration;
            source1.volume = (1 - percent)*volume;
            source2.volume = percent*volume;
            yield return null;
        }
    }
	
	public void updateGemTextScaleToGemCount()
	{
		// Shrinks the counter text as the count grows: up to 9999 the scale is 3, from 10000 to
		// 99999 it is 2.5, and above that it is 2.
		if(m_gems > 99999)
		{
			m_gems_text.transform.localScale = new Vector3(2, 2, 1);
		}
		else if(m_gems > 9999)
		{
			m_gems_text.transform.localScale = new Vector3(2.5f, 2.5f, 1);
		}
		else
		{
			m_gems_text.transform.localScale = new Vector3(3, 3, 1);
		}
	}
	
	public void showShareSheetAndTakeScreenshotIfAndroid()
	{
		// The screenshot is taken before the sheet opens.
		ShareSheetManager.TakeScreenShot();
		ShareSheetManager.m_instance.showShareSheet();
	}

	static System.Action<bool> hl;
	static System.Action<bool> hm;

	/// <summary>
	/// Used to buy an un consumable
	/// </summary>
	public void purchaseToRemoveAds() {
		// On success the flag is set, the banner and button are hidden, and the flag is saved; on
		// failure only debug builds log the message.
		System.Action<bool, string> response = (success, message) => {
			if (success) {
				AdsRemoved = true;

				if (m_banner != null) {
					m_banner.hide();
				}
				
				m_remove_ads_button.gameObject.SetActive(false);
				Encryption.WriteEncrypted(PREFS_ADS_REMOVED, AdsRemoved ? "1" : "0");
				Instance.m_google_analytics.LogEvent("IAP", "Purchase", "Remove Ads", 0);
				
				if (Debug.isDebugBuild) {
					Debug.Log("Ad removal purchase was a success!");
				}
			} else {
				if (Debug.isDebugBuild) {
					Debug.Log("Ad removal purchase failed: " + message);
				}
			}
		};
		string productId = "remove_ads";
		IAPStoreFront.Instance.purchaseNonConsumable(productId, response);
	}
	
	/// <summary>
	/// Used on iOS to restore items
	/// </summary>
	public void restoreCompletedTransactionsOnIOS() {
		System.Action<string> response = (product_id) => {
			// Accepts both spellings of each product id. A restored fez is unlocked and saved, and
			// a restored ad removal goes through the same steps as a purchase.
			if(product_id == "FezHat" || product_id == "fez_hat"){
				InGameShopManager.Instance.unlockTheFez();
				Encryption.WriteEncrypted("Super Fez", "true");
			}
			if (product_id == "Remove_Ads" || product_id == "remove_ads") {
				AdsRemoved = true;

				if (m_banner != null) {
					m_banner.hide();
				}
				
				m_remove_ads_button.gameObject.SetActive(false);
				Encryption.WriteEncrypted(PREFS_ADS_REMOVED, AdsRemoved ? "1" : "0");
			}
		};

		IAPStoreFront.Instance.restoreCompletedTransactions(response);
	}

	public void onStoreInitComplete() {
		// Does nothing unless ads are already marked as removed.
		if (AdsRemoved) {
			if (m_banner != null) {
				m_banner.hide();
			}
			
			m_remove_ads_button.gameObject.SetActive(false);
			Encryption.WriteEncrypted(PREFS_ADS_REMOVED, AdsRemoved ? "1" : "0");
		}
	}

	public void OnApplicationQuit() {
		// Analytics are sent only when Start found an analytics object.
		if (m_google_analytics != null) {
			m_google_analytics.LogEvent(new EventHitBuilder ().SetEventAction ("Game Exit").SetEventCategory ("Metagame").SetEventLabel ("Gems on Exit").SetEventValue (m_gems));
			m_google_analytics.LogEvent ("Metagame", "Game Exit", "Rounds Played", m_rounds_played);
			m_google_analytics.StopSession ();
		}

		// Make sure these keep their data at all times.
		Encryption.WriteEncrypted (PREFS_ADS_REMOVED, AdsRemoved ? "1" : "0");
		// Saves the ad flag, gems and best score, then PlayerPrefs.Save writes the prefs to disk.
		Encryption.WriteEncrypted(PREFS_GEM_COUNT, m_gems.ToString());
		Encryption.WriteEncrypted(PREFS_BEST_SCORE, m_best_score.ToString());

		PlayerPrefs.Save ();
	}

	// Clears the in-memory data that we should not be able to transfer through save data.
	public void clearData() {
		// Resets only the in-memory values and writes nothing, so saved data stays as it is until
		// the next write.
		m_gems = 0;
		m_best_score = 0;
		AdsRemoved = false;
	}

}
