/*
 * The "Game" scene: camera rig, GameManager (with its tutorial, hat shop and achievements), the UI
 * canvas and its panels, the frog, every object pool the game spawns from, the creeping wall,
 * parallax scenery, sound, and the menu buttons that live in the world.
 *
 * World layout (units, camera at x 0 and orthographic size 5, so the view is 17.8 x 10): map
 * elements spawn on the line 1.75 below the centre; platform tops lie at their y offset (-1.3 to
 * 1.6); lava fills the gaps with its top at -3.25; the frog starts at (0, 1.5) above the first
 * platform (top at 0); the wall starts at the left edge.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using State = GameStateListener.GameState;

static partial class Scenes
{
	// Easy, medium and hard spawn weights of each zone: plain platforms, breaking, horizontal
	// movers and tilting first; fire, crushing, moving and mixed zones grow harder.
	static readonly Dictionary<string, float[]> ZONE_WEIGHTS = new Dictionary<string, float[]> {
		{ "FireballZone", new float[] { 6, 8, 8 } },
		{ "BreakingZone", new float[] { 10, 8, 5 } },
		{ "ShrinkingZone", new float[] { 8, 8, 6 } },
		{ "CrushingZone", new float[] { 4, 8, 8 } },
		{ "HorizontalZone", new float[] { 10, 7, 4 } },
		{ "TiltingZone", new float[] { 10, 7, 4 } },
		{ "RippleZone", new float[] { 8, 7, 5 } },
		{ "FireWaveZone", new float[] { 2, 6, 10 } },
		{ "RandomZone", new float[] { 2, 6, 10 } },
		{ "MovementZone", new float[] { 2, 6, 10 } },
		{ "SpinZone", new float[] { 4, 6, 6 } },
		{ "UnstableZone", new float[] { 1, 5, 10 } },
	};

	public static void BuildGame()
	{
		// Panels is a shared static list that every Panel call and the gem shop append to.
		// Clearing it first means it holds only the panels built by this run of the method.
		Panels.Clear();
		// These three statics are read by the prefab builders (Platform, Bordered,
		// BreakingPlatformPool, TemplePrefab). Those run later in this method when the pools and
		// parallax layers are built, so these must be assigned first.
		s_jump_material = new PhysicsMaterial2D { name = "Jump" };
		s_stone = Paint("Stone");
		s_cracked_stone = Paint("CrackedStone");

		// Camera: the rig follows the frog; the camera inside it shakes about its local origin.
		GameObject rig = Node("CameraRig", null, 0, 0, -10);
		// The camera sits at the rig's local origin, so its world z is the rig's -10. Every rig
		// child placed at local z 10 (logo, shop arrows, ability button) lands on world z 0.
		GameObject camera = Node("Main Camera", rig.transform, 0, 0, 0);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().orthographicSize = 5;
		camera.AddComponent<ShakeyCam>();
		CameraController camera_controller = rig.AddComponent<CameraController>();
		camera_controller.m_damp_time = 0.25f;

		// The fade hangs in front of the camera at local z 1. A 1-unit square scaled to 18 x 10
		// just covers the 17.8 x 10 view and moves with it, shake included.
		GameObject black_fade = Node("BlackFade", camera.transform, 0, 0, 1);
		Draw(black_fade, 100, 100, 100).color = Color.black;
		black_fade.transform.localScale = new Vector3(18f, 10f, 1f);
		black_fade.AddComponent<BlackFadeSpriteController>().m_alpha_max = 0.6f;

		// The tutorial, hat shop and achievements share the GameManager's object. Only
		// achievements and the camera controller get the manager reference here; the tutorial and
		// shop fields are filled at the end of the method.
		GameObject manager_object = Node("GameManager", null, 0, 0);
		GameManager manager = manager_object.AddComponent<GameManager>();
		TutorialController tutorial = manager_object.AddComponent<TutorialController>();
		InGameShopManager shop = manager_object.AddComponent<InGameShopManager>();
		BounceAchievementManager achievements = manager_object.AddComponent<BounceAchievementManager>();
		achievements.m_manager = manager;
		camera_controller.m_manager = manager;

		// As a child of the rig, the logo follows the camera and stays 3 units above the view's
		// centre at world z 0.
		GameObject logo = Node("Logo", rig.transform, 0, 3f, 10);
		Draw(logo, 500, 120, 105);
		// Fade values per state: 1 at start and end, 0 while running, each change taking 0.5 s.
		GameStateFade logo_fade = logo.AddComponent<GameStateFade>();
		logo_fade.m_manager = manager;
		logo_fade.m_start_state = State.PREGAME;
		logo_fade.m_start_fade = 1;
		logo_fade.m_running_fade = 0;
		logo_fade.m_end_fade = 1;
		logo_fade.m_fade_time = 0.5f;

		GameObject rate_object = Node("RateManager", null, 0, 0);
		// The same RateManager is used twice: the title's RATE button calls its showRatePopup, and
		// the manager keeps it as m_rate_manager.
		RateManager rate = rate_object.AddComponent<RateManager>();
		rate.m_bundle_id = "com.dockyard.bounce";
		rate.m_apple_id = "000000000";

		Node("ShareSheetManager", null, 0, 0).AddComponent<ShareSheetManager>();

		// The UI.
		Transform canvas = UiNode("Canvas", null, 640, 360, 1280, 720).transform;

		// Canvas coordinates run 0 to 1280 by 0 to 720, so (60, 670) is the top-left corner. The
		// gem counter is parented to the canvas, not to a panel, so no state fader hides it.
		GameObject gem_image = UiNode("GemImage", canvas, 60, 670, 64, 64);
		gem_image.tag = "GemImage";
		gem_image.AddComponent<Image>().sprite = Art(64, 64);
		// Pop gives the icon a PopAnimator that scales it to 1.4 over 0.4 s.
		manager.m_gems_image = Pop(gem_image);
		manager.m_gems_text = Label("GemsText", canvas, 150, 670, "0", 32);

		// The HUD is shown while running, paused or resumed.
		GameObject hud = Panel("HudPanel", canvas, manager, State.RUNNING, State.PAUSED, State.RESUMED);
		manager.m_score_text = Label("ScoreText", hud.transform, 640, 660, "0", 56);
		GameObject combo_image = UiNode("ComboImage", hud.transform, 1180, 660, 96, 64);
		combo_image.AddComponent<Image>().sprite = Art(96, 64);
		manager.m_combo_image = Pop(combo_image);
		manager.m_combo_text = Label("ComboText", combo_image.transform, 1180, 660, "1", 32);

		// The tutorial text, scarab hint and both score labels sit directly on the canvas, outside
		// every panel. The scarab hint starts inactive and is later handed to the tutorial.
		manager.m_tutorial_text = Label("TutorialText", canvas, 640, 480, "", 40);
		GameObject scarab_hint = UiNode("ScarabHint", canvas, 520, 480, 64, 64);
		scarab_hint.AddComponent<Image>().sprite = Art(64, 64);
		scarab_hint.SetActive(false);
		manager.m_best_score_text = Label("BestScoreText", canvas, 640, 540, "0", 40);
		manager.m_your_score_text = Label("YourScoreText", canvas, 640, 600, "0", 64);

		// Shown in the pregame, title and game-over states, which never overlap the HUD's states.
		GameObject title = Panel("TitlePanel", canvas, manager, State.PREGAME, State.TITLESCREEN, State.GAME_OVER);
		// The bottom row sits at y 110, 240 apart: 160, 400, 640, 880, 1120. SETTINGS shares
		// (1180, 660) with the HUD's combo image, but the two panels are never shown at once.
		ButtonNode("Play", title.transform, 640, 300, "PLAY", manager.startGame);
		ButtonNode("Shop", title.transform, 160, 110, "HATS", manager.showInGameShop);
		ButtonNode("Leaderboard", title.transform, 400, 110, "SCORES", manager.showLeaderboard);
		ButtonNode("Share", title.transform, 640, 110, "SHARE", manager.showShareSheetAndTakeScreenshotIfAndroid);
		ButtonNode("Rate", title.transform, 880, 110, "RATE", rate.showRatePopup);
		manager.m_remove_ads_button = ButtonNode("RemoveAds", title.transform, 1120, 110, "NO ADS", manager.purchaseToRemoveAds);
		ButtonNode("Settings", title.transform, 1180, 660, "SETTINGS", manager.openSettings);

		// Only the paused state shows the revive choices.
		GameObject revive = Panel("RevivePanel", canvas, manager, State.PAUSED);
		manager.m_revive_text = Label("ReviveText", revive.transform, 640, 560, "REVIVE?", 56);
		// The button has no label of its own; its child PayGemsText shows the gem price, starting
		// at "20".
		manager.m_pay_gems_button = ButtonNode("Resume", revive.transform, 460, 330, null, manager.resumeGame);
		manager.m_pay_gems_text = Label("PayGemsText", manager.m_pay_gems_button.transform, 460, 330, "20", 32);
		manager.m_watch_ad_button = ButtonNode("WatchAd", revive.transform, 820, 330, "WATCH AD", manager.watchAdResumeGame);
		// The button is logged before endGame is called, while the game is still in its paused
		// state.
		manager.m_no_thanks_button = ButtonNode("NoThanks", revive.transform, 640, 160, "NO THANKS", () => {
			manager.logNoThanksButton();
			manager.endGame();
		});

		// Shown only in the hat shop state.
		GameObject shop_panel = Panel("ShopPanel", canvas, manager, State.INGAMESHOP);
		shop.m_item_name_text = Label("ItemName", shop_panel.transform, 640, 620, "", 44);
		shop.m_gem_cost_text = Label("ItemCost", shop_panel.transform, 640, 560, "", 36);
		shop.m_2x_message_text = Label("DoubleGems", shop_panel.transform, 640, 500, "DOUBLE GEMS!", 32);
		shop.m_buy_button = ButtonNode("BuyItem", shop_panel.transform, 640, 140, "BUY", shop.buyCurrentShopItem);
		// Both buy buttons sit at the same spot and call the same method. The shop holds both
		// references, so which one the player sees is up to InGameShopManager.
		shop.m_buy_with_cash_button = ButtonNode("BuyWithCash", shop_panel.transform, 640, 140, null, shop.buyCurrentShopItem);
		shop.m_fez_price_text = Label("FezPrice", shop.m_buy_with_cash_button.transform, 640, 140, "", 28);
		shop.m_back_button = ButtonNode("ExitShop", shop_panel.transform, 1180, 660, "BACK", manager.exitInGameShop);
		// The "+" sits just right of the gem counter (icon at 60, count at 150) and is part of the
		// shop panel.
		ButtonNode("GemShop", shop_panel.transform, 280, 670, "+", manager.openGemShop);

		GameObject settings = Panel("SettingsPanel", canvas, manager, State.SETTINGS);
		manager.m_sfx_toggle = ToggleNode("SoundToggle", settings.transform, 540, 480, "SOUND OFF", manager.toggleSFX);
		manager.m_bgm_toggle = ToggleNode("MusicToggle", settings.transform, 540, 360, "MUSIC OFF", manager.toggleBGM);
		ButtonNode("Restore", settings.transform, 640, 230, "RESTORE PURCHASES", manager.restoreCompletedTransactionsOnIOS);
		ButtonNode("CloseSettings", settings.transform, 1180, 660, "BACK", manager.closeSettings);
		// The debug strip is a plain UI node, not a Panel. It has no fader of its own and is not
		// added to Panels, so it appears and fades with the settings panel it belongs to.
		GameObject debug = UiNode("DebugPanel", settings.transform, 640, 90, 1280, 120);
		debug.AddComponent<DebugOnly>();
		ButtonNode("ClearPurchases", debug.transform, 380, 90, "CLEAR PURCHASES", shop.clearPurchases);
		ButtonNode("ClearData", debug.transform, 900, 90, "CLEAR DATA", manager.clearData);

		// The gem shop is built without Panel, so it has no CanvasGroup or state fader and no game
		// state shows or hides it here. It is still appended to Panels once its tiers are built.
		GameObject gem_shop_panel = UiNode("GemShopPanel", canvas, 640, 360, 1280, 720);
		gem_shop_panel.AddComponent<Image>().color = new Color(0, 0, 0, 0.8f);
		GemShopController gem_shop = gem_shop_panel.AddComponent<GemShopController>();
		Label("GemShopTitle", gem_shop_panel.transform, 640, 620, "GET GEMS", 48);
		gem_shop.TierPricesText = new Text[4];
		gem_shop.TierGemQuantities = new Text[4];
		// Four tiers at x = 250 + 260 * i, giving 250, 510, 770 and 1030, centred on 640. Each
		// tier's quantity sits 40 above the button and its price 40 below.
		for (int i = 0; i < 4; i++)
		{
			// Copying i gives each lambda its own index. A lambda capturing i itself would see its
			// final value, so every button would call purchaseGems(4).
			int tier = i;
			float x = 250 + 260 * i;
			Button button = ButtonNode("GemTier" + tier, gem_shop_panel.transform, x, 360, null, () => gem_shop.purchaseGems(tier));
			gem_shop.TierGemQuantities[i] = Label("GemQuantity" + tier, button.transform, x, 400, "", 32);
			gem_shop.TierPricesText[i] = Label("GemPrice" + tier, button.transform, x, 320, "", 28);
		}
		ButtonNode("CloseGemShop", gem_shop_panel.transform, 1180, 660, "CLOSE", manager.closeGemShop);
		Panels.Add(gem_shop_panel);

		// The frog.
		GameObject player_object = Node("Player", null, 0, 1.5f);
		// The frog gets a dynamic body with gravity and a solid 0.5 x 0.5 box, unlike the
		// kinematic platform bodies.
		player_object.tag = "Player";
		Draw(player_object, 50, 50, 49);
		Body(player_object, false, 1);
		Box(player_object, 0.5f, 0.5f, false);
		player_object.AddComponent<Animator>();
		AudioSource hop = player_object.AddComponent<AudioSource>();
		PlayerController player = player_object.AddComponent<PlayerController>();
		player.m_manager = manager;
		// Four overlaid renderers at the same offset, drawn in order: body, limbs, hat, hat
		// correction (sorting 50 to 53).
		player.m_body_renderer = Draw(Node("Body", player_object.transform, 0, 0.07f), 64, 64, 50);
		player.m_limbs_renderer = Draw(Node("Limbs", player_object.transform, 0, 0.07f), 64, 64, 51);
		player.m_hat_renderer = Draw(Node("Hat", player_object.transform, 0, 0.07f), 64, 64, 52);
		player.m_correction_renderer = Draw(Node("HatCorrection", player_object.transform, 0, 0.07f), 64, 64, 53);
		// The pointer sits half a unit right of and below the frog. The same object is handed to
		// the tutorial as its pointer graphic.
		GameObject pointer = Node("Pointer", player_object.transform, 0.5f, -0.5f);
		Draw(pointer, 60, 60, 120);
		player.m_pointer_graphic = pointer;
		player.m_jump_material = s_jump_material;
		player.m_achievements = achievements;
		player.m_player_hop_player = hop;
		player.m_hop_audio_clip = Sound("hop");
		player.m_die_chime_clip = Sound("die_chime");
		player.m_lava_drown_clip = Sound("lava_drown");
		player.m_player_splat_clip = Sound("splat");
		camera_controller.m_player = player;

		// The pools.
		Transform pools = Node("Pools", null, 0, 0).transform;
		// One dust pool of 20 is shared by the manager and the frog. Its particles get a body so
		// they can be given a velocity, and they live 0.5 s.
		ObjectPool dust = ParticlePool("Dust", pools, 30, 0.5f, true, 20);
		manager.m_dust_pool = dust;
		manager.m_fire_bubble_pool = ParticlePool("FireBubble", pools, 30, 0.5f, false, 6);
		manager.m_fire_splash_pool = ParticlePool("FireSplash", pools, 40, 0.5f, false, 6);
		manager.m_gem_text_pool = GemTextPool(pools);
		manager.m_platform_pool = PlatformPool(pools);
		manager.m_spikes_pool = SpikesPool(pools);
		manager.m_horizontal_platform_pool = HorizontalPlatformPool(pools);
		manager.m_shrinking_platform_pool = ShrinkingPlatformPool(pools);
		manager.m_breaking_platform_pool = BreakingPlatformPool(pools);
		manager.m_crushing_platform_pool = CrushingPlatformPool(pools);
		manager.m_tiered_platform_pool = TieredPlatformPool(pools);
		manager.m_rotating_platform_pool = RotatingPlatformPool(pools);
		manager.m_food_pool = FoodPool(pools);
		manager.m_fireball_pool = FireballPool(pools);
		manager.m_scarab_pool = ScarabPool(pools);
		// Gem pools in rarity order. Each gem's worth (1, 2, 5, 10) and size (30 to 42 px) rise
		// along the array.
		manager.m_gem_pools = new ObjectPool[] {
			GemPool("GreenGem", pools, 1, 30),
			GemPool("BlueGem", pools, 2, 34),
			GemPool("RedGem", pools, 5, 38),
			GemPool("PurpleGem", pools, 10, 42),
		};
		// Four weights in the same order as m_gem_pools, summing to 100: green 50, blue 30, red
		// 15, purple 5.
		manager.m_gem_weights = new int[] { 50, 30, 15, 5 };
		player.m_dust_pool = dust;
		player.m_fire_pool = ParticlePool("Fire", pools, 30, 0.5f, false, 10);
		player.m_jump_dust_pool = ParticlePool("JumpDust", pools, 40, 0.4f, false, 4);
		player.m_jump_trail_pool = ParticlePool("JumpTrail", pools, 40, 0.4f, false, 4);
		// This pool is also handed to the tutorial, as its GameObject, when the tutorial is wired
		// at the end.
		player.m_jump_predict_pool = JumpPredictPool(pools);
		// Digits are kept locally; only the revive cost display draws from this pool.
		ObjectPool digits = DigitPool(pools);

		// The rest of the world.
		GameObject ground = Node("Ground", null, 0, -4f, 5);
		// Sorting order -10 keeps the ground behind the scenery layers (-8 down to -4) and the
		// platforms (51).
		Draw(ground, 100, 100, -10);
		GameObject black_shadow = Node("BlackShadow", null, 0, -1f, 4);
		Draw(black_shadow, 100, 30, -9);
		// The spotlight and its particles start inactive; the manager receives both references.
		GameObject spotlight = Node("Spotlight", null, 0, 1.5f, 1);
		Draw(spotlight, 200, 400, 30);
		spotlight.SetActive(false);
		GameObject spotlight_particles = Node("SpotlightParticles", null, 0, 1.5f, 1);
		spotlight_particles.AddComponent<ParticleSystem>();
		spotlight_particles.SetActive(false);
		// This object gets its ParticleSystem only when the manager's field is set at the end.
		GameObject gem_particles = Node("GemParticles", null, 0, 0);

		GameObject sfx = Node("SFXPlayer", null, 0, 0);
		sfx.AddComponent<AudioSource>();
		sfx.AddComponent<SFXPlayerSingleton>();
		Transform music = Node("Music", null, 0, 0).transform;
		// Three looping tracks. Calm starts audible at 0.45, in-game is created silent and not
		// started, and intense starts playing at volume 0. The wall's danger range of 0 to 1 is
		// set on that same intense source.
		AudioSource calm = Music("CalmMusic", music, 0.45f);
		calm.Play();
		AudioSource ingame = Music("IngameMusic", music, 0f);
		AudioSource intense = Music("IntenseMusic", music, 0f);
		intense.Play();

		// A prefab, not a scene object: CreepingWall receives it as m_wall_prefab. Its trigger box
		// kills the frog with the POKE death source.
		GameObject wall_segment = UnityHost.CreatePrefab("WallSegment");
		Draw(wall_segment, 100, 100, 60);
		Box(wall_segment, 1, 1, true);
		wall_segment.AddComponent<PlayerKiller>().m_deathsource = PlayerController.DeathSource.POKE;
		GameObject wall_object = Node("CreepingWall", null, 0, 0);
		SpriteRenderer wall_base = Draw(wall_object, 120, 100, 59);
		CreepingWall wall = wall_object.AddComponent<CreepingWall>();
		wall.m_manager = manager;
		wall.m_base_renderer = wall_base;
		wall.m_wall_prefab = wall_segment;
		wall.m_danger_music_source = intense;
		wall.m_danger_min_volume = 0f;
		wall.m_danger_max_volume = 1f;

		// The far wall sits lower on screen (0.55) with a stronger x parallax (0.8) and 10 pieces.
		// Temples sit at 0.85 with 0.5 parallax and 6 pieces.
		ParallaxLayer("BackgroundLayer", manager, camera_controller, BackWallPrefab(), 0.55f, new Vector3(0.8f, 0, 0), 10);
		ParallaxLayer("TempleLayer", manager, camera_controller, TemplePrefab(), 0.85f, new Vector3(0.5f, 0, 0), 6);
		GameObject decal_object = Node("Decals", null, 0, 0);
		ParallaxDecalManager decals = decal_object.AddComponent<ParallaxDecalManager>();
		decals.m_manager = manager;
		decals.m_camera_controller = camera_controller;
		// Decals are placed between screen heights 0.35 and 0.8, 15 units behind, with a gap of
		// 0.5 to 2 units between them.
		decals.m_min_screen_line = new Vector3(0, 0.35f, 0);
		decals.m_min_offset = new Vector3(0, 0, 15);
		decals.m_max_screen_line = new Vector3(0, 0.8f, 0);
		decals.m_max_offset = new Vector3(0, 0, 15);
		decals.m_parallax_value = new Vector3(0.6f, 0, 0);
		decals.m_decal_pools = new ObjectPool[] { VinePool(decal_object.transform), TorchPool(decal_object.transform), CrackPool(decal_object.transform) };
		// Weights follow the pool order, so of every 7 weight units vines take 3, torches 2 and
		// cracks 2.
		decals.m_weights = new float[] { 3, 2, 2 };
		decals.m_min_horizontal_gap = 0.5f;
		decals.m_max_horizontal_gap = 2f;

		// The hat shop's arrows: menu buttons on either side of the zoomed-in view (orthographic
		// size 3.75: 13.3 x 7.5), clear of the gem shop's tiers, under an object that
		// GameStateUXFader shows in the shop and switches off once it has faded out on leaving.
		GameObject shop_arrows = Node("ShopArrows", rig.transform, 0, 0, 10);
		// GameStateUXFader fades through a CanvasGroup, so the group is added on the same object
		// first.
		shop_arrows.AddComponent<CanvasGroup>();
		GameStateUXFader arrows_fader = shop_arrows.AddComponent<GameStateUXFader>();
		arrows_fader.m_manager = manager;
		arrows_fader.AppearOnStates = new State[] { State.INGAMESHOP };
		// At x ±5.6 the arrows stay inside the zoomed view's half width of 6.65.
		Arrow<PreviousShopItemButton>("PreviousItem", shop_arrows.transform, -5.6f, manager);
		Arrow<NextShopItemMenuButton>("NextItem", shop_arrows.transform, 5.6f, manager);

		// The revive screen's cost sign: a menu button (pay gems) on screen only while paused,
		// locked and tinted by ResumeController.
		GameObject resume_cost = Node("ResumeCost", null, 0, -20f);
		// Built 20 units below the origin; GameStatePosition then places it in viewport space.
		SpriteRenderer resume_renderer = Draw(resume_cost, 240, 100, 110);
		Box(resume_cost, 2.4f, 1f, true);
		ResumeButton resume_button = resume_cost.AddComponent<ResumeButton>();
		resume_button.m_manager = manager;
		resume_button.m_up = resume_renderer.sprite;
		resume_button.m_down = Art(240, 100);
		GameStatePosition resume_position = resume_cost.AddComponent<GameStatePosition>();
		resume_position.m_manager = manager;
		resume_position.m_start_state = State.PREGAME;
		resume_position.m_position_space = GameStatePosition.PositionSpace.VIEWPORT;
		resume_position.m_space = Space.World;
		resume_position.m_smooth_time = 0.15f;
		// Viewport y -0.6 keeps the sign below the screen in every state except paused. Paused
		// brings it to y 0.3, 10 units in front of the camera, with 0.15 s smoothing.
		Vector3 off_screen = new Vector3(0.5f, -0.6f, 10);
		resume_position.m_start_pos = off_screen;
		resume_position.m_running_pos = off_screen;
		resume_position.m_paused_pos = new Vector3(0.5f, 0.3f, 10);
		resume_position.m_resumed_pos = off_screen;
		resume_position.m_end_pos = off_screen;
		resume_position.m_ingameshop_pos = off_screen;
		// The digits sit half a unit right of the sign's centre and 0.1 nearer the camera, so they
		// draw over it.
		TextNumber cost_display = Node("CostDigits", resume_cost.transform, 0.5f, 0, -0.1f).AddComponent<TextNumber>();
		cost_display.m_pool = digits;
		// Ten digit sprites of 30 x 40, the same size as the Digit prefab that the pool clones.
		cost_display.m_text_sprites = Arts(10, 30, 40);
		// Prefix and suffix are empty arrays rather than null, so no extra symbols are drawn
		// around the cost.
		cost_display.m_prefix = new int[0];
		cost_display.m_suffix = new int[0];
		cost_display.m_draw_multiplier = false;
		cost_display.m_draw_on_start = true;
		ResumeController resume = Node("ResumeController", null, 0, 0).AddComponent<ResumeController>();
		resume.m_manager = manager;
		resume.m_resume_button = resume_button;
		resume.m_cost_display = cost_display;
		// Tints for the sign, chosen by ResumeController: green, amber for the video option, red.
		resume.m_okay_color = new Color(0.5f, 1f, 0.5f);
		resume.m_video_color = new Color(1f, 0.85f, 0.3f);
		resume.m_poor_color = new Color(1f, 0.35f, 0.35f);

		// Development builds only: the ability button (top right) and its label.
		GameObject ability = Node("Ability", rig.transform, 7.9f, 4.4f, 10);
		SpriteRenderer ability_renderer = Draw(ability, 80, 80, 110);
		Box(ability, 0.8f, 0.8f, true);
		ability.AddComponent<DebugOnly>();
		PlayerAbilityButton ability_button = ability.AddComponent<PlayerAbilityButton>();
		ability_button.m_manager = manager;
		ability_button.m_player = player;
		ability_button.m_up = ability_renderer.sprite;
		ability_button.m_down = Art(80, 80);
		// AbilityText is a static field, so the label stays reachable outside this method. It
		// carries its own DebugOnly because it sits on the canvas, apart from the button.
		AbilityText = Label("AbilityText", canvas, 1180, 560, "None", 28);
		AbilityText.gameObject.AddComponent<DebugOnly>();
		ability_button.m_text_display = AbilityText;

		// GameManager's inspector.
		manager.m_spawn_line = new Vector3(0, SPAWN_LINE_VIEWPORT_Y, 0);
		manager.m_achievements = achievements;
		manager.m_camera_controller = camera_controller;
		manager.m_ground = ground;
		manager.m_black_shadow = black_shadow;
		manager.m_spotlight = spotlight;
		manager.m_spotlight_particles = spotlight_particles;
		manager.m_calm_music = calm;
		manager.m_ingame_music = ingame;
		manager.m_intense_music = intense;
		manager.m_player_hop_sfx_source = hop;
		manager.m_player_collect_gem_particle_system = gem_particles.AddComponent<ParticleSystem>();
		manager.m_rate_manager = rate;
		// Each ZoneWeights in m_zone_weights must be named after a key of ZONE_WEIGHTS with three
		// values, or the lookup throws. For example, "CrushingZone" gets easy 4, medium 8, hard 8.
		// Setting fields through the foreach variable works only because ZoneWeights is a class.
		foreach (ZoneWeights weights in manager.m_zone_weights)
		{
			float[] values = ZONE_WEIGHTS[weights.name];
			weights.easy_weight = values[0];
			weights.medium_weight = values[1];
			weights.hard_weight = values[2];
		}

		// The tutorial reuses the manager's text label, so that field must be set before this
		// copy.
		tutorial.m_tutorial_text = manager.m_tutorial_text;
		tutorial.m_tutorial_text_scarab = scarab_hint;
		tutorial.m_player = player;
		tutorial.m_achievements = achievements;
		tutorial.m_pointer_graphic = pointer;
		tutorial.m_game_wall = wall;
		tutorial.m_predict_line_pool = player.m_jump_predict_pool.gameObject;

		shop.m_player = player;
		shop.m_achievements = achievements;
	}

	// A UI panel that fades in on the given states (GameStateUXFader over a CanvasGroup).
	static GameObject Panel(string name, Transform canvas, GameManager manager, params State[] states)
	{
		// A full-canvas node centred at (640, 360). CanvasGroup comes before the fader that drives
		// it, and the panel joins Panels.
		GameObject panel = UiNode(name, canvas, 640, 360, 1280, 720);
		panel.AddComponent<CanvasGroup>();
		GameStateUXFader fader = panel.AddComponent<GameStateUXFader>();
		fader.m_manager = manager;
		fader.AppearOnStates = states;
		Panels.Add(panel);
		return panel;
	}

	// A shop arrow: a world-space menu button with its up and down sprites and a trigger box.
	static void Arrow<T>(string name, Transform parent, float x, GameManager manager) where T : MenuButton
	{
		// The arrow is placed at height 0 under its parent. Its up sprite is the one Draw created
		// and its down sprite is a separate art of the same size, with a trigger box of matching
		// size.
		GameObject arrow = Node(name, parent, x, 0);
		SpriteRenderer renderer = Draw(arrow, 80, 100, 110);
		Box(arrow, 0.8f, 1f, true);
		T button = arrow.AddComponent<T>();
		button.m_manager = manager;
		button.m_up = renderer.sprite;
		button.m_down = Art(80, 100);
	}

	static PopAnimator Pop(GameObject go)
	{
		// Used for the gem icon and the combo image: 0.4 s, scaled to 1.4 in x and y, z left at 1.
		PopAnimator pop = go.AddComponent<PopAnimator>();
		pop.m_pop_time = 0.4f;
		pop.m_pop_scale = new Vector3(1.4f, 1.4f, 1f);
		return pop;
	}

	static AudioSource Music(string name, Transform parent, float volume)
	{
		AudioSource source = Node(name, parent, 0, 0).AddComponent<AudioSource>();
		// The clip is looked up by the node's name, so each music node must share its name with a
		// sound.
		source.clip = Sound(name);
		source.loop = true;
		source.volume = volume;
		return source;
	}

	// A scenery layer: the manager and the pool of its pieces on one object, the pieces as its
	// children (the manager moves its children).
	static void ParallaxLayer(string name, GameManager manager, CameraController camera_controller, GameObject prefab, float screen_y, Vector3 parallax, int amount)
	{
		GameObject go = Node(name, null, 0, 0);
		// Unlike the Pool helper, this pool does not set m_grows and keeps the component's
		// default. The layer's pieces are its own children, spawned 20 units behind along the
		// screen line.
		ObjectPool pool = go.AddComponent<ObjectPool>();
		pool.m_object = prefab;
		pool.m_pool_amount = amount;
		pool.m_object_parent = go.transform;
		ParallaxLayerManager layer = go.AddComponent<ParallaxLayerManager>();
		layer.m_manager = manager;
		layer.m_camera_controller = camera_controller;
		layer.m_screen_line = new Vector3(0, screen_y, 0);
		layer.m_spawn_offset = new Vector3(0, 0, 20);
		layer.m_fill_direction = Vector3.up;
		layer.m_parallax_value = parallax;
		layer.m_layer_pool = pool;
		layer.m_fill_screen = false;
	}
}
