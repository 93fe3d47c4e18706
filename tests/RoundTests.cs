/*
 * Plays scripted rounds through Play.Run and checks the printed log lines and the "screen:" state
 * dumps that the state command prints. Each script starts from Play.Start and adds clicks, waits,
 * taps and state requests. Together the tests cover scoring, the revive pause, saving the best
 * score, reading saved values back in a later run, and how often ads appear.
 */
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 3, 4, 9 and 12: the title screen, a round, death and game over.
public class RoundTests
{
	[Fact]
	public void PlayingScoresEachNewPlatformLandedOn()
	{
		string output = Play.Run(Play.Start + "click Play\nwait 1\nstate\n" + Play.Taps(20, 0.4f) + "state\n");
		Assert.Contains("[state] RUNNING", output);
		Assert.Contains("screen: state=RUNNING score=0", output);
		// The dump shows score=0 just after Play, so a final score above 1 means more than one
		// platform was counted.
		Assert.True(Play.Value(output, "score", true) > 1, output);
	}

	[Fact]
	public void DeathPausesOnTheReviveScreenAndNoThanksEndsTheRound()
	{
		string output = Play.Run(Play.Start + "click Play\n" + Play.Taps(30) + "wait 20\nstate\nclick NoThanks\nwait 1\nstate\n");
		Assert.Contains("[state] PAUSED", output);
		Assert.Matches("state=PAUSED .*panels=[^ ]*Revive", output);
		Assert.Contains("[state] GAME_OVER", output);
		// After the round ends, combo prints as "-" and the only panel left is Title.
		Assert.Matches("state=GAME_OVER score=\\d+ combo=- gems=\\d+ best=\\d+ panels=Title", output);
	}

	[Fact]
	public void GameOverSavesANewBestScoreBeforeAnyQuit()
	{
		string saved;
		// Killed hands back the value stored under the best-score key through saved, so the check
		// passes only if game over has already written it.
		string output = Play.Killed(Play.Start + Play.Round("NoThanks") + "state\n", GameManager.PREFS_BEST_SCORE, out saved);
		int best = Play.Value(output, "best", true);
		Assert.True(best > 0, output);
		Assert.Equal(best.ToString(), saved);
	}

	[Fact]
	public void TitleReadsBackSavedGemsAndBestScore()
	{
		// Both runs share this folder, so the second run starts with the first run's saved gems
		// and best score.
		string data = Play.NewDataFolder();
		string first = Play.Run(Play.Start + "click Play\n" + Play.Taps(30) + "wait 20\nclick NoThanks\nwait 1\nstate\n", data);
		int gems = Play.Value(first, "gems", true);
		int best = Play.Value(first, "best", true);
		Assert.True(gems > 0 && best > 0, first);

		string second = Play.Run(Play.Start + "state\nclick Play\n" + Play.Taps(30) + "wait 20\nclick NoThanks\nwait 1\nstate\n", data);
		// The trailing space stops a shorter count from matching as a prefix; for example, gems=12
		// would otherwise match gems=120.
		Assert.Contains("screen: state=PREGAME score=- combo=- gems=" + gems + " ", second);
		Assert.Contains("[ads] admob banner shown", second);
		Assert.True(Play.Value(second, "best", false) >= best, second);
	}

	[Fact]
	public void EveryFifthGameOverShowsAnInterstitialAndHidesTheBanner()
	{
		var script = new StringBuilder(Play.Start);
		for (int round = 0; round < 5; round++) script.Append(Play.Round("NoThanks"));
		string output = Play.Run(script.ToString());
		// Five markers split the log into six pieces. Piece 4 ends at the fifth marker, so the ad
		// lines must be printed before that state line.
		string[] rounds = output.Split("[state] GAME_OVER");
		Assert.Equal(6, rounds.Length);
		for (int round = 0; round < 4; round++) Assert.DoesNotContain("video shown", rounds[round]);
		Assert.Contains("[ads] unity ads video shown", rounds[4]);
		Assert.Contains("[ads] admob banner hidden", rounds[4]);
	}
}
