/*
 * The "Game" scene's prefabs and their object pools: map elements (platforms over lava), scarabs,
 * gems, food, fireballs, particles, floating texts, jump prediction dots, digits and parallax
 * scenery. A prefab is an active object under an inactive holder (UnityHost.CreatePrefab); each
 * pool clones its own objects and keeps them as its children.
 */
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
	// Platform art is 1 unit wide (the platform's width is its x scale) and 3.5 units tall. With
	// the spawn line 1.75 below the screen's centre, a platform's top is at its y offset (-1.3 to
	// 1.6); a horizontal mover (at y offset + 2, 0.5 tall) is half a unit above it; a tiered
	// platform's upper tier floats half a unit above its lower platform; the crushing roof (4.5
	// tall) meets its platform at impact.
	const int PLATFORM_PIXELS = 350;
	const int ROOF_PIXELS = 450;
	const float SPAWN_LINE_VIEWPORT_Y = 0.325f;
	// The lava in a gap: 1 unit tall, 2 below the spawn line (its top at -3.25).
	const float LAVA_Y = -2f;

	static PhysicsMaterial2D s_jump_material;
	static Material s_stone, s_cracked_stone;

	static ObjectPool Pool(string name, Transform parent, GameObject prefab, int amount)
	{
		GameObject go = Node(name, parent, 0, 0);
		ObjectPool pool = go.AddComponent<ObjectPool>();
		pool.m_object = prefab;
		pool.m_pool_amount = amount;
		pool.m_grows = true;
		pool.m_object_parent = go.transform;
		return pool;
	}

	static PoolableMapObjectController MapElement(string name, float min_width, float max_width)
	{
		PoolableMapObjectController element = UnityHost.CreatePrefab(name).AddComponent<PoolableMapObjectController>();
		element.m_min_width = min_width;
		element.m_max_width = max_width;
		return element;
	}

	// A platform of a map element: solid, with the jump material the frog lands on, a kinematic
	// body (scripts move it), drawn by a bordered sprite renderer.
	static T Platform<T>(PoolableMapObjectController element, string name, int height) where T : PlatformController
	{
		GameObject go = Node(name, element.transform, 0, 0);
		Draw(go, 100, height, 51);
		Box(go, 1, height / PIXELS_PER_UNIT, false, s_jump_material);
		Body(go, true, 0);
		Bordered(go, s_stone);
		return go.AddComponent<T>();
	}

	static BorderedSpriteClipRenderer Bordered(GameObject go, Material material)
	{
		BorderedSpriteClipRenderer bordered = go.AddComponent<BorderedSpriteClipRenderer>();
		bordered.m_pixels_per_unit = 100;
		bordered.m_material = material;
		bordered.m_pixels_top = 12;
		bordered.m_pixels_left = 8;
		bordered.m_pixels_right = 8;
		bordered.m_pixels_bottom = 0;
		return bordered;
	}

	// The gears shown while a platform moves.
	static void Gears(PlatformController platform)
	{
		platform.m_light_gear = Gear("LightGear", platform.transform, -1.2f);
		platform.m_dark_gear = Gear("DarkGear", platform.transform, -1.6f);
	}

	static GameObject Gear(string name, Transform parent, float y)
	{
		GameObject gear = Node(name, parent, 0, y);
		Draw(gear, 40, 40, 52);
		gear.AddComponent<Animator>();
		return gear;
	}

	// Lava filling a gap (as wide as the gap); it may throw fireballs.
	static SpikeController Lava(PoolableMapObjectController element, bool fireballs)
	{
		GameObject go = Node("Lava", element.transform, 0, LAVA_Y);
		go.tag = "Spikes";
		Draw(go, 100, 100, 50);
		Box(go, 1, 1, true);
		SpikeController lava = go.AddComponent<SpikeController>();
		lava.m_spawn_fireball = fireballs;
		return lava;
	}

	static ObjectPool PlatformPool(Transform pools)
	{
		PoolableMapObjectController element = MapElement("Platform", 1.4f, 4.5f);
		Gears(Platform<PlatformController>(element, "Pillar", PLATFORM_PIXELS));
		return Pool("PlatformPool", pools, element.gameObject, 20);
	}

	static ObjectPool SpikesPool(Transform pools)
	{
		PoolableMapObjectController element = MapElement("Spikes", 0.6f, 1.8f);
		Lava(element, true);
		return Pool("SpikesPool", pools, element.gameObject, 20);
	}

	static ObjectPool HorizontalPlatformPool(Transform pools)
	{
		PoolableMapObjectController element = MapElement("HorizontalPlatform", 1.4f, 3f);
		Platform<HorizontalPlatformController>(element, "Slab", 50);
		Lava(element, false);
		return Pool("HorizontalPlatformPool", pools, element.gameObject, 6);
	}

	static ObjectPool ShrinkingPlatformPool(Transform pools)
	{
		PoolableMapObjectController element = MapElement("ShrinkingPlatform", 1.4f, 4.5f);
		Platform<ShrinkingPlatformController>(element, "Pillar", PLATFORM_PIXELS);
		return Pool("ShrinkingPlatformPool", pools, element.gameObject, 8);
	}

	static ObjectPool BreakingPlatformPool(Transform pools)
	{
		PoolableMapObjectController element = MapElement("BreakingPlatform", 1.4f, 4.5f);
		BreakingPlatformController breaking = Platform<BreakingPlatformController>(element, "Pillar", PLATFORM_PIXELS);
		breaking.m_normal_material = s_stone;
		breaking.m_breaking_material = s_cracked_stone;
		breaking.m_cracking_clip = Sound("platform_crack");
		breaking.m_crumbling_clip = Sound("platform_crumble");
		return Pool("BreakingPlatformPool", pools, element.gameObject, 8);
	}

	static ObjectPool CrushingPlatformPool(Transform pools)
	{
		PoolableMapObjectController element = MapElement("CrushingPlatform", 1.4f, 3.5f);
		CrushingPlatformController crushing = Platform<CrushingPlatformController>(element, "Pillar", PLATFORM_PIXELS);
		Gears(crushing);
		GameObject roof = Node("Roof", element.transform, 0, 6f);
		Draw(roof, 100, ROOF_PIXELS, 51);
		Box(roof, 1, ROOF_PIXELS / PIXELS_PER_UNIT, false);
		Bordered(roof, s_stone);
		roof.AddComponent<CrushingPlatformRoofCollision>();
		crushing.m_roof_obj = roof;
		crushing.m_crushing_platform_clip = Sound("platform_crush");
		return Pool("CrushingPlatformPool", pools, element.gameObject, 6);
	}

	// The platform hangs from a hinge 1.7 above its centre. Kept kinematic: the stand-in does not
	// simulate joints, so a dynamic body would fall.
	static ObjectPool RotatingPlatformPool(Transform pools)
	{
		PoolableMapObjectController element = MapElement("RotatingPlatform", 1.4f, 3.5f);
		RotatingPlatformController rotating = Platform<RotatingPlatformController>(element, "Pillar", PLATFORM_PIXELS);
		GameObject joint = Node("Joint", element.transform, 0, 1.7f);
		Draw(joint, 20, 20, 53);
		HingeJoint2D hinge = rotating.gameObject.AddComponent<HingeJoint2D>();
		hinge.connectedBody = Body(joint, true, 0);
		hinge.motor = new JointMotor2D { motorSpeed = 45, maxMotorTorque = 10000 };
		rotating.m_constraint = hinge;
		rotating.m_joint_object = joint;
		return Pool("RotatingPlatformPool", pools, element.gameObject, 6);
	}

	static ObjectPool TieredPlatformPool(Transform pools)
	{
		PoolableMapObjectController element = MapElement("TieredPlatform", 1.4f, 4.5f);
		TieredPlatformController tiered = Platform<TieredPlatformController>(element, "Pillar", PLATFORM_PIXELS);
		GameObject tier = Node("Tier", element.transform, 0, 2f);
		Draw(tier, 100, 50, 51);
		Box(tier, 1, 0.5f, false, s_jump_material);
		Bordered(tier, s_stone);
		tier.AddComponent<PassthroughPlatform>();
		tiered.m_tier_obj = tier;
		return Pool("TieredPlatformPool", pools, element.gameObject, 4);
	}

	// A scarab in front of a platform: a trigger (it passes through platforms when it falls) on a
	// body whose gravity is switched on when it drops.
	static ObjectPool ScarabPool(Transform pools)
	{
		GameObject scarab = UnityHost.CreatePrefab("Scarab");
		Body(scarab, false, 0);
		Box(scarab, 0.5f, 0.4f, true);
		ForegroundScarab controller = scarab.AddComponent<ForegroundScarab>();
		controller.m_normal_sprite = Draw(Node("Normal", scarab.transform, 0, 0), 50, 40, 52);
		controller.m_lit_sprite = Draw(Node("Lit", scarab.transform, 0, 0), 50, 40, 53);
		controller.m_outline_sprite = Draw(Node("Outline", scarab.transform, 0, 0), 58, 48, 51);
		controller.m_scarab_drop_sound = Sound("scarab_drop");
		return Pool("ScarabPool", pools, scarab, 6);
	}

	static ObjectPool GemPool(string name, Transform pools, int amount, int size)
	{
		GameObject gem = UnityHost.CreatePrefab(name);
		Draw(gem, size, size, 55);
		Box(gem, size / PIXELS_PER_UNIT, size / PIXELS_PER_UNIT, true);
		CollectableGem collectable = gem.AddComponent<CollectableGem>();
		collectable.m_amount = amount;
		collectable.m_lerp_time = 1f;
		collectable.m_gem_collect_audio_clip = Sound("gem_collect");
		return Pool(name + "Pool", pools, gem, 6);
	}

	static ObjectPool FoodPool(Transform pools)
	{
		GameObject fly = UnityHost.CreatePrefab("Fly");
		Draw(fly, 30, 30, 55);
		fly.AddComponent<BouncePoolableObject>();
		return Pool("FoodPool", pools, fly, 10);
	}

	static ObjectPool FireballPool(Transform pools)
	{
		GameObject fireball = UnityHost.CreatePrefab("Fireball");
		Draw(fireball, 40, 40, 56);
		Body(fireball, false, 1);
		Box(fireball, 0.3f, 0.3f, true);
		fireball.AddComponent<PlayerKiller>().m_deathsource = PlayerController.DeathSource.FIREBALL;
		Animator animator = fireball.AddComponent<Animator>();
		FireballController controller = fireball.AddComponent<FireballController>();
		controller.m_animator = animator;
		controller.m_fireball_audio_clip = Sound("fireball");
		return Pool("FireballPool", pools, fireball, 6);
	}

	// A short-lived particle; with_body for those given a velocity (the frog's dash and smash dust).
	static ObjectPool ParticlePool(string name, Transform pools, int size, float life_time, bool with_body, int amount)
	{
		GameObject particle = UnityHost.CreatePrefab(name);
		Draw(particle, size, size, 60);
		if (with_body)
			Body(particle, false, 0);
		particle.AddComponent<BouncePoolableObject>();
		particle.AddComponent<BounceParticle>().m_life_time = life_time;
		return Pool(name + "Pool", pools, particle, amount);
	}

	// The floating "+N", "N" and "xN" texts.
	static ObjectPool GemTextPool(Transform pools)
	{
		GameObject text = UnityHost.CreatePrefab("GemText");
		text.AddComponent<BouncePoolableObject>();
		BounceTextParticle particle = text.AddComponent<BounceTextParticle>();
		particle.m_life_time = 1f;
		particle.m_text_object = TextNode("Value", text.transform, "+1", 36);
		particle.m_combo_text = TextNode("Combo", text.transform, "COMBO", 24);
		return Pool("GemTextPool", pools, text, 10);
	}

	static Text TextNode(string name, Transform parent, string value, int size)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		Text text = go.AddComponent<Text>();
		text.text = value;
		text.fontSize = size;
		return text;
	}

	static ObjectPool JumpPredictPool(Transform pools)
	{
		GameObject dot = UnityHost.CreatePrefab("JumpPredict");
		Draw(dot, 12, 12, 40);
		dot.AddComponent<PlayerJumpPredict>();
		return Pool("JumpPredictPool", pools, dot, 20);
	}

	static ObjectPool DigitPool(Transform pools)
	{
		GameObject digit = UnityHost.CreatePrefab("Digit");
		Draw(digit, 30, 40, 111);
		digit.AddComponent<PoolableObject>();
		return Pool("DigitPool", pools, digit, 4);
	}

	// Parallax scenery: a far wall, temples (a roof on a pillar, with leaves), and decals.
	static GameObject BackWallPrefab()
	{
		GameObject wall = UnityHost.CreatePrefab("BackWall");
		Draw(wall, 400, 250, -8);
		wall.AddComponent<BouncePoolableObject>();
		return wall;
	}

	static GameObject TemplePrefab()
	{
		GameObject temple = UnityHost.CreatePrefab("Temple");
		Draw(temple, 100, 20, -6);
		temple.AddComponent<BouncePoolableObject>();
		RoofComponent roof_component = temple.AddComponent<RoofComponent>();

		GameObject roof = Node("Roof", temple.transform, 0, 0);
		Draw(roof, 100, 50, -6);
		BorderedSpriteClipRenderer bordered = Bordered(roof, s_stone);
		bordered.m_sorting_order = -6;
		roof_component.m_roof_object = bordered;
		roof_component.m_roof_width_min = 4f;
		roof_component.m_roof_width_max = 8f;

		PillarGenerator pillar = Node("Pillar", temple.transform, 0, -0.25f).AddComponent<PillarGenerator>();
		pillar.m_base_sprite = Art(80, 40);
		pillar.m_cap_sprite = Art(90, 25);
		pillar.m_center_sprites = Arts(3, 70, 100);
		pillar.draw_order = -7;
		roof_component.m_pillar_object = pillar;

		roof_component.m_leaf_1 = Node("Leaf1", temple.transform, -1f, -0.35f);
		Draw(roof_component.m_leaf_1, 60, 40, -5);
		roof_component.m_leaf_2 = Node("Leaf2", temple.transform, 1f, -0.35f);
		Draw(roof_component.m_leaf_2, 60, 40, -5);
		roof_component.m_leaf_textures = Arts(2, 60, 40);
		return temple;
	}

	static ObjectPool VinePool(Transform parent)
	{
		GameObject vine = UnityHost.CreatePrefab("Vine");
		Draw(vine, 40, 120, -4);
		vine.AddComponent<BouncePoolableObject>();
		HeightBasedSprite height = vine.AddComponent<HeightBasedSprite>();
		height.m_sprites = Arts(2, 40, 120);
		height.m_screen_heights = new float[] { 0.6f, 0f };
		return Pool("VinePool", parent, vine, 6);
	}

	static ObjectPool TorchPool(Transform parent)
	{
		GameObject torch = UnityHost.CreatePrefab("Torch");
		Draw(torch, 30, 60, -4);
		torch.AddComponent<BouncePoolableObject>();
		torch.AddComponent<ScreenLinePosition>().m_screen_line = new Vector3(0, 0.6f, 0);
		return Pool("TorchPool", parent, torch, 6);
	}

	static ObjectPool CrackPool(Transform parent)
	{
		GameObject crack = UnityHost.CreatePrefab("Crack");
		Draw(crack, 60, 60, -4);
		crack.AddComponent<BouncePoolableObject>();
		WidthRandomizer width = crack.AddComponent<WidthRandomizer>();
		width.m_min_width = 0.8f;
		width.m_max_width = 1.5f;
		return Pool("CrackPool", parent, crack, 6);
	}
}
