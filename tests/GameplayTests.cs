/*
 * Drives the game through Play's scripted runs of clicks, taps, waits and state dumps, then
 * matches the printed log and state lines; saved prefs or a reused data folder set what a run
 * starts from.
 */
using Xunit;

// Jobs 5 to 8, 10 and 11: tutorial, scarab combo, gems, and the two ways to revive.
public class GameplayTests
{
	/// <summary>
	/// Builds the saved prefs a run starts from: a gem count and a best score, both as strings,
	/// keyed by GameManager's pref names.
	/// </summary>
	static string saved(int gems, int best = 0)
	{
		return Play.Saved(GameManager.PREFS_GEM_COUNT, gems.ToString(), GameManager.PREFS_BEST_SCORE, best.ToString());
	}

	[Fact]
	public void TutorialHaltsTheFrogUntilTappedAndReportsItsAchievement()
	{
		string output = Play.Run(Play.Start + "click Play\nwait 3\nstate\nwait 3\nstate\ntap\nwait 1\nstate\n" + Play.Taps(30));
		Assert.Contains("Tutorial Open / Tap To Move", output);
		Assert.Matches("state=RUNNING score=0 .*panels=[^ ]*Tutorial", output);
		Assert.Contains("Tutorial Close / Tap To Move", output);
		Assert.Contains("Tutorial Open / Short Jump", output);
		Assert.Contains("Tutorial Open / Scarab Multiplier", output);
		Assert.Contains("[social] achievement YOUR_TUTORIAL_ACHIEVEMENT_ID progress 100", output);

		// With a best score of 10 saved, the run must reach RUNNING without any tutorial opening.
		string skilled = Play.Run(Play.Start + "click Play\n" + Play.Taps(10), saved(0, 10));
		Assert.Contains("[state] RUNNING", skilled);
		Assert.DoesNotContain("Tutorial Open", skilled);
	}

	[Fact]
	public void ScarabsRaiseTheComboAndGemsAreCountedAndSaved()
	{
		string data = Play.NewDataFolder();
		// The same data folder is passed to the second run, so the gem count that run prints must
		// equal the one counted here.
		string output = Play.Run(Play.Start + "click Play\n" + Play.Taps(30) + "state\n", data);
		Assert.Contains("Scarab Detached", output);
		Assert.True(Play.Value(output, "combo", true) > 1, output);
		int gems = Play.Value(output, "gems", true);
		Assert.True(gems > 0, output);

		Assert.Contains("gems=" + gems + " ", Play.Run(Play.Start + "state\n", data));
	}

	[Fact]
	public void ReviveWithGemsPaysTheCostOrOpensTheGemShop()
	{
		string output = Play.Run(Play.Start + "click Play\n" + Play.Taps(30) + "wait 20\nstate\nclick Resume\nwait 2\nstate\n" + Play.Taps(30) + "wait 20\nstate\n", saved(25));
		// The run starts from 25 saved gems plus any it collects, so the paused state must show 25
		// to 99 gems, enough for the 20-gem revive logged below.
		Assert.Matches("state=PAUSED score=\\d+ combo=\\d+ gems=(2[5-9]|[3-9]\\d)", output);
		Assert.Contains("[state] RESUMED", output);
		Assert.Contains("Resume Game / Pay Gems / 20", output);
		Assert.Contains("[state] GAME_OVER", output);

		// With no gems, the Resume click must not revive: the game stays paused and the gem shop
		// panel opens instead.
		string poor = Play.Run(Play.Start + "click Play\n" + Play.Taps(30) + "wait 20\nclick Resume\nwait 1\nstate\n", saved(0));
		Assert.DoesNotContain("[state] RESUMED", poor);
		Assert.Matches("state=PAUSED .*panels=[^ ]*GemShop", poor);
	}

	[Fact]
	public void TheReviveScreenShowsTheRespawnCost()
	{
		GameManager manager = Play.Game.Value;
		// Reads the live GameManager from Play.Game instead of running a script, and compares its
		// respawn cost with the value the revive screen's cost display holds.
		Assert.Equal(manager.m_respawn_cost, UnityEngine.Object.FindObjectOfType<ResumeController>().m_cost_display.m_value);
	}

	[Fact]
	public void ARewardedVideoRevivesTheFrog()
	{
		string output = Play.Run(Play.Start + "click Play\n" + Play.Taps(30) + "wait 20\nclick WatchAd\nwait 2\nstate\n");
		Assert.Contains("Resume Game / Watch Ad", output);
		// Searches only the log after Watch Ad, so an ad line printed earlier cannot satisfy the
		// check.
		Assert.Contains("[ads]", output.Substring(output.IndexOf("Watch Ad")));
		Assert.Contains("[state] RESUMED", output);
	}
}
