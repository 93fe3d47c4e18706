/*
 * Checks Zone and SpawnZone spawning rules by calling their protected methods through small test
 * subclasses. A seeded random walk tests height bands and step sizes, and fixed inputs test how
 * jump limits change with height.
 */
using UnityEngine;
using Xunit;

public class ZoneTests
{
	// Exposes Zone's protected spawning rules; no GameManager is needed for them.
	class ProbeZone : Zone
	{
		public ProbeZone() : base(null) { }
		public float nextYOffset(float previous) { return calculateVariedYOffset(previous); }
		public Vector2 jumpLimits(float difference) { return getJumpLimitations(difference); }
	}

	class ProbeSpawnZone : SpawnZone
	{
		public ProbeSpawnZone() : base(null) { }
		public float nextYOffset(float previous) { return calculateVariedYOffset(previous); }
	}

	[Fact]
	public void PlatformHeightsStayInTheirBandsAndChangeEnough()
	{
		// A fixed seed makes the 2000-step walk the same on every run.
		Random.InitState(3);
		var zone = new ProbeZone();
		var start = new ProbeSpawnZone();
		float y = 0f, start_y = 0f;
		for (int i = 0; i < 2000; i++)
		{
			float next = zone.nextYOffset(y);
			Assert.InRange(next, -1.3f, 1.6f);
			// Each step must move at least 0.45, except when the result is clamped to an edge of
			// the band; 1e-4 allows for float rounding.
			Assert.True(Mathf.Abs(next - y) >= 0.45f - 1e-4f || next == -1.3f || next == 1.6f, "change " + y + " -> " + next);
			// Only climbing is capped, at 1.2, so drops may be as large as the band allows.
			Assert.True(next - y <= 1.2f + 1e-4f, "climb " + y + " -> " + next);
			y = next;

			float start_next = start.nextYOffset(start_y);
			Assert.InRange(start_next, -1.3f, 1.2f);
			// A spawn zone always moves between 0.2 and 0.4 per step.
			Assert.InRange(Mathf.Abs(start_next - start_y), 0.2f - 1e-4f, 0.4f + 1e-4f);
			start_y = start_next;
		}
	}

	[Fact]
	public void JumpLimitsShrinkForHigherPlatforms()
	{
		var zone = new ProbeZone();
		Vector2 level = zone.jumpLimits(0f);
		Vector2 up = zone.jumpLimits(1.2f);
		Vector2 down = zone.jumpLimits(-1.3f);
		// On level ground the frog flies 2.5 * 2v/g wide; the widest platform is that less the error.
		Assert.Equal(2.5f * 2 * 5.1f / 9.8f, level.y, 3);
		// The previous line fixes level.y at about 2.602, so this expects level.x to be about
		// 0.55.
		Assert.Equal(level.y - 2.5f * 2 * 5.1f / 9.8f + 0.55f, level.x, 3);
		Assert.True(up.y < level.y && level.y < down.y);
	}
}
