using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// Job 6: level generation, through the Game scene the host builds and GameManager's own spawning.
// It runs in this process: the only Game scene here (the paid tests load their own copies).
public class LevelTests
{
	[Fact]
	public void ZonesChangeByWeightAndSpawnEveryPlatformKind()
	{
		TextReader input = Console.In;
		TextWriter output = Console.Out;
		Environment.SetEnvironmentVariable("BOUNCE_DATA", Play.NewDataFolder());
		Console.SetIn(new StringReader("seed 4\nwait 2\n"));
		Console.SetOut(new StringWriter());
		try { Assembly.Load("Example").EntryPoint.Invoke(null, new object[] { new string[0] }); }
		finally { Console.SetIn(input); Console.SetOut(output); }

		GameManager manager = GameManager.Instance;
		MethodInfo spawn = typeof(GameManager).GetMethod("spawnObject", BindingFlags.Instance | BindingFlags.NonPublic);
		var zones = new HashSet<Type>();
		Type previous = manager.CurrentZone.GetType();
		int changes = 0;
		for (int i = 0; i < 3000; i++)
		{
			spawn.Invoke(manager, null);
			Type zone = manager.CurrentZone.GetType();
			zones.Add(zone);
			if (zone != previous) changes++;
			previous = zone;
		}

		var expected = new[] { typeof(FireballZone), typeof(BreakingZone), typeof(ShrinkingZone), typeof(CrushingZone), typeof(HorizontalZone), typeof(TiltingZone), typeof(RippleZone), typeof(FireWaveZone), typeof(RandomZone), typeof(MovementZone), typeof(SpinZone), typeof(UnstableZone) };
		Assert.Empty(expected.Except(zones));
		Assert.InRange(changes, 1, 3000 / manager.m_zone_length);
		foreach (Type kind in new[] { typeof(BreakingPlatformController), typeof(ShrinkingPlatformController), typeof(CrushingPlatformController), typeof(HorizontalPlatformController), typeof(RotatingPlatformController), typeof(TieredPlatformController), typeof(SpikeController), typeof(CollectableGem), typeof(ForegroundScarab) })
			Assert.True(UnityEngine.Object.FindObjectsOfType(kind).Length > 0, kind.Name);
	}
}
