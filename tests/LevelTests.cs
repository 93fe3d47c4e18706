/*
 * Drives the single in-process Game scene from Play.Game directly. Private members are reached by
 * reflection, and frames are advanced with UnityHost.RunFrame. Platforms are pulled from the
 * manager's pools, with the frog placed on top. All tests share that scene, so the spawning test
 * removes what it spawned and the decal test puts its pools back. Each platform test uses its own
 * x, from 200 to 600.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Job 6: level generation and the platform kinds, through the Game scene the host builds and the
// game's own spawning and physics, in this process (Play.Game); and the decal layers of job 4.
public class LevelTests
{
	static readonly Lazy<GameManager> Game = Play.Game;

	[Fact]
	public void ZonesChangeByWeightAndSpawnEveryPlatformKind()
	{
		GameManager manager = Game.Value;
		// spawnObject is private, so it is invoked by reflection; the loop below watches
		// CurrentZone after each call.
		MethodInfo spawn = typeof(GameManager).GetMethod("spawnObject", BindingFlags.Instance | BindingFlags.NonPublic);
		var zones = new HashSet<Type>();
		Type previous = manager.CurrentZone.GetType();
		int changes = 0;
		// 3000 spawns give the weighted zone choice enough draws to reach all twelve zone kinds
		// listed below.
		for (int i = 0; i < 3000; i++)
		{
			spawn.Invoke(manager, null);
			Type zone = manager.CurrentZone.GetType();
			zones.Add(zone);
			// Only transitions count, so a zone repeated over consecutive spawns adds nothing.
			if (zone != previous) changes++;
			previous = zone;
		}

		var expected = new[] { typeof(FireballZone), typeof(BreakingZone), typeof(ShrinkingZone), typeof(CrushingZone), typeof(HorizontalZone), typeof(TiltingZone), typeof(RippleZone), typeof(FireWaveZone), typeof(RandomZone), typeof(MovementZone), typeof(SpinZone), typeof(UnstableZone) };
		Assert.Empty(expected.Except(zones));
		// At least one change, and no more than 3000 divided by m_zone_length: with a length of
		// 100 that is at most 30, and integer division drops any remainder.
		Assert.InRange(changes, 1, 3000 / manager.m_zone_length);
		// Each platform, hazard and pickup type must have at least one live instance; the type
		// name is the failure message.
		foreach (Type kind in new[] { typeof(BreakingPlatformController), typeof(ShrinkingPlatformController), typeof(CrushingPlatformController), typeof(HorizontalPlatformController), typeof(RotatingPlatformController), typeof(TieredPlatformController), typeof(SpikeController), typeof(CollectableGem), typeof(ForegroundScarab) })
			Assert.True(UnityEngine.Object.FindObjectsOfType(kind).Length > 0, kind.Name);
		// Calls remove on every spawned pool object, so this loop's output does not stay in the
		// scene the other tests use.
		foreach (BouncePoolableObject spawned in UnityEngine.Object.FindObjectsOfType<BouncePoolableObject>()) spawned.remove();
	}

	// A platform from the pool, far to the right, with the frog dropped on it; it bounces there.
	// The platform counts as used, as the first one at the title does, so no points or tutorial.
	static T dropFrogOn<T>(ObjectPool pool, float x, bool used = true) where T : PlatformController
	{
		// A fixed seed makes generate below lay out the same element each time.
		UnityEngine.Random.InitState(1);
		GameObject element = pool.getObject();
		// Stopped so the platform stays under the frog.
		element.GetComponent<PoolableMapObjectController>().setMoving(false);
		element.GetComponent<PoolableMapObjectController>().generate(10, 0f, 2.5f);
		element.transform.position = new Vector3(x, -1.75f, 0);
		T platform = element.GetComponentInChildren<T>();
		platform.m_used = used;
		PlayerController frog = UnityEngine.Object.FindObjectOfType<PlayerController>();
		// Half a unit above the collider's top, so the frog falls onto the platform rather than
		// starting inside it.
		frog.transform.position = new Vector3(platform.transform.position.x, platform.GetComponent<Collider2D>().bounds.max.y + 0.5f, 0);
		// Cleared so speed left from an earlier test does not carry the frog off.
		frog.rigidbody2D.velocity = Vector2.zero;
		return platform;
	}

	static void run(float seconds)
	{
		// Sixty frames per simulated second: run(3) is 180 frames, and run(0.25) is 15.
		for (int i = 0; i < seconds * 60; i++) UnityHost.RunFrame();
	}

	[Fact]
	public void BreakingPlatformsCrumbleAfterTheirTouchesAndShrinkingOnesSink()
	{
		GameManager manager = Game.Value;
		BreakingPlatformController breaking = dropFrogOn<BreakingPlatformController>(manager.m_breaking_platform_pool, 200f);
		int touches = 0;
		// Ends when the platform deactivates, or after 600 frames if it never does.
		for (int frame = 0; frame < 600 && breaking.gameObject.activeSelf; frame++)
		{
			UnityHost.RunFrame();
			// Read every frame, so touches holds the count from the frame the platform went
			// inactive.
			touches = (int)typeof(BreakingPlatformController).GetField("m_touches", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(breaking);
		}
		Assert.False(breaking.gameObject.activeSelf);
		Assert.Equal(breaking.m_touches_allowed, touches);

		ShrinkingPlatformController shrinking = dropFrogOn<ShrinkingPlatformController>(manager.m_shrinking_platform_pool, 300f);
		float top = shrinking.transform.position.y;
		run(3);
		Assert.True(shrinking.transform.position.y < top - 0.1f, "sank from " + top + " to " + shrinking.transform.position.y);
	}

	[Fact]
	public void CrushingRoofComesDownAndReportsTheFrogHittingItsUnderside()
	{
		GameManager manager = Game.Value;
		CrushingPlatformController crushing = dropFrogOn<CrushingPlatformController>(manager.m_crushing_platform_pool, 400f);
		float roof = crushing.m_roof_obj.transform.position.y;
		float lowest = roof;
		// The lowest point is tracked because the roof may rise again after coming down.
		for (int frame = 0; frame < 600; frame++)
		{
			UnityHost.RunFrame();
			lowest = Mathf.Min(lowest, crushing.m_roof_obj.transform.position.y);
		}
		Assert.True(lowest < roof - 0.5f, "roof from " + roof + " down to " + lowest);
		Assert.True((bool)typeof(BounceAchievementManager).GetField("m_roof_complete", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager.m_achievements));
	}

	[Fact]
	public void MovingPlatformsMoveUntilLandedOnAndThenScore()
	{
		GameManager manager = Game.Value;
		typeof(GameManager).GetField("m_shown_angle_tutorial", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, true);
		int score = manager.Score;
		HorizontalPlatformController mover = dropFrogOn<HorizontalPlatformController>(manager.m_horizontal_platform_pool, 500f, false);
		float x = mover.transform.position.x;
		// Fifteen frames of movement first; then the frog is moved over the slab's centre,
		// wherever it now is.
		run(0.25f);
		Bounds slab = mover.GetComponent<Collider2D>().bounds;
		UnityEngine.Object.FindObjectOfType<PlayerController>().transform.position = new Vector3(slab.center.x, slab.max.y + 0.3f, 0);
		// Allows up to 300 frames for the landing to mark the platform used.
		for (int frame = 0; frame < 300 && !mover.m_used; frame++) UnityHost.RunFrame();
		Assert.True(mover.m_used);
		Assert.NotEqual(x, mover.transform.position.x);
		Assert.Equal(score + 1, manager.Score);
		// The position at landing must stay the same through the next 60 frames.
		x = mover.transform.position.x;
		run(1);
		Assert.False(mover.m_moving);
		Assert.Equal(x, mover.transform.position.x);
	}

	[Fact]
	public void TheUpperTierLetsTheFrogUpFromBelowAndScoresWhenLandedOn()
	{
		GameManager manager = Game.Value;
		typeof(GameManager).GetField("m_shown_angle_tutorial", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, true);
		TieredPlatformController tiered = dropFrogOn<TieredPlatformController>(manager.m_tiered_platform_pool, 600f, false);
		Collider2D tier = tiered.m_tier_obj.GetComponent<Collider2D>();
		PlayerController frog = UnityEngine.Object.FindObjectOfType<PlayerController>();
		// After six frames with the frog on the lower part, the tier's collider must be off,
		// letting a frog below pass up through it.
		run(0.1f);
		Assert.False(tier.enabled);

		int score = manager.Score;
		// Half a unit above the tier, so the frog lands on it from above.
		frog.transform.position = new Vector3(tier.transform.position.x, tier.bounds.max.y + 0.5f, 0);
		frog.rigidbody2D.velocity = Vector2.zero;
		run(1);
		Assert.True(tier.enabled);
		Assert.True(tiered.m_used);
		Assert.Equal(score + 1, manager.Score);
	}

	[Fact]
	public void ADecalLayerWhosePoolsAreAllInUseLeavesAGap()
	{
		_ = Game.Value;
		ParallaxDecalManager decals = UnityEngine.Object.FindObjectOfType<ParallaxDecalManager>();
		var taken = new List<GameObject>();
		foreach (ObjectPool pool in decals.m_decal_pools)
		{
			// With growth off, getObject returns null once the pool is empty, which ends the inner
			// loop.
			pool.m_grows = false;
			for (GameObject decal = pool.getObject(); decal != null; decal = pool.getObject())
			{
				// Activated, so every taken decal stays in use when spawnObjects looks for a free
				// one.
				decal.SetActive(true);
				taken.Add(decal);
			}
		}
		FieldInfo line = typeof(ParallaxDecalManager).GetField("m_active_spawn_line", BindingFlags.Instance | BindingFlags.NonPublic);
		float x = ((Vector3)line.GetValue(decals)).x;
		// Called with every pool exhausted; finally restores growth and frees the decals even if
		// the call throws.
		try { typeof(ParallaxDecalManager).GetMethod("spawnObjects", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(decals, null); }
		finally
		{
			foreach (ObjectPool pool in decals.m_decal_pools) pool.m_grows = true;
			foreach (GameObject decal in taken) decal.SetActive(false);
		}
		// The spawn line still advances, so the layer skips that stretch instead of stalling on
		// it.
		Assert.True(((Vector3)line.GetValue(decals)).x > x);
	}
}
